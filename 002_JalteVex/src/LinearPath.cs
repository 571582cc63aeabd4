/*
 * A polyline that maps a 0 to 1 fraction of its arc length to a position. InitDistances fills
 * cumulative segment lengths lazily, on the first query after construction or after SetDirty.
 * GetPointOnPath finds the segment that holds the requested length and interpolates within it. The
 * segment last hit is cached, so runs of rising or falling queries search from there rather than
 * from an end. Code that replaces or edits points has to call SetDirty, as
 * RedistrubutePointsOnPath does; the indexer doesn't.
 */
using System;
using System.Collections;
using UnityEngine;


public class LinearPath
{
    public Vector3[] points;
    /// <summary>
    /// distances[i] is the length from points[0] to points[i]. For points (0,0,0), (3,0,0), (3,4,0)
    /// the values are 0, 3 and 7, and totalDistance is 7.
    /// </summary>
    public float[] distances;

    private float totalDistance;
    /// <summary>
    /// Segment index of the previous hit, where the next search begins.
    /// </summary>
    private int oldGetPointOnPathIStart = 0;
    /// <summary>
    /// Starts true, so the first query builds the distances.
    /// </summary>
    private bool isDirty = true;
    ////////////////////////////////

    public LinearPath(Vector3[] points)
    {
        // The array is kept by reference, so later element changes don't mark the path dirty.
        this.points = points;
    }
    /////////
    public void InitDistances()
    {
         // Null points leave isDirty set, so every later query comes back here.
         if(points == null)return;

        int length = points.Length;
        distances = new float[length];
        totalDistance = 0;

        // An empty array has no distances[0], so only a non-empty one gets the starting 0.
        if (length > 0)
            distances[0] = 0;
        for (int i = 1; i < length; i++)
        {
            float dist = (points[i - 1] - points[i]).magnitude;
            totalDistance += dist;
            distances[i] = totalDistance;
        }

        isDirty = false;
    }

    public void SetDirty()
    {
        isDirty = true;
    }



    public float GetTotalDistance()
    {
        if (isDirty)
            InitDistances();

        return totalDistance;
    }
/////////////////////////
public static void RedistrubutePointsOnPath(LinearPath path)
{
        // Resamples the path to the same number of points, evenly spaced by arc length, with point
        // k at fraction k/(count-1). Five points land at 0, .25, .5, .75 and 1. k runs downwards,
        // so each query is smaller than the last and uses the backward search. The new array is
        // swapped in and marked dirty.
        int k = path.Length;
        float p = (float)(k-1);
        Vector3[] points = new Vector3[k];
        while(--k > -1)
        {
            points[k] = path.GetPointOnPath(k/p);
        }
        path.points = points;
        path.SetDirty();
}
      public IEnumerator GetEnumerator()
        {
            return points.GetEnumerator();
        }
        /// <summary>
        /// Writes through the indexer don't call SetDirty.
        /// </summary>
        public  Vector3 this[int index]
        {
            get
            {
                return points[index];
            }
            set
            {
                points[index] = value;
            }
       }

       public int Length
        {
            get
             {
                return points.Length;
             }
        }

      /// <summary>
      /// Reverses the arrays in place. Distances 0, 3, 7 become 7, 3, 0 and then 0, 4, 7.
      /// </summary>
      public void Reverse()
      {
        if(points != null && points.Length > 0)Array.Reverse(points);
        
        // Note: because the distances are accumulated they are mirrored against the total distance
        //       (first distance remains 0)
        if(distances != null && distances.Length > 0)
        {
            Array.Reverse(distances);
            for (int i = 0; i < distances.Length; i++)
                distances[i] = totalDistance - distances[i];
        }

        // The cached index pointed at the other end of the path, so the search cache is reset.
        oldGetPointOnPathIStart = 0;
      }

    /// <summary>
    /// Returns null after a warning for a null or empty array of positions. Positions are evaluated
    /// in order, which keeps the segment cache effective when they are sorted.
    /// </summary>
    public Vector3[] GetPointsOnPath(float[] curvePositions, bool pathIsClosed = false, bool Slerp = false)
    {
        if (isDirty)
            InitDistances();

        int length = curvePositions == null ? 0 : curvePositions.Length;

        if (length == 0)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.info, "path null or zero length");
            return null;
        }

        Vector3[] results = new Vector3[length];

        for (int i = 0; i < curvePositions.Length; i++)
        {
            results[i] = GetPointOnPath(curvePositions[i], pathIsClosed, Slerp);
        }

        return results;
    }
    
    
    public Vector3 GetPointOnPath(float curvePosition, bool pathIsClosed = false, bool Slerp = false)
    {
        if (isDirty)
            InitDistances();

        if (points == null || points.Length == 0)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.info, "path length == 0");
            return Vector3.zero;
        }

        if (points.Length == 1)
        {
           return points[0];
        }

        // This is the number of segments; segment i runs from points[i] to points[i+1].
        int length = distances.Length - 1;

        if (pathIsClosed)
        {
            // A closed path wraps positions into 0..1: -0.25 becomes 0.75, and 1.3 becomes 0.3.
            if (curvePosition < 0)
            {
                curvePosition = 1 + (curvePosition - Mathf.Ceil(curvePosition));
            }
            else if (curvePosition > 1)
            {
                curvePosition = (curvePosition - Mathf.Floor(curvePosition));
            }
        }

        // The exact ends return the end points without any search.
        if (curvePosition == 0)
            return points[0];
        if (curvePosition == 1)
            return points[points.Length - 1];
        
        Vector3 result = Vector3.zero;

        // Clamp01 pins out-of-range fractions on an open path to the ends. The fraction is then
        // scaled to a length, so 0.5 of 7 is 3.5.
        float absPathPos = Mathf.Clamp01(curvePosition) * totalDistance;       
       
        // The search runs forward when the target lies at or beyond the start of the cached
        // segment, and backward otherwise.
        if (absPathPos >= distances[oldGetPointOnPathIStart])
        {
            // The forward search begins one segment before the cache.
            int start = Mathf.Max((oldGetPointOnPathIStart - 1), 0);

            for (int i = start; i < length; i++)
            {
                float iDistPlus = distances[i + 1];

                // The first segment whose end reaches the target is used. For the 0, 3, 7 example,
                // 3.5 gives lerpT (3.5-3)/(7-3) = 0.125, which is point (3, 0.5, 0).
                if (iDistPlus >= absPathPos)
                {

                    float iDist = distances[i];
                    float distDiff = (absPathPos - iDist);
                    float lerpT = distDiff / (iDistPlus - iDist);
                    
                    if(lerpT > 1 || lerpT < 0)
                    {
                        BRAROZA.Log.Do(BRAROZA.DebugPriority.warning, "Forwards! i: " + i + ", absPathPos:" + absPathPos + ", started at: " + oldGetPointOnPathIStart + ", iDist: " + iDist + ", iDistPlus " + iDistPlus + ", lerpT: " + lerpT);
                    }

                    if (Slerp)
                    {
                        result = Vector3.Slerp(points[i], points[i + 1], lerpT);
                    }
                    else
                    {
                        result = Vector3.Lerp(points[i], points[i + 1], lerpT);
                    }

                    // The forward search caches the segment's start index.
                    oldGetPointOnPathIStart = i;
                    break;
                }
            }

        }
        else // look backwards
        {
            // The pre-decrement means the first segment checked ends at the cached index. Segment
            // (i-1, i) holds the target once distances[i-1] is no greater than it.
            int i = Mathf.Min(oldGetPointOnPathIStart + 1, distances.Length);
            while (--i > 0)
            {
                float iDistMin = distances[i - 1];
                if (iDistMin <= absPathPos)
                {
                    float iDist = distances[i];
                    // Here lerpT is measured back from point i. With distances 0 and 3 and a
                    // target of 1, lerpT = 2/3, which moves from (3,0,0) toward (0,0,0) to give
                    // (1,0,0).
                    float distDiff = iDist - absPathPos;
                    float lerpT = distDiff / (iDist - iDistMin);
                    
                    if(lerpT > 1 || lerpT < 0)
                    {
                        BRAROZA.Log.Do(BRAROZA.DebugPriority.warning, "Backwards! i: " + i + ", absPathPos:" + absPathPos + ", started at: " + oldGetPointOnPathIStart + ", iDistMin " + iDistMin + ", iDist: " + iDist + ", lerpT: " + lerpT);
                    }

                    if (Slerp)
                    {
                        result = Vector3.Slerp(points[i], points[i - 1], lerpT);
                    }
                    else
                    {
                        result = Vector3.Lerp(points[i], points[i - 1], lerpT);
                    }
                    // The backward search caches the segment's end index. The forward search's
                    // start-1 then begins at that segment's start.
                    oldGetPointOnPathIStart = i;
                    break;
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Only the arrays are cleared; isDirty isn't set, so a later points assignment needs SetDirty.
    /// </summary>
    public void Dispose()
    {
        points = null;
        distances = null;
    }
    /// <summary>
    /// Lets a Vector3[] be passed as a LinearPath, as CurveBezier.PlotPoint's recursive call does.
    /// Each conversion creates a new path that computes its own distances.
    /// </summary>
    public static implicit operator LinearPath(Vector3[] points)
    {
        LinearPath linearPath = new LinearPath(points);
        return linearPath;
    }
    public static implicit operator Vector3[](LinearPath linearPath)
    {
        // Returns the path's own array, not a copy.
        return linearPath.points;
    }
}
