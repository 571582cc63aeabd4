/// <summary>
/// Holds one achievement's fixed texts and a public completed flag that outside code sets.
/// Description returns the unlocked text once that flag is true and the locked text otherwise.
/// OnlineImageLocation prefixes the stored image location with BuildParameters.RALTAVELPicturesUrl
/// on every read.
/// </summary>
public class Achievement
{
	private SubAchievement[] subAchievements;

	public bool completed;

	private string localIdentifier;

	private string title;

	private string descriptionLocked;

	private string descriptionUnlocked;

	private string onlineImageLocation;

	public Achievement(string localIdentifier, SubAchievement[] subAchievements, string title, string descUnlocked, string descLocked, string onlineImageLocation)
	{
		this.completed = false;
		// The array is stored as passed and may be null; a null array means the achievement has no
		// conditions to check.
		this.subAchievements = subAchievements;
		this.localIdentifier = localIdentifier;
		this.title = title;
		this.descriptionLocked = descLocked;
		this.descriptionUnlocked = descUnlocked;
		this.onlineImageLocation = onlineImageLocation;
	}

	public SubAchievement[] SubAchievements
	{
		get
		{
			return this.subAchievements;
		}
	}

	public string LocalIdentifier
	{
		get
		{
			return this.localIdentifier;
		}
	}

	public string Title
	{
		get
		{
			return this.title;
		}
	}

	public string Description
	{
		get
		{
			if (this.completed)
			{
				return this.descriptionUnlocked;
			}
			return this.descriptionLocked;
		}
	}

	public string OnlineImageLocation
	{
		get
		{
			return BuildParameters.RALTAVELPicturesUrl + this.onlineImageLocation;
		}
	}
}
