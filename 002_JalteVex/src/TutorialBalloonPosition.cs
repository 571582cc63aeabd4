/// <summary>
/// Where TutorialView puts the balloon of a tutorial step.
/// </summary>
public enum TutorialBalloonPosition
{
    Top,
    Middle,
    Bottom
}
