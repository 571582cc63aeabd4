using RALTAVEL.BlueSquare;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;
using BRAROZA;

public class BlueSquareManager : UniqueMonoBehaviour 
{
	public bool DrawDebugControlls;
	public bool UseFakeLocation;
	public BlueSquareLandmarkData BlueSquareLandmarks;
	public BlackListData BlueSquareAppBlackList;
	private PersonalCheckinData personalCheckinData;

	public GpsLocation FakeLocation = GpsLocation.zero;
	public BlueSquareLocationStatus status;
	public string errorMessage = string.Empty;

	public float TimeOut = 18;
	GpsLocation _currentLocation = GpsLocation.zero;
	Vector2 _debugScrollPos = Vector2.zero;

	private BlueSquareLandmark _closestLandMark;
	private bool _debugMouseCornerDown = false;

	private BlueSquareLandmarksEvent _findLandmarkCallback;
    public BlueSquareCheckinComplete OnCheckinComplete;

	void Start()
	{
		personalCheckinData = BlueSquareHelper.LoadCheckins();
		if(personalCheckinData == null)
		{
			personalCheckinData = new PersonalCheckinData();
			BlueSquareHelper.SaveCheckins(personalCheckinData);
		}
		BlueSquareAppBlackList.ToLower();
		string al = string.Empty;
		for (int i = 0; i < BlueSquareLandmarks.landmarks.Length; i++)
		{
			al += BlueSquareLandmarks.landmarks[i].landmarkKey + ";" + BlueSquareLandmarks.landmarks[i].name + ";" + BlueSquareLandmarks.landmarks[i].description + ";" + BlueSquareLandmarks.landmarks[i].checkinAreas[0].location.latitude + ";" + BlueSquareLandmarks.landmarks[i].checkinAreas[0].location.longitude + "\n";
		}
	}

	public void Save()
	{
		if(personalCheckinData != null)
		BlueSquareHelper.SaveCheckins(personalCheckinData);
	}

	public GpsLocation GetLastKnownLocation()
	{
		return personalCheckinData.lastKnownLocation;
	}

	public double GetLastKnownTimeStamp()
	{
		return personalCheckinData.lastKnownTimeStamp;
	}

	public PersonalCheckin [] GetCheckins()
	{
		return personalCheckinData.checkins;
	}

	public BlueSquareLandmark[] GetLandmarksByCheckins()
	{		
		List<BlueSquareLandmark> tList = new List<BlueSquareLandmark>();
		if (BlueSquareLandmarks == null || BlueSquareLandmarks.landmarks == null || personalCheckinData == null || personalCheckinData.checkins == null) return null;
		int i = personalCheckinData.checkins.Length;
		while( --i > - 1)
		{
			int c = BlueSquareLandmarks.landmarks.Length;
			PersonalCheckin checkin = personalCheckinData.checkins[i];
			while( --c > - 1)
			{
				BlueSquareLandmark landmark = BlueSquareLandmarks.landmarks[c];
				if(checkin.landmarkKey == landmark.landmarkKey)
				{
					tList.Add(landmark);
					break;
				}
			}

		}
		return tList.ToArray();
	}

	public BlueSquareLandmark GetLandmarkByKey(String Key)
	{
		if (BlueSquareLandmarks == null || BlueSquareLandmarks.landmarks == null ) return null;
		return Array.Find(BlueSquareLandmarks.landmarks, item => item.landmarkKey == Key);
	}

	public PersonalCheckin GetCheckinByKey(String Key)
	{
		if (personalCheckinData == null || personalCheckinData.checkins == null ) return null;
		return Array.Find(personalCheckinData.checkins, item => item.landmarkKey == Key);
	}

	public String ReceiveCheckinsDataString()
	{
		if(personalCheckinData == null) { personalCheckinData = new PersonalCheckinData(); }

		string _checkinDataBack = SerializeAndEncryptHelper.SerializeXML(personalCheckinData, PersonalCheckinData.GetIncludedTypes());

		if(_checkinDataBack != null && _checkinDataBack != String.Empty)
		{
			return SerializeAndEncryptHelper.EncryptData(_checkinDataBack, SerializeAndEncryptHelper.EncryptionKEY);
		}
		return null;
	}

	public Boolean MergeBlueSquareCheckinsFromString(String serverDataString)
	{
		if(serverDataString == null || serverDataString == String.Empty){ return false; }

		PersonalCheckinData serverData = ParseCheckinsDataString(serverDataString);
		if(serverData != null)
		{
			if(personalCheckinData == null)
			{
				personalCheckinData = serverData;
				return true;
			}

			if (personalCheckinData.checkins == null) personalCheckinData.checkins = new PersonalCheckin[0];
			if (serverData.checkins == null) serverData.checkins = new PersonalCheckin[0];
			List<PersonalCheckin> newSetOfCheckins = new List<PersonalCheckin>(personalCheckinData.checkins);
			int i = serverData.checkins.Length;
			while(--i > -1)
			{
				PersonalCheckin serverCheckin = serverData.checkins[i];	
				PersonalCheckin fitting = newSetOfCheckins.Find(item => item.landmarkKey == serverCheckin.landmarkKey);
				if(fitting == null)
				{
					newSetOfCheckins.Add(serverCheckin);
				}
			}	
			if(serverData.lastKnownTimeStamp > personalCheckinData.lastKnownTimeStamp)
			{
				personalCheckinData.lastKnownTimeStamp = serverData.lastKnownTimeStamp;
				personalCheckinData.lastKnownLocation = serverData.lastKnownLocation;
			}
			personalCheckinData.version = Mathf.Max(personalCheckinData.version, serverData.version);

			personalCheckinData.checkins = newSetOfCheckins.ToArray();

			return true;
		}
		return false;
	}

	public void MergeNamesIntoList(string cityKey)
	{
		BlueSquareLandmark _bsl = DalneRix.Instance.blueSquareManager.GetLandmarkByKey(cityKey);
		if(_bsl != null)
		{
			if(!personalCheckinData.Contains(cityKey))
			{
				personalCheckinData.Add( cityKey, _bsl.checkinAreas[0].location );
			}
		}
	}

	public void DebugCheckins(string fileName)
	{
		List<PersonalCheckin> transformedList = new List<PersonalCheckin>(personalCheckinData.checkins);
		var text = "Landmarks: \n";
		var i = transformedList.Count;
		while (--i > -1)
		{		
			text += transformedList[i].landmarkKey + " \n";
		}
		PersistenceHelper.SaveToPersistentDataPath(fileName, text);
	}

	void DebugServerAndLocal(PersonalCheckin[] checkinServer )
	{
		List<PersonalCheckin> transformedList2 = new List<PersonalCheckin>(checkinServer);
		var i = transformedList2.Count;
		var text2 = "Server: \n";
		while (--i > -1)
		{
			text2 += transformedList2[i].landmarkKey + "\n";
		}
		text2 += "----------------\n Total: " + transformedList2.Count + " \n\n";

		List<PersonalCheckin> transformedList = new List<PersonalCheckin>(personalCheckinData.checkins);
		i =  transformedList.Count;
		text2 += "Local: \n";
		while (--i > -1)
		{
			text2 += transformedList[i].landmarkKey + "\n";
		}
		text2 += "----------------\n Total: " + transformedList.Count + " \n\n";

		PersistenceHelper.SaveToPersistentDataPath("BluesquareMergeData", text2);
	}

	PersonalCheckinData ParseCheckinsDataString(String encryptedXmlString)
	{
		String xmlString = SerializeAndEncryptHelper.DecryptData(encryptedXmlString, SerializeAndEncryptHelper.EncryptionKEY);
		if(xmlString != null && xmlString != String.Empty)
		{
			return SerializeAndEncryptHelper.DeserializeXML<PersonalCheckinData>(xmlString, PersonalCheckinData.GetIncludedTypes());
		}
		return null;
	}

	void Update()
	{
		if (DalneRix.Instance.debugMaster.BluesquaremanagerDebugPanel) 
		{
			if (Input.GetMouseButtonDown (0)) {
				_debugMouseCornerDown = Input.mousePosition.x < 100 && Input.mousePosition.y < 100;
			} else if (_debugMouseCornerDown && Input.GetMouseButtonUp(0)) {
				Vector3 mousePos = Input.mousePosition;
				if (mousePos.x > Screen.width - 100) {
					if (Input.mousePosition.y > Screen.height - 100) {									
						DrawDebugControlls = !DrawDebugControlls;
					} 			
				}			
			}		
		}
	}
	void OnGUI()
	{
		if (!DalneRix.Instance.debugMaster.ShowOnGUI) return;

		if (DrawDebugControlls) 
		{
			GUI.depth = -10000;
			Rect boxRect = new Rect(Screen.width * 0.15f, Screen.height * 0.15f, Screen.width * 0.7f, Screen.height * 0.7f);
			GUI.Box(boxRect, string.Empty);
			GUILayout.BeginArea(boxRect);
			GUILayout.BeginVertical();

			DalneRix.Instance.debugMaster.BluesquareEnableSpoofDetection = GUILayout.Toggle(DalneRix.Instance.debugMaster.BluesquareEnableSpoofDetection, "Spoof detection");

			GUILayout.Space(20f);

			if(status != BlueSquareLocationStatus.idle)
			{				
				if(status == BlueSquareLocationStatus.spoofed)
					GUILayout.Label("spoofed by: " + errorMessage);
				else
					GUILayout.Label("status: " + status);
			}

			if(_closestLandMark == null && status != BlueSquareLocationStatus.waiting)
			{
				if(GUILayout.Button( "Get closest LandMark"))
				{	
					FindLandmarks(OnLandmarkFound);
				}
			}
			else if(_closestLandMark != null)
			{
				if(GUILayout.Button("Checkin: " + _closestLandMark.name))
				{					
					if(Checkin(_closestLandMark, _currentLocation))
					{
						_closestLandMark = null;
						status = BlueSquareLocationStatus.idle;
					}
					else
					{
						BRAROZA.Log.DoWarning(DebugPriority.HIGH, "Could not checkin in: " + _closestLandMark.landmarkKey + "!");
					}
				}
			}

			GUILayout.Space(20f);

			foreach (PersonalCheckin checkin in personalCheckinData.checkins) 
			{
				GUILayout.Label("\t\t" + checkin.landmarkKey + ", personalLocation: " + checkin.personalLocation);
			}

			if(personalCheckinData.checkins.Length > 0)
			{
				if(GUILayout.Button("Clear list"))
				{
					personalCheckinData = new PersonalCheckinData();
					BlueSquareHelper.SaveCheckins(personalCheckinData);
				}		
			}

			GUILayout.Space(20f);

			UseFakeLocation = GUILayout.Toggle(UseFakeLocation, "Use fake location");
			if(UseFakeLocation)
			{
				_debugScrollPos =  GUILayout.BeginScrollView(_debugScrollPos);
				foreach (BlueSquareLandmark BLS in BlueSquareLandmarks.landmarks) 
				{
					if(BLS.checkinAreas.Length > 0)
					{
						GUI.color = FakeLocation == BLS.checkinAreas[0].location ? Color.green : new Color(1f, 1f, 1f, 0.65f);
						if(GUILayout.Button(BLS.name, GUILayout.Height(20f)))
						{
							FakeLocation = BLS.checkinAreas[0].location;
						}
					}
				}
				GUILayout.EndScrollView();
			}			

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	public void OnLandmarkFound(BlueSquareLocationStatus status, GpsLocation location, BlueSquareLandmark closestLandmark, bool isAvailable, string errorMessage)
	{
		_closestLandMark = closestLandmark;
		_currentLocation = location;
	}

	public void FindLandmarks(BlueSquareLandmarksEvent callback)
	{
		_findLandmarkCallback = callback;

		if(!GetCurrentLocation(WaitForLocationFound))
		{
			if(_findLandmarkCallback != null)
				_findLandmarkCallback(BlueSquareLocationStatus.failed, GpsLocation.zero, null, false, null);
		}
	}
	
	void WaitForLocationFound(BlueSquareLocationStatus status, GpsLocation location, string errorMessage)
	{
		if(status == BlueSquareLocationStatus.complete)
		{
			bool isAvailable = false;
			BlueSquareLandmark closesLM = BlueSquareHelper.GetClosestLandmark(location, BlueSquareLandmarks, personalCheckinData, ref isAvailable);		

			if(_findLandmarkCallback != null)
				_findLandmarkCallback(status, location, closesLM, isAvailable, null);
		}
		else if(status != BlueSquareLocationStatus.idle && status != BlueSquareLocationStatus.waiting)
		{
			if(_findLandmarkCallback != null)
				_findLandmarkCallback(status, GpsLocation.zero, null, false, errorMessage);
		}
		_findLandmarkCallback = null;
	}

	public Boolean Checkin(BlueSquareLandmark landmark, GpsLocation location)
	{
		if(!personalCheckinData.Contains(landmark))
		{
			personalCheckinData.Add( landmark.landmarkKey, location );
		}

        if (OnCheckinComplete != null)
        {
            OnCheckinComplete(landmark, location);
        }
		return true;
	}
	
	public bool GetCurrentLocation(BlueSquareLocationEvent callback)
	{
		if(BlueSquareLandmarks == null || personalCheckinData == null)
		{
			return false;
		}
		
		if(status == BlueSquareLocationStatus.waiting)
		{
			return false;
		}

		if( UnityEngine.Input.location.status == LocationServiceStatus.Stopped || UnityEngine.Input.location.status == LocationServiceStatus.Failed)
		{
			UnityEngine.Input.location.Start();
		}
		
		StartCoroutine("WaitForSignal", callback);
		
		return true;
	}

	public void Stop()
	{
		UnityEngine.Input.location.Stop();
		StopCoroutine("WaitForSignal");
		status = BlueSquareLocationStatus.idle;
	}

	public IEnumerator WaitForSignal(BlueSquareLocationEvent callback)
	{
		Vector2 currentLocation = Vector2.zero;

		// Spoof detection:
		if(DalneRix.Instance.debugMaster.BluesquareEnableSpoofDetection && BlueSquareHelper.CheckGPSSpoofed(BlueSquareAppBlackList, out errorMessage))
		{
			status = BlueSquareLocationStatus.spoofed;
		}
		else if(UnityEngine.Input.location.status == LocationServiceStatus.Failed){
			status = BlueSquareLocationStatus.failed;
			Debug.Log("failed #1");
		}
		else
		{
			yield return new WaitForEndOfFrame();
			
			if(Application.platform == RuntimePlatform.WindowsEditor || UseFakeLocation)
			{
				status = BlueSquareLocationStatus.waiting;
				int i = 500;
				while(--i > 0){ yield return new WaitForEndOfFrame(); }
				status = BlueSquareLocationStatus.complete;
				currentLocation = new Vector2(FakeLocation.latitude, FakeLocation.longitude);
			}	
			else
			{	
				float startTime = Time.realtimeSinceStartup;
				while(true)
				{
					Debug.Log("running... : " + UnityEngine.Input.location.status);
					if( UnityEngine.Input.location.status == LocationServiceStatus.Running){
						LocationInfo li = UnityEngine.Input.location.lastData;			
						currentLocation = new Vector2(li.latitude, UnityEngine.Input.location.lastData.longitude);
						status = BlueSquareLocationStatus.complete;
						break;
					}else if((Time.realtimeSinceStartup - startTime) < TimeOut){
						
						if(UnityEngine.Input.location.status == LocationServiceStatus.Failed){
							status = BlueSquareLocationStatus.failed;
							Debug.Log("failed #2");
							break;
						}else{
							status = BlueSquareLocationStatus.waiting;
							yield return new WaitForEndOfFrame();
						}
						
					}else{
						status = BlueSquareLocationStatus.timeout;
						break;							
					}	
				}		
			}
		}
	
		// Checkin
		if(callback != null)
		{	
			GpsLocation foundLocation = new GpsLocation( currentLocation.x, currentLocation.y );
			if(status == BlueSquareLocationStatus.complete)
			{
				personalCheckinData.lastKnownTimeStamp = BlueSquareHelper.GetUnixTimeStamp();
				personalCheckinData.lastKnownLocation = foundLocation;
				BlueSquareHelper.SaveCheckins(personalCheckinData);
			}
			callback(status, foundLocation, errorMessage);
		}
	}

	#if UNITY_EDITOR
	[ContextMenu("AVIATION EMPIRE: Remove all Landmarks and generate new from WorldData")]
	void UpdateAllCitiesFromWorldData()
	{
		WorldData _WoD = (WorldData) FindObjectOfType(typeof(WorldData));
		if(_WoD != null)
		{
			List<BlueSquareLandmark>_list = new List<BlueSquareLandmark>();

			foreach(AirportWO CityData in _WoD.airports)
			{	
				BlueSquareLandmark city = new BlueSquareLandmark();
				city.landmarkKey = CityData.Key;
				city.description = CityData.Description;
				city.name = CityData.CityName;
				city.checkinAreas = new GpsArea[]{new GpsArea()};
				city.checkinAreas[0].location = new GpsLocation(CityData.RealLatitude, CityData.RealLongitude);
				city.checkinAreas[0].range = GpsRange.cityLarge;
				_list.Add(city);
			}
			
			BlueSquareLandmarks.landmarks = _list.ToArray();			
			Log.DoWarning(DebugPriority.HIGH, "DONE UpdateAllCitiesFromWorldData!");
		}
		else
		{
			Log.DoError(DebugPriority.CRUCIAL, "WorldData could not be found!");
		}
	}
	#endif

	#if UNITY_EDITOR
	[ContextMenu("Fix all description text!")]
	void FixAllDescriptionTxt()
	{
		int c = 0;
		foreach (BlueSquareLandmark landmark in BlueSquareLandmarks.landmarks)
		{
			if (landmark.description.Contains("’") || landmark.name.Contains("’"))
			{
				landmark.description = landmark.description.Replace("’", "'");					
				landmark.name = landmark.name.Replace("’", "'");
				c++;
			}
		}
	}

	//XML serializer
	[ContextMenu("Save to XML")]
	void SaveToXML()
	{
		SerializeAndEncryptHelper.SerializeAndSaveXML<BlueSquareLandmarkData>(BlueSquareLandmarks, "LandmarksXML");
	}

	[ContextMenu("Load from XML")]
	void LoadFromXML()
	{
		BlueSquareLandmarkData _blsld = SerializeAndEncryptHelper.LoadAndDeserializeXML<BlueSquareLandmarkData>("LandmarksXML");
		if(_blsld != null)
		{
			BlueSquareLandmarks = _blsld;
		}
	}

	#endif
}
