// Part of the plain stand-in for the Unity engine API (no Unity required).
using System;

namespace UnityEngine
{
    /// <summary>Unity's global random generator, backed by a System.Random (seed it with InitState).</summary>
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// <summary>Random number in [0, 1], both ends inclusive.</summary>
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        /// <summary>Random float in [min, max] (inclusive).</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>Random int in [min, max); returns min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(RandomSigned(), RandomSigned(), RandomSigned());
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(RandomSigned(), RandomSigned(), RandomSigned());
                    float sq = p.sqrMagnitude;
                    if (sq <= 1f && sq > 1e-6f)
                    {
                        return p / MathF.Sqrt(sq);
                    }
                }
            }
        }

        /// <summary>Uniformly distributed random rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = rng.NextDouble(), u2 = rng.NextDouble(), u3 = rng.NextDouble();
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion(
                    (float)(a * Math.Sin(2.0 * Math.PI * u2)),
                    (float)(a * Math.Cos(2.0 * Math.PI * u2)),
                    (float)(b * Math.Sin(2.0 * Math.PI * u3)),
                    (float)(b * Math.Cos(2.0 * Math.PI * u3)));
            }
        }

        private static float RandomSigned() => (float)(rng.NextDouble() * 2.0 - 1.0);
    }
}
