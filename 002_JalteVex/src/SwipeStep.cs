/*
 * Unskippable tutorial step with a bottom balloon, completed by dragging the world camera far
 * enough.
 */
using UnityEngine;

public class SwipeStep : ITutorialStep 
{
	 public string DictionaryKey
    {
        get { return "Swipe"; }  
    }

    public void Initialize()
    {

    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    private float DistanceToSwipe = 10f;

    public bool IsCompleted()
    {
        // The drag delta's length must exceed 10; for example, a delta of (6, 8) has length
        // exactly 10 and does not complete the step.
        return Vector2.Distance (Vector2.zero, AMCore.Instance.controllers.worldCamera.dragDelta) > DistanceToSwipe;
    }

    public bool IsSkippable()
    {
       return false; 
    }

    public void OnComplete()
    {
        
    }
}
