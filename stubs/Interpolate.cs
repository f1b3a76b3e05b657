// Stands in for the Interpolate helper script: easing functions and a Bezier curve through control points,
// sampled at eased steps.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate {
    public enum EaseType { EaseInOutCubic }

    /// <summary>Value at time elapsed of duration, going from start by distance.</summary>
    public delegate float Function(float start, float distance, float elapsed, float duration);

    public static Function Ease(EaseType type) { return EaseInOutCubic; }

    static float EaseInOutCubic(float start, float distance, float elapsed, float duration) {
        float t = 2f * elapsed / duration;
        if (t < 1f) return start + distance / 2f * t * t * t;
        t -= 2f;
        return start + distance / 2f * (t * t * t + 2f);
    }

    /// <summary>slices + 1 points of the Bezier curve of the control points, from the first to the last.</summary>
    public static List<Vector3> NewBezier(Function ease, Vector3[] points, int slices) {
        var path = new List<Vector3>(slices + 1);
        var work = new Vector3[points.Length];
        for (int i = 0; i <= slices; i++) {
            float t = ease(0f, 1f, i, slices);
            points.CopyTo(work, 0);
            for (int n = points.Length - 1; n > 0; n--)
                for (int k = 0; k < n; k++) work[k] = Vector3.LerpUnclamped(work[k], work[k + 1], t);
            path.Add(work[0]);
        }
        return path;
    }
}
