using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 XZ(this Vector3 v) => new Vector3(v.x, 0f, v.z);

    public static Vector3 XZ(this Vector3 v, float y) => new Vector3(v.x, y, v.z);

    /// <summary>
    /// x and z of this vector, y of the other one.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 other) => new Vector3(v.x, other.y, v.z);

    public static Vector3 Y(this Vector3 v) => new Vector3(0f, v.y, 0f);

    public static Vector3 XY(this Vector3 v, float z) => new Vector3(v.x, v.y, z);

    public static Vector3 YZ(this Vector3 v) => new Vector3(0f, v.y, v.z);

    public static Vector3 YZ(this Vector3 v, float x) => new Vector3(x, v.y, v.z);

    /// <summary>
    /// Euler angles from 0..360 to -180..180, e.g. 350 becomes -10.
    /// </summary>
    public static Vector3 ToAngles(this Vector3 v) => new Vector3(ToAngle(v.x), ToAngle(v.y), ToAngle(v.z));

    static float ToAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f) angle -= 360f;
        else if (angle < -180f) angle += 360f;
        return angle;
    }

    /// <summary>
    /// This point moved on the ground plane in a random direction, by a random distance between
    /// min and max.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 v, float min, float max)
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        return v + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * Random.Range(min, max);
    }
}
