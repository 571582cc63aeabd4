/// <summary>
/// Raised by the world controllers and WorldInputManager with the airplane, airport, entity or
/// passenger concerned.
/// </summary>
public delegate void WorldObjectEvent(WorldObject sender);
