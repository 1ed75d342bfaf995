/*
 * Gives an animal a choice of material sets. On awake it gathers the mesh and skinned mesh
 * renderers under RootForFind, or under the animal when RootForFind is unset. Set then assigns the
 * chosen skin's material array to every gathered renderer.
 */
using System.Linq;
using UnityEngine;

[Prefix("Замена скина")]
public class CustomizeMaterialAbility : CustomizeAbillity
{
    [System.Serializable]
    public class Skin
    {
        public Material[] materials;
    }

    public Skin[] skins;

    [HideInInspector]
    public Renderer[] renderers;

    public Transform RootForFind;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        if (this.RootForFind)
        {
            // Passing true includes inactive children. The filter keeps only MeshRenderer and
            // SkinnedMeshRenderer, so other renderer kinds keep their materials.
            renderers = RootForFind.GetComponentsInChildren<Renderer>(true).Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
        }
        else
        {
            renderers = animal.GetComponentsInChildren<Renderer>(true).Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
        }

        // totalObjects is the number of choices, so selected is expected to lie in
        // 0..skins.Length-1.
        totalObjects = skins.Length;
    }

    protected override void Set()
    {
        // Set may run before AbilityAwake, so the renderer list is built on demand here.
        if (renderers == null) AbilityAwake();
        foreach (var renderer in renderers)
        {
            if (renderer)
            {
                renderer.sharedMaterials = skins[selected].materials;
            }
        }
    }
}
