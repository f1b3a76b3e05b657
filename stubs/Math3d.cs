// Stands in for the Math3d helper script: the intersection of a line with a plane.
using UnityEngine;

public static class Math3d {
    /// <summary>Point where the line (through linePoint along lineVec, both ways) meets the plane; false when parallel.</summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint) {
        float along = Vector3.Dot(lineVec, planeNormal);
        if (Mathf.Abs(along) < 1e-6f) {
            intersection = Vector3.zero;
            return false;
        }
        intersection = linePoint + lineVec * (Vector3.Dot(planePoint - linePoint, planeNormal) / along);
        return true;
    }
}
