/*
 * Places an airport pin on the globe and controls how it looks. The airport record is looked up
 * lazily by the serialized ID and cached. Start positions the object, caches the pin children and
 * loads two shared materials. The other methods switch the pin animation, its material and the
 * scale of the ownership mark. The pin fields are set only in Start, so the animation, color and
 * owned methods need Start to have run first.
 */
using UnityEngine;
using DG.Tweening;

public class AirportComponent : MonoBehaviour,IWorldObjectComponent 
{
	[SerializeField]
	private int myWorldObjectID;
	private AirportWO _myAirportWO;
	/// <summary>
	/// Resolves the ID against worldData.airports once and caches the result; SetWorldObject clears
	/// the cache so the next read looks up the new ID.
	/// </summary>
	public AirportWO myAirportWO
	{
		get
		{
			if (_myAirportWO == null)
			{
				_myAirportWO = (AirportWO)AMCore.Instance.worldData.airports.Find(item => {return item.ID == myWorldObjectID;});
			}
			return _myAirportWO;
		}
	}

	public WorldObject GetWorldObject()
	{
		return myAirportWO;
	}

	public void SetWorldObject(WorldObject value)
	{
		myWorldObjectID = value.ID;
		_myAirportWO = null;
	}

	public bool isSelected = false;
	private bool isShowingInfo = false;
	

	GameObject pin;
	GameObject whiteMark;

	[HideInInspector]
	public float AirportIconScreenPosScale = 0f;
	[HideInInspector]
	public float AirportIconOwnedLerp = 0f;
	[HideInInspector]
	public Rect AirportIconKeyRect;
	[HideInInspector]
	public Rect AirportIconNameRect;
	[HideInInspector]
	public Vector2 AirportIconScreenPos;
	[HideInInspector]
	public bool AirportIconIsOnLeft = false; //simple check for making icon text inward aligned
	
	/// <summary>
	/// These are static, so all instances share them, and each instance's Start reloads both from
	/// Resources.
	/// </summary>
	static Material normalPinMaterial;
	static Material goldPinMaterial;

	void Start()
	{
		ApplyWOPositionValues();
		pin = transform.Find("r_Pin").gameObject;
		whiteMark = pin.transform.FindChild("r_AirportIcon_buy").gameObject;
		normalPinMaterial = Resources.Load<Material>("Materials/airportIcon");
		goldPinMaterial = Resources.Load<Material>("Materials/airportIconGold");
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public void ApplyWOPositionValues()
	{
		// Up is the normalized world position, so the pin stands along the line from the origin
		// through its point; a position of (0, 5, 0) gives up (0, 1, 0).
		Vector3 up = myAirportWO.WorldPosition.normalized;
		transform.position = myAirportWO.WorldPosition;
		transform.up = up;
	}

	public void AnimateIn()
	{
		pin.GetComponent<Animation>().Play("Appear",PlayMode.StopAll);
	}

	public void SnapIn()
	{
		pin.GetComponent<Animation>().Play("Snap",PlayMode.StopAll);
	}

	public void Hide()
	{
		pin.GetComponent<Animation>().Play("Dot",PlayMode.StopAll);
	}

	public void SetColorNormal()
	{
		pin.transform.FindChild("airportIcon").GetComponent<Renderer>().material = normalPinMaterial;
	}

	public void SetColorGold()
	{
		pin.transform.FindChild("airportIcon").GetComponent<Renderer>().material = goldPinMaterial;
	}

	public void SetOwned()
	{
		// The owned and unowned states differ only in this scale: 1.4 here against 0.6 in
		// SetUnOwned.
		whiteMark.transform.localScale = Vector3.one * 1.4f;
	}

	public void SetUnOwned()
	{
		whiteMark.transform.localScale = Vector3.one * 0.6f;
	}

}
