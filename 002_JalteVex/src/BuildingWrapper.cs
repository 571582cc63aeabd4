/// <summary>
/// Pairs an airport entity type with a lock flag and a free-text reason; the constructor sets the
/// type and flag, and the islocked property exposes the flag.
/// </summary>
public class BuildingWrapper {
	public AirportEntityType 	_type;
	
	private bool _islocked;
	
	
	
	public string reasonWhyLocked;

	public BuildingWrapper(AirportEntityType type, bool islocked){
		_islocked = islocked;
		_type = type;
	}
	
	
	
	public bool islocked{
		get{ return _islocked;} 
		set{
			if(_islocked != value) {
				_islocked = value;
			} else {
				callDelegate();
			}
		}
	}
	
	
	private void callDelegate () {
	}
}
