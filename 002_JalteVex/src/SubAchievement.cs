/// <summary>
/// Holds a PlayerObjectiveType and a parameter array, both set by the constructor and exposed
/// through getters.
/// </summary>
public class SubAchievement {
	private PlayerObjectiveType _type;
	private object[] _param;
	
	public SubAchievement(PlayerObjectiveType type, object[] parameters){
		_type = type;
		_param = parameters;
	}
	
	public PlayerObjectiveType type{
		get{ return _type;}
	}
	public object[] param{
		get{ return _param;}
	}
}
