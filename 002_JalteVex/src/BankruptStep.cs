/*
 * Skippable tutorial step keyed "Bankruptcy" with a middle balloon and no setup or cleanup.
 */
using UnityEngine;

public class BankruptStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "Bankruptcy"; }  
    }

    public void Initialize()
    {
      	
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        // Never reports completion itself; the step's skippable flag is the way past it.
        return false;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
      	
    }
}
