/*
 * Builds a cardinal spline through the input points: PlotPoint evaluates one Hermite segment, and
 * PlotLine samples subDivs points per interval. Tangents are (1 - tension) times half the span of
 * the neighbouring points, so tension 0 gives Catmull-Rom and tension 1 gives zero tangents. An
 * optional pass then cuts the tail where the curve runs past the last point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CurveCardinal
{

    /// <param name="path"></param> input points
    /// <param name="subDivs"></param> smoothness as number of steps in each interval (like 2,4,8,16)
    /// <param name="tension"></param> straight lines or curvy
    /// <param name="preventOvershooting"></param>
    /// <param name="overshootingAngle"></param>
    /// <returns>path points (with Y coords)</returns>
    public static Vector3[] PlotLine(Vector3[] path, int subDivs, float tension = 0.1f, bool preventOvershooting = true, float overshootingAngle = 0.5f)
    {
        List<Vector3> points = new List<Vector3>();
        // The start point is added here and again by PlotPoint(0, 0) in the first iteration.
        points.Add(path[0]);

        // The loop also runs for the last index, where P1 = P2 = P3. That interval evaluates to P1
        // + T1·t(1-t)², a bulge past the end and back, which the overshoot pass trims.
        for (int i = 0; i < path.Length; i++)
        {
            points.Add(PlotPoint(i, 0, path, tension));
            // With subDivs 4, j takes .25, .5 and .75, which with time 0 gives 4 samples per
            // interval.
            float step = 1f / subDivs;
            
            for (float j = step; j < 1; j += step)
            {
                points.Add(PlotPoint(i, j, path, tension));
            }
        }

        points.Add(path[path.Length-1]);


        //Overshooting detection
        if (preventOvershooting)
        {
            float min = float.MaxValue;
            bool minFound = false;

            // The path must have at least two points; the direction of its last input segment is
            // the reference.
            Vector3 lastSegO = path[path.Length - 2];
            Vector3 lastSegF = path[path.Length - 1];

            //Find breakpoints
            for (int i = 0; i < points.Count - 1; i++)
            {
                Vector3 A = points[i];
                Vector3 B = points[i + 1];

                // Vector3.Angle returns degrees, so overshootingAngle is in degrees. Both vectors
                // point backwards, so a sampled segment heading the same way as the last input
                // segment gives an angle near 0.
                float angle = Vector3.Angle(A - B, lastSegO - lastSegF);
                float sqrDist = (lastSegF - A).sqrMagnitude; //To make the distance always positive

                // Tracks the sample nearest the end point among the segments aligned with the last
                // input segment.
                if (angle < overshootingAngle && sqrDist < min) //Get closest point
                {
                    min = sqrDist;
                    minFound = true;
                }

                // A later misaligned segment that lies farther away than that nearest sample marks
                // the start of the overshoot.
                if (minFound && angle > overshootingAngle && sqrDist > min) //Found the closest one
                {
                    // Removes every element from index i-1 to the end, including the end point
                    // appended above. With Count 20 and i 15, indices 14 to 19 go and 14 points
                    // remain. Since minFound was set on an earlier iteration, i is at least 1
                    // here.
                    points.RemoveRange(i - 1, points.Count - i + 1);
                    break;
                }
            }            
        }

        return points.ToArray();
    }

    public static Vector3 PlotPoint(int i, float time, Vector3[] points, float tension)
    {
        int n = points.Length;

        //Choose the points
        Vector3 P0 = points[Math.Max(0, i - 1)];
        Vector3 P1 = points[i];
        Vector3 P2 = points[Math.Min(n - 1, i + 1)];
        Vector3 P3 = points[Math.Min(n - 1, i + 2)];

        Vector3 T1 = (1f - tension) * ((P2 - P0) / 2f);
        Vector3 T2 = (1f - tension) * ((P3 - P1) / 2f);

        // These are the Hermite coefficients: P(0) = d = P1, and P(1) = a + b + c + d = P2, so
        // every segment joins its two points.
        Vector3 a = 2f * P1 - 2f * P2 + T1 + T2;
        Vector3 b = -(3f * P1) + 3f * P2 - 2f * T1 - T2;
        Vector3 c = T1;
        Vector3 d = P1;

        Vector3 P = a * Mathf.Pow(time, 3) + b * Mathf.Pow(time, 2) + c * Mathf.Pow(time, 1) + d;

        return P;
    }
}
