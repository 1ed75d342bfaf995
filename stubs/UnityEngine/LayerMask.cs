// Part of the plain stand-in for the Unity engine API (no Unity required).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Bit mask of layers; layer names come from a fixed table standing in for the project's settings.</summary>
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "Ground", 8 },
            { "Shop", 9 },
        };

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>Layer index for a name, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layerName != null && Layers.TryGetValue(layerName, out int layer))
            {
                return layer;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
