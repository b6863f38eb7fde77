/*
 * Small static helpers: an absolute value, a raycast drawn for debugging, a parent's direct
 * children, and linear and quadratic Bezier interpolation.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MyTools
{
    public static float GetAbs(float value)
    {
        return value < 0 ? -value : value;
    }

    //从origin偏移offset处发出射线，并画出来（打中时用hitColor）
    public static RaycastHit2D CreateOffsetRaycast2D(Vector3 origin, Vector2 offset, Vector2 direction, float distance, int layerMask, Color hitColor, Color missColor)
    {
        Vector2 start = (Vector2)origin + offset;
        RaycastHit2D hit = Physics2D.Raycast(start, direction, distance, layerMask);
        // The debug line is drawn over the full distance, even on a hit.
        Debug.DrawRay(start, direction.normalized * distance, hit ? hitColor : missColor);
        return hit;
    }

    //直接子物体
    public static List<Transform> GetAllChild(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i));
        }
        return children;
    }

    public static Vector3 GetBetweenPoint(Vector3 a, Vector3 b, float t)
    {
        // t is not clamped, so values outside 0..1 extrapolate past a or b.
        return a + (b - a) * t;
    }

    //二次贝塞尔曲线上的点
    public static Vector3 GetBezierPoint(float t, Vector3 start, Vector3 control, Vector3 end)
    {
        float u = 1 - t;
        // Example: t = 0.5 weights start, control and end by 0.25, 0.5 and 0.25.
        return u * u * start + 2 * u * t * control + t * t * end;
    }
}
