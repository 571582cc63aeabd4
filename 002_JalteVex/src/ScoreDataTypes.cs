/*
 * Holds the records the score system stores and weighs. ScoreData keeps one counter under a
 * ScoreDataType plus an identifier, with a current value and a high value. The action-name parser
 * and GetCompleteIdentifier convert between a joined "<type>_<identifier>" name and those two
 * parts. For example, "action_hoops_cleared" parses to type action and identifier "hoops_cleared",
 * and that record joins back to the same string. ScoreContentData describes how much one bound
 * action is worth.
 */
using System;

[Serializable]
public class ScoreData
{
	public ScoreDataType	type;
	public string			identifier;
	public int				current;
	public int				high;

	public ScoreData(){}

	public ScoreData(ScoreDataType type, string identifier, int currentScore, int highScore){
		this.type = type;
		this.identifier = identifier;
		this.current = currentScore;
		this.high = highScore;
	}

	public static void GetTypeAndIndentifierFromActionName(string actionName,out ScoreDataType type,out string identifier){
		
		// Get defaults
		type = ScoreDataType.none;
		identifier = string.Empty;

		if (actionName == null)
			return;

		if (actionName == string.Empty)
			return;

		var buffer = actionName.Split('_');

		if (buffer.Length == 0) 
			return;

		// Type is the first element of the string;
		string strType = buffer[0];
		// Every enum value is compared, none included, so a name starting with "none_" still
		// leaves type none and keeps the whole name as the identifier.
		ScoreDataType[] allTypes = (ScoreDataType[])Enum.GetValues(typeof(ScoreDataType));

		foreach (var item in allTypes) {
			if( strType == item.ToString()){
				type = item;
				break;
			} 
		}
		// Strips only the leading "<type>_"; an unknown prefix leaves type none and stays in the identifier.
		identifier = (type != ScoreDataType.none && buffer.Length > 1) ? actionName.Substring(strType.Length + 1) : actionName;
	}

	/// <summary>
	/// Example: badge with identifier "x" gives "badge_x"; type none gives just the identifier,
	/// with no separator.
	/// </summary>
	public string GetCompleteIdentifier(){
		var prefix = (type == ScoreDataType.none) ? string.Empty : type.ToString()+"_";
		return prefix + identifier;
	}
	
}

/// <summary>
/// One row of score content: ScoreManager multiplies a ScoreData value by scoreOnServer, and for
/// action and badge rows it counts the result only when titleOnServer is non-empty.
/// </summary>
public class ScoreContentData
{
	public ScoreDataType type;
	public string boundToAction;
	public int scoreOnServer;
	public string titleOnServer;
	public string explaination;

	/// <summary>
	/// Title and explanation default to null; a null title keeps the row's action and badge scores
	/// out of ScoreManager's total.
	/// </summary>
	public ScoreContentData(ScoreDataType type, string boundAction, int score, string title = null, string explanation = null){
		this.type = type;
		this.boundToAction = boundAction;
		this.scoreOnServer = score;
		this.titleOnServer = title;
		this.explaination = explanation;
	}
}
