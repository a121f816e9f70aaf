/*
 * Two geometry tests on Unity vectors, computed in double precision: whether a 2D vector lies
 * inside a cone around an axis direction, and whether two 3D points are within a given distance.
 */
using System;
using UnityEngine;

public static class TrigonometryUtils
{
    /// <summary>
    /// True when v points within offsetDegrees of the direction (UP is +y). ALL takes any
    /// vector; a zero vector has no direction.
    /// </summary>
    public static bool IsV2InDirection2D(Vector2 v, Direction2D direction, float offsetDegrees)
    {
        if (direction == Direction2D.ALL)
        {
            return true;
        }

        double length = Math.Sqrt(v.x * v.x + v.y * v.y);
        if (length <= 0.0)
        {
            return false;
        }

        float dx = 0f;
        float dy = 0f;
        // Any other Direction2D value leaves dx and dy at zero, which gives an angle of 90.
        switch (direction)
        {
            case Direction2D.UP:
                dy = 1f;
                break;
            case Direction2D.DOWN:
                dy = -1f;
                break;
            case Direction2D.LEFT:
                dx = -1f;
                break;
            case Direction2D.RIGHT:
                dx = 1f;
                break;
        }

        double cos = (v.x * dx + v.y * dy) / length;
        // Rounding can push cos just outside [-1, 1], where Acos returns NaN, so it is clamped.
        // For v = (1, 1) and UP, cos ≈ 0.707 and the angle is 45: true for an offset of 45, false
        // for 30.
        double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos))) * 180.0 / Math.PI;
        return angle <= offsetDegrees;
    }

    public static bool IsV3AproxV3(Vector3 a, Vector3 b, float tolerance)
    {
        double dx = a.x - b.x;
        double dy = a.y - b.y;
        double dz = a.z - b.z;
        // The bound is inclusive; (0,0,0) and (3,4,0) are 5 apart, so they pass at tolerance 5.
        return Math.Sqrt(dx * dx + dy * dy + dz * dz) <= tolerance;
    }
}
