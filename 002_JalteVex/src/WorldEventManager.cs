/*
 * Schedules random world events against the global game time and keeps the next deadline in
 * PlayerPrefs across restarts. Init runs once the world is populated, and the class then listens
 * for game time ticks. Touches, open views and leaving the world layer push a near deadline back.
 * Once the deadline passes, one suitable event is chosen, initialized and shown in the popup, with
 * only one running at a time.
 */
using UnityEngine;
using System.Linq;

public class WorldEventManager : MonoBehaviour, IGameTimeListener {

	public const int MAX_PROBABILITY = 5;
	public const int MIN_EVENT_WAITTIME = 600; // 10 minutes
	public const int MAX_EVENT_WAITTIME = 1200; // 20 minutes

	private const int ADD_TIME_TOUCH = 5; // seconds
	private const int ADD_TIME_UI_OPEN = 10; // seconds
	private const int ADD_TIME_NO_EVENTS = 120; // 2 minutes
	private const int ADD_TIME_GAME_RESTART = 30; // seconds

	private IWorldEvent[] events;

	private float timeSinceLastEvent;
	private float nextEventTime;
	private string nextEventTimeKey = "eTimer";
	private string previousEventTimeKey = "peTime";
	private WorldEventType previousEventType;
	private bool eventInProgress;
	private float previousEventTime;
	private float globalGameTime;

	void Start () {
		// Init must run after population; the handler unsubscribes itself so Init runs once.
		if (AMCore.Instance.worldPopulator.IsComplete) {
			Init ();
		}
		else {
			AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
		}
	}

	void OnWorldPopulated (object sender) {
		AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
		Init ();
	}

	void Init () {
		events = new IWorldEvent[]
		{
			// Register new world event classes here, between the "Events" markers.
			//Events --Begin

			new HurricaneEvent (),
			new StrandedEvent (),
			new AirshowEvent (),
			new BigEventEvent ()
				
			//Events --End
		};

		// Loaded first because GetNextEventTime compares the saved deadline against it.
		previousEventTime = PlayerPrefs.GetFloat (previousEventTimeKey, 0);
		nextEventTime = GetNextEventTime ();
		// Example: a saved deadline 10 s ahead on restart becomes 40 s ahead.
		if (nextEventTime - GameTime.GlobalGameTime < ADD_TIME_GAME_RESTART) {
			AddTimeToNextEventTime (ADD_TIME_GAME_RESTART);
		}

		GameTime.AddListener (GameTimePriority.worldEventStates, this);
	}

	void OnDestroy () {
		GameTime.RemoveListener (GameTimePriority.worldEventStates, this);
	}

	void Update () {
		if (Input.touchCount > 0 || Input.GetMouseButton (0)) {
			// Only a deadline under 5 s away is extended, so continued input keeps postponing it;
			// globalGameTime is the value cached by the last tick.
			if (nextEventTime - globalGameTime < ADD_TIME_TOUCH) {
				AddTimeToNextEventTime (ADD_TIME_TOUCH);
			}
		}
	}

	public void UpdateGameTime (float globalGameTime, float deltaGameTime) {
		this.globalGameTime = globalGameTime;

		if (AMCore.Instance.UI.AreViewsOpen || AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world) {
			if (nextEventTime - globalGameTime < ADD_TIME_UI_OPEN) {
				AddTimeToNextEventTime (ADD_TIME_UI_OPEN);
			}
		}

		if (globalGameTime > nextEventTime) {
			// The saved deadline equals nextEventTime, which is now below previousEventTime, so
			// GetNextEventTime rolls a fresh one.
			if (SpawnNewEvent()) {
				previousEventTime = globalGameTime;
				PlayerPrefs.SetFloat (previousEventTimeKey, previousEventTime);
		
				nextEventTime = GetNextEventTime ();
			}
			else {
				// If no event spawned, delay by 2 minutes
				AddTimeToNextEventTime (ADD_TIME_NO_EVENTS);
			}
		}
	}

	/// <summary>
	/// Returns false while another event runs or none qualifies; recording the type makes the next
	/// pick skip it.
	/// </summary>
	public bool SpawnNewEvent () {
		if (eventInProgress)
			return false;

		IWorldEvent eventToSpawn = GetRandomEvent ();
		if (eventToSpawn == null) {
			return false;	
		}
		previousEventType = eventToSpawn.Type;
		eventInProgress = true;
		eventToSpawn.Initialize ();
		AMCore.Instance.UI.EventPopupView.SetCurrentEvent (eventToSpawn, OnEventCompleted);
		AMCore.Instance.UI.EventPopupView.Show ();

		return true;
	}

	void OnEventCompleted ()
	{
		eventInProgress = false;
	}

	IWorldEvent GetRandomEvent () {
		// Range with ints excludes its max, so the roll is 0 to 5 and the threshold 5 to 0; for
		// example, a roll of 2 gives threshold 3, allowing Probability 3 or more.
		int probability = MAX_PROBABILITY - UnityEngine.Random.Range (0, MAX_PROBABILITY + 1);
		var suitableEvents = events.Where ((e) => {
			return e.Probability >= probability && e.AreConditionsMet () && e.Type != previousEventType;
		});
		// With no match, Range(0, 0) yields 0 and ElementAtOrDefault returns null.
		return suitableEvents.ElementAtOrDefault (UnityEngine.Random.Range (0, suitableEvents.Count ()));
	}

	float GetNextEventTime () {
		float timeMultiplier = 0;
		// Keeps the saved deadline unless an event fired after it, and writes the result back.
		if (PlayerPrefs.HasKey (nextEventTimeKey)) {
			timeMultiplier = PlayerPrefs.GetFloat (nextEventTimeKey);
			if (previousEventTime > timeMultiplier) {
				timeMultiplier = NextEventTime ();
			}
		}
		else {
			timeMultiplier = NextEventTime ();
		}

		PlayerPrefs.SetFloat (nextEventTimeKey, timeMultiplier);
		return timeMultiplier;
	}

	float NextEventTime () {
		float normalizedEra = -1;
		switch (AMCore.Instance.gameLayerManager.CurrentEra) {
		case Era.Pioneers:
			normalizedEra = 0.8f;
			break;
		case Era.Global:
			normalizedEra = 0.7f;
			break;
		case Era.Jet:
			normalizedEra = 0.6f;
			break;
		case Era.Modern:
			normalizedEra = 0.5f;
			break;
		}
		// Pioneers gives 600 + 480 = 1080, so a wait of 1080 to 1200 s; Modern gives 900 to 1200;
		// an unlisted era keeps -1, giving 0 to 1200.
		float eraWaitTime = MIN_EVENT_WAITTIME + MIN_EVENT_WAITTIME * normalizedEra;
		return GameTime.GlobalGameTime + UnityEngine.Random.Range (eraWaitTime, MAX_EVENT_WAITTIME);

	}

	void AddTimeToNextEventTime (float seconds) {
		// Persisted so a restart resumes from the postponed deadline.
		nextEventTime += seconds;
		PlayerPrefs.SetFloat (nextEventTimeKey, nextEventTime);
	}
}
