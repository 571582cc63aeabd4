using UnityEngine;

/// <summary>
/// Day/Night manager.
/// Displays te rotation of the sun
/// </summary>
public class DayNightManager : MonoBehaviour {
	
	public Transform sun;
	public Transform moon;
	public Transform spaceDust;
	
	// Zero = midnight, 0.5 = noon, 1 = midnight again
	[SerializeField]
	private float _currentTime = 0f;

	public float CurrentTime {
		get {
			return _currentTime;
		}
		set {
			// Every set repositions the sun, moon and dust at once.
			_currentTime = value;
			UpdatePositions();
		}
	}

	public float CurrentTimeHours {
		get {
			return CurrentTime * 24f;
		}
		set {
			CurrentTime = value / 24f;
		}
	}

	// Singleton accessing //

	private static DayNightManager _instance;
	/// <summary>
	/// Last one to Awake wins; reading before any Awake throws.
	/// </summary>
	public static DayNightManager Instance {
		get {
			if(_instance)
				return _instance;
			else
				throw new System.Exception("Tried to acces DayNightManager but it is not instantiated.");
		}
	}

	private void Awake(){
		_instance = this;
	}

	// Day/Night simulation settings //
	public bool simulate = true;
	public float simulationDayInSeconds = 10; // In seconds

	// Orbit periods in days to time factor //
	public float sunOrbitPeriod = 1;
	public float moonOrbitPeriod = 29;
	public float dustOrbitPeriod = 1;
    
    
    // Position the astro objects based on the current time
	public void UpdatePositions(){
        
		if(sun)
			sun.localRotation = Quaternion.AngleAxis(_currentTime * 360 * (1f / sunOrbitPeriod), Vector3.up);
		
		if(spaceDust)
			spaceDust.localRotation = Quaternion.AngleAxis(_currentTime * 360 * (1f / dustOrbitPeriod), Vector3.up);
		
		if(moon)
			moon.localRotation = Quaternion.AngleAxis(_currentTime * 360 * (1f / - moonOrbitPeriod), Vector3.up);
        
	}
	
	// Update simulation every frame //
	void LateUpdate(){
		if(simulate) {
			// One full day passes in simulationDayInSeconds; time keeps growing past 1 and the
			// angles wrap by themselves.
			CurrentTime += Time.deltaTime * (1f / simulationDayInSeconds);
		}
	}
}
