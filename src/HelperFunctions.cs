/*
 * Small static helpers: an edit-distance routine for strings and extension methods for moving,
 * copying and querying transforms, rects and components. Each method stands alone and keeps no
 * state.
 */
using System;
using UnityEngine;


public static class StringsExtensions
{
    public static int LevenshteinDistance(string source1, string source2) //O(n*m)
    {
        var source1Length = source1.Length;
        var source2Length = source2.Length;

        // Cell [i, j] holds the distance between the first i characters of source1 and the first j
        // of source2, so the answer ends up in the last cell; for example "kitten" and "sitting"
        // give 3.
        var matrix = new int[source1Length + 1, source2Length + 1];

        // First calculation, if one entry is empty return full length
        if (source1Length == 0)
            return source2Length;

        if (source2Length == 0)
            return source1Length;

        // Initialization of matrix with row size source1Length and columns size source2Length
        for (var i = 0; i <= source1Length; matrix[i, 0] = i++) { }
        for (var j = 0; j <= source2Length; matrix[0, j] = j++) { }

        // Calculate rows and collumns distances
        for (var i = 1; i <= source1Length; i++)
        {
            for (var j = 1; j <= source2Length; j++)
            {
                // Each cell takes the cheapest of a deletion, an insertion, or a match or
                // substitution from the diagonal, which costs nothing when the two characters
                // agree.
                var cost = (source2[j - 1] == source1[i - 1]) ? 0 : 1;

                matrix[i, j] = Math.Min(
                    Math.Min(matrix[i - 1, j] + 1, matrix[i, j - 1] + 1),
                    matrix[i - 1, j - 1] + cost);
            }
        }
        // return result
        return matrix[source1Length, source2Length];
    }
}

public static class TransformExtensions
{
   
    /// <summary>
    /// Moves a fraction damping of the way toward the target on each call; damping 0 leaves the
    /// transform where it is and 1 snaps it onto the target, since Lerp clamps the factor to 0..1.
    /// </summary>
    public static void Lerp(this Transform transform, Transform target, float damping)
    {
        transform.position = Vector3.Lerp(transform.position, target.position, damping);
        transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, damping);
    }
    public static void Lerp(this Transform transform, Transform target, float positionDamping, float rotationDamping)
    {
        transform.position = Vector3.Lerp(transform.position, target.position, positionDamping);
        transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, rotationDamping);
    }

    public static void Set(this Transform transform, Transform target, bool setScale = false, bool setParent = false)
    {
        transform.position = target.position;
        transform.rotation = target.rotation;
        if (setScale)
            transform.localScale = target.localScale;
        if (setParent)
            transform.SetParent(target);
    }

    public static void Set(this Transform transform, Transform target, Transform offset, bool setScale = false, bool setParent = false)
    {
        // Rotation is set before position, so offset.position below is read after the turn; if
        // offset is a child of this transform, the shift then puts that point onto the target
        // position.
        transform.eulerAngles = target.eulerAngles.ToAngles() - offset.localEulerAngles.ToAngles();

        transform.position = target.position + (transform.position - offset.position);
        if (setScale)
            transform.localScale = target.localScale;
        if (setParent)
            transform.SetParent(target);
    }

    public static T CopyComponent<T>(this GameObject go, T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;

       
    }

    public static Vector3 ToVector3(Transform transform)
    {
        return transform.position;
    }

    public static Rect LinedRect(this Rect rect, float xMin, float xMax)
    {
        // Rect is a struct, so this edits a copy and the caller's rect stays unchanged unless the
        // result is assigned.
        rect.xMin = xMin;
        rect.xMax = xMax;
        return rect;
    }

    /// <summary>
    /// The direct children in sibling order; grandchildren are not included.
    /// </summary>
    public static Transform[] Childs(this Transform transform)
    {
        Transform[] childs = new Transform[transform.childCount];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i);
        }
        return childs;
    }
}
