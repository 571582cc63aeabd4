/*
 * Contract for a tutorial step: a dictionary key, setup, completion and skip checks, and balloon
 * placement.
 */
using UnityEngine;

public interface ITutorialStep
{
    string DictionaryKey { get; }
    
    void Initialize();
    
    bool IsCompleted();

    bool IsSkippable();
    
    void OnComplete();
	
	TutorialBalloonPosition BalloonPosition();
}
