/// <summary>
/// Declares only an event's probability, type, initialization and condition check.
/// </summary>
public interface IWorldEvent {
	int Probability {get;}

	WorldEventType Type {get;}

	void Initialize ();

	bool AreConditionsMet ();
}
