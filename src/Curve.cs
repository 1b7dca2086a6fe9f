/*
 * Evaluates a uniform Catmull-Rom spline segment between p2 and p3, with p1 and p4 as the
 * neighbouring control points, for both vectors and floats.
 */
using UnityEngine;

public static class Curve {

    public static Vector3 CatmullRom(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t) {
        Vector3 a = 2f * p2;
        Vector3 b = p3 - p1;
        Vector3 c = (2f * p1) - (5f * p2) + (4f * p3) - p4;
        Vector3 d = -p1 + (3f * p2) - (3f * p3) + p4;

        // At t = 0 the result is a·0.5 = p2, and at t = 1 the coefficients sum to 2·p3, giving p3.
        // Values of t outside 0..1 extrapolate.
        Vector3 curve = (a + b * t + c * t * t + d * t * t * t) * 0.5f;
        return curve;
    }

    public static float CatmullRom(float p1, float p2, float p3, float p4, float t)
    {
        float a = 2f * p2;
        float b = p3 - p1;
        float c = (2f * p1) - (5f * p2) + (4f * p3) - p4;
        float d = -p1 + (3f * p2) - (3f * p3) + p4;

        float curve = (a + b * t + c * t * t + d * t * t * t) * 0.5f;
        return curve;
    }
}
