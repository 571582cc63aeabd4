/*
 * Turns each Unity frame into scaled game time and passes it to listeners grouped by priority. A
 * GameTimer component forwards its Update, focus and pause callbacks into the static handlers
 * here. On every frame the game is started, not paused and has focus, onTimerUpdate caps the frame
 * delta, multiplies it by the current time scale, adds the result to the global clock and calls
 * UpdateGameTime on each enabled priority group. Start, Stop, Pause, Resume and the speed setters
 * change the shared static state and report each change through OnGameTimeChange.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Run states and speed states share this one enum, so CurrentTimeStatus holds only the most recent
/// change of either kind.
/// </summary>
public enum GameTimeStatus
{
    stop,
    play,
    pause,
    speedFast,
    speedNormal,
    speedRealTime,
}

public static class GameTime 
{
    #region variables
    /// <summary>
    /// Raised by GameTimeChanged after CurrentTimeStatus has been updated, so handlers that read
    /// CurrentTimeStatus see the new value.
    /// </summary>
    public static GameTimeEvent OnGameTimeChange;
    public static GameTimeStatus CurrentTimeStatus;

    #region sub class timers
    /// <summary>
    /// Set by Start to the global game time at that moment, marking where the current session began
    /// on the game clock.
    /// </summary>
    private static float sessionStartTimestamp;
    private static float sessionGameTime;
    private static float sessionShopTime;
    private static float sessionTimelineTime;
    private static float sessionWorldViewTime;
    private static float sessionAirportViewTime;
    private static float gameTime;
    private static float pauseTime;
    /// <summary>
    /// Grows by the capped but unscaled frame delta and is not reset by Start, so it keeps counting
    /// across sessions unless set from outside.
    /// </summary>
    private static float totalSecondsPlayed;
    private static float sessionHelpViewTime;
    private static float sessionStatisticsViewTime;
    public static float SessionStartTimestamp{get { return sessionStartTimestamp; } set { sessionStartTimestamp = value; } }
    public static float StatisticsTime { get { return sessionStatisticsViewTime; } set { sessionStatisticsViewTime = value; } }
    public static float HelpTime { get { return sessionHelpViewTime; } set { sessionHelpViewTime = value; } }
    public static float ShopTime { get { return sessionShopTime; } set { sessionShopTime = value; } }
    public static float TimelineTime{ get { return sessionTimelineTime; } set { sessionTimelineTime = value; } }
    public static float WorldViewTime{ get { return sessionWorldViewTime; } set { sessionWorldViewTime = value; } }
    public static float AirportViewTime{ get { return sessionAirportViewTime; } set { sessionAirportViewTime = value; } }
    public static float PlayTime { get { return gameTime; } set { gameTime = value; } }
    public static float PauseTime{ get { return pauseTime; } set { pauseTime = value; } }
    public static float SessionGameTime { get { return sessionGameTime; } }
    public static float TotalSecondsPlayed { get { return totalSecondsPlayed; } set { totalSecondsPlayed = value; } }
    /// <summary>
    /// Kept as a double so that long sums of small frame deltas lose less precision, and cast to
    /// float only when read.
    /// </summary>
    private static double globalGameTime;
    #endregion
    private static float deltaGameTime;
    private static bool applicationFocused = true;
    private static bool applicationPauzed = false;
    private static bool isPaused = false;
    private static bool isStarted = false;
    public static float GlobalGameTime{ get { return (float)globalGameTime; } }
    public static float DeltaGameTime { get { return deltaGameTime; } }
    /// <summary>
    /// Holds the capped frame delta; the starting value is what deltaTime returns until the first
    /// timer update.
    /// </summary>
    private static float _deltaTime = 0.0333f;
    public static float deltaTime { get { return _deltaTime;  } }
    public static bool IsPaused { get { return isPaused; } }

    // Priority listeners
    static bool[] listenersEnabled;
    /// <summary>
    /// One list per GameTimePriority value, indexed by the enum's integer value, and paired with
    /// listenersEnabled at the same index.
    /// </summary>
    static List<IGameTimeListener>[] listenersCollections;
    static GameTimer timer;
    

    #endregion

    static bool isInited = false;
    static float timeScale;
    /// <summary>
    /// Game seconds per capped real second for each speed: fast is 6, normal is 2.5 and real time
    /// is 1.
    /// </summary>
    public static float TimeScaleFast = 6f;
    public static float TimeScaleNormal = 2.5f;
    public static float TimeScaleRealtime = 1f;
    /// <summary>
    /// Upper bound on a single frame's real delta, so a long frame cannot push the clock forward in
    /// one jump.
    /// </summary>
    public static float MaxDeltaGameTime = 0.04f;

    #region methods
    /// <summary>
    /// Creates the lists lazily through Init; the Contains check means a listener added twice at
    /// one priority is still called only once per frame.
    /// </summary>
    public static void AddListener(GameTimePriority prio, IGameTimeListener listener)
    {
        Init();
        int prioInt = (int)prio;
        if (!listenersCollections[prioInt].Contains(listener))
            listenersCollections[prioInt].Add(listener);
       
    }

    public static void RemoveListener(GameTimePriority prio, IGameTimeListener listener)
    {
        Init();
        int prioInt = (int)prio;
        if (listenersCollections[prioInt].Contains(listener))
            listenersCollections[prioInt].Remove(listener);
    }

    /// <summary>
    /// Builds one enabled flag and one empty list per GameTimePriority name and runs only once; the
    /// loop fills the arrays from the last index down to 0.
    /// </summary>
    private static void Init()
    {
        if (isInited)
            return;
        int len = System.Enum.GetNames(typeof(GameTimePriority)).Length;
        listenersEnabled = new bool[len];
        listenersCollections = new List<IGameTimeListener>[len];
        while (--len > -1)
        {
            listenersEnabled[len] = true;
            listenersCollections[len] = new List<IGameTimeListener>();
        }

        isInited = true;
    }

    //SAVE/LOAD
    public static void SetGlobalGameTime(float value)
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.MESSAGE, "SetGlobalGameTime: " + value);
        globalGameTime = value;
    }

    /// <summary>
    /// Subscribes to the component's update, focus and pause events; RemoveGameTimer undoes the
    /// same five subscriptions.
    /// </summary>
    public static void SetGameTimer(GameTimer timerComponent)
    {
        timerComponent.onUpdate += onTimerUpdate;
        timerComponent.onApplicationFocused += onApplicationFocused;
        timerComponent.onApplicationPaused += onApplicationPaused;
        timerComponent.onApplicationUnfocused += onApplicationUnfocused;
        timerComponent.onApplicationUnpaused += onApplicationUnpaused;
    }
    
    public static void RemoveGameTimer(GameTimer timerComponent)
    {
        timerComponent.onUpdate -= onTimerUpdate;
        timerComponent.onApplicationFocused -= onApplicationFocused;
        timerComponent.onApplicationPaused -= onApplicationPaused;
        timerComponent.onApplicationUnfocused -= onApplicationUnfocused;
        timerComponent.onApplicationUnpaused -= onApplicationUnpaused;
    }
    
    public static void onApplicationFocused()
    {
        applicationFocused = true;
    }
    
    public static void onApplicationUnfocused()
    {
        applicationFocused = false;
    }
    
    public static void onApplicationPaused()
    {
         applicationPauzed = true;
    }
    
    public static void onApplicationUnpaused()
    {
        applicationPauzed = false;
    }
    
    /// <summary>
    /// Worked example: with smoothDeltaTime at 0.1, the delta is capped to 0.04; at normal scale
    /// 2.5, deltaGameTime becomes 0.1 and the global clock gains 0.1, while the session and total
    /// counters each gain 0.04.
    /// </summary>
    private static void onTimerUpdate()
    {
        // Computed before the early return, so deltaTime stays current even while game time is
        // stopped, paused or out of focus.
        _deltaTime = UnityEngine.Mathf.Min(UnityEngine.Time.smoothDeltaTime, MaxDeltaGameTime);
        if (!isStarted || isPaused || applicationPauzed || !applicationFocused)
            return;
            
        float dTime = _deltaTime;
        if (dTime > MaxDeltaGameTime)
            dTime = MaxDeltaGameTime;
        
        deltaGameTime = dTime * TimeScale;
        globalGameTime += deltaGameTime;
        sessionGameTime += dTime;
        totalSecondsPlayed += dTime;

        #region send event
        int len = listenersCollections.Length;
        // Groups are visited in enum order, lowest value first, and a group switched off with
        // PauseByPrio is skipped without affecting the clock.
        for (int i = 0; i < len; i++)
        {
            if (!listenersEnabled[i])
                continue;
            
            var list = listenersCollections[i];
            if (list != null)
            {
                int count = list.Count;
                // Walks each list from the end, so a listener that removes itself during its
                // callback does not shift the entries still to be called.
                while (--count > -1)
                    list[count].UpdateGameTime((float)globalGameTime, deltaGameTime);
            }
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// Calling it again while already started does nothing. Otherwise it resets the session
    /// counters for game, shop, timeline, world view and airport view, and sets normal speed.
    /// </summary>
    public static void Start()
    {
        if (isStarted)
            return;

    
        isStarted = true;
        isPaused = false;
        // Listeners receive play here and then speedNormal from SetNormal, so after Start
        // CurrentTimeStatus ends as speedNormal.
        GameTimeChanged(GameTimeStatus.play);

        SessionStartTimestamp = GlobalGameTime;
        sessionGameTime = 0;
        sessionShopTime = 0;
        sessionTimelineTime = 0;
        sessionWorldViewTime = 0;
        sessionAirportViewTime = 0;
        
        SetNormal();
    }
    
    /// <summary>
    /// Stops the clock from advancing and clears the pause flag; the session counters are left as
    /// they are.
    /// </summary>
    public static void Stop()
    {
        isStarted = false;
        isPaused = false;
        GameTimeChanged(GameTimeStatus.stop);
    }

    /// <summary>
    /// Pause and Resume do not check whether time was started, and onTimerUpdate still holds the
    /// clock while isStarted is false.
    /// </summary>
    public static void Pause()
    {
        isPaused = true;
        GameTimeChanged(GameTimeStatus.pause);
    }

    public static void Resume()
    {
        isPaused = false;
        GameTimeChanged(GameTimeStatus.play);
    }

    private static void GameTimeChanged(GameTimeStatus newStatus)
    {
        CurrentTimeStatus = newStatus;
        if (OnGameTimeChange != null)
            OnGameTimeChange(CurrentTimeStatus);
    }

    // use this only when time scale stays resumed but users are paused 
    public static void PauseByPrio(GameTimePriority prio)
    {
        // Writes into listenersEnabled, which exists only after Init has run through AddListener
        // or RemoveListener.
        listenersEnabled[(int)prio] = false;
    }

    public static void ResumeByPrio(GameTimePriority prio)
    {
        listenersEnabled[(int)prio] = true;
    }

    public static void ResumeAllPrios() {
        // Re-enables each priority group by counting the enum names, the same way Init sizes the
        // arrays.
        int rest = System.Enum.GetNames(typeof(GameTimePriority)).Length;
        while (--rest > -1)
            listenersEnabled[rest] = true;
    }


    // TIME SCALE
    public static void SetFastForward()
    {
        // Each speed setter changes the scale that onTimerUpdate multiplies in from the next frame
        // and announces the matching status.
        timeScale = TimeScaleFast;
        GameTimeChanged(GameTimeStatus.speedFast);
    }

    public static void SetNormal()
    {
        timeScale = TimeScaleNormal;
        GameTimeChanged(GameTimeStatus.speedNormal);
    }

    // TIME SCALE
    public static void SetRealTime()
    {
        timeScale = TimeScaleRealtime;
        GameTimeChanged(GameTimeStatus.speedRealTime);
    }

    public static float TimeScale {
        get{ 
            return timeScale;
        }
    }

    /// <summary>
    /// Changes the scale without raising OnGameTimeChange, so CurrentTimeStatus keeps the last
    /// speed it announced.
    /// </summary>
    public static void SetTimeScale(float value)
    {
        timeScale = value;
    }
}
