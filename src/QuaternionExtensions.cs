/*
 * Builds a rotation about the vertical axis at a uniformly random angle.
 */
using System;
using UnityEngine;

public static class QuaternionExtensions
{
    public static Quaternion RandomYRotation()
    {
        return Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f);
    }
}
