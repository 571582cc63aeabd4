/// <summary>
/// Objective callback with an action name; objID defaults to -1 when it is omitted.
/// </summary>
public delegate void ObjectiveEvent(string action, int objID = -1);
