/*
 * Evaluates a Bézier curve over a LinearPath's control points by repeated linear interpolation,
 * either as one point or as an array of samples.
 */
using System;
using UnityEngine;

public static class CurveBezier
 {
 
   public static Vector3[] PlotLine(LinearPath corners, int pointAmount = 20, int smoothness = -1, bool debug = false)
    {
       Vector3[] res = new Vector3[pointAmount];
       // Samples run from t = 0 to t = (n-1)/n, so t = 1 is never reached. With 4 points, t is 0,
       // .25, .5 and .75.
       float curvePosStep = 1f / pointAmount;
       for (int step = 0; step < pointAmount; step++)
        {
          res[step] = PlotPoint(corners, curvePosStep * step, smoothness, debug);
        }
      return res;
    }
 
  public static Vector3 PlotPoint(LinearPath corners, float curvePosition = 0.5f, int smoothness = -1, bool debug = false)
   {
    curvePosition = Mathf.Clamp01(curvePosition);
    Vector3[] points = corners.points;
      // With fewer than two control points the result is Vector3.zero, not the single point.
      if(points.Length < 2)return Vector3.zero;
    // Each pass shortens the array by one, and Length-1 passes leave one point. A positive
    // smoothness caps the passes: with 6 points and smoothness 2, 4 points remain.
    int minUsefullIndex = points.Length-1;
    if(smoothness > 0)minUsefullIndex = Math.Min(minUsefullIndex, smoothness);

    while(--minUsefullIndex > -1)
     {
      int index = points.Length - 1;
      Vector3[] newPoints = new Vector3[index];
                                                               
      while(--index > -1)
       {
     
        if(debug)
         {
          float colorY = minUsefullIndex/((float)(points.Length-1));
          Debug.DrawLine(points[index], points[index+1], ((smoothness<=0)? new Color(1f, colorY, 1f): new Color(colorY, 1f, 1f)), 5f);
         }
       
        newPoints[index] = Vector3.Lerp(points[index], points[index+1], curvePosition);
       }
      points = newPoints;
     }
   
    if(smoothness > 0 && points.Length > 1)
     {
      float delta = 1f/points.Length;
      // The remaining points are treated as a polyline and sampled at t-1/n, t and t+1/n, and the
      // recursive call takes the midpoint of the quadratic through those three. That call uses the
      // default smoothness, so it reduces fully and does not recurse again.
      LinearPath path = new LinearPath(points);
      points = path.GetPointsOnPath(new float[]{curvePosition-delta, curvePosition, curvePosition+delta});
      return PlotPoint(points, 0.5f);
     }
     return points[0];
    }
   
}
