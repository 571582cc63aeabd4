/// <summary>
/// Receives game time updates as a global time value and a delta for the step.
/// </summary>
public interface IGameTimeListener
{
    void UpdateGameTime(float globalGameTime, float deltaGameTime);
}
