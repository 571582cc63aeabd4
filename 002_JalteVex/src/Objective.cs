/*
 * Holds one objective: its sub-objectives, progress, credit spending, display text and the
 * building and weather restrictions it imposes while it is the current one. Setting active to true
 * runs activateObjective, which applies building locks and forced weather, raises
 * OnObjectiveActivated and checks sub-objectives; deactivate removes the locks and restores
 * weather. checkSubObjectives updates each sub-objective's progress through ObjectiveInterpreter,
 * and completed reports whether the objective is finished. checkNextObjective then raises
 * OnObjectiveDone with the IDs of the objectives to unlock. In the freeToPlay mode of the
 * objective manager, progress instead comes from credits spent against a year-based price, and
 * overflow credits pass on to the next objective.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;
using DG.Tweening;

public class Objective
{
    // The Timestamp the objective was activated at
    [JalteVex.Garvavik.Savable]
    public float activationTimeStamp = -1;

    [JalteVex.Garvavik.Savable]
    private int _objective_ID;

    [JalteVex.Garvavik.Savable]
    private List<SubObjective> _subObjectives;

    // is this objective the current one?
    [JalteVex.Garvavik.Savable]
    private bool _active;

    [JalteVex.Garvavik.Savable]
    private bool _hidden;

    [JalteVex.Garvavik.Savable]
    private bool _hiddenSuccess;

    [JalteVex.Garvavik.Savable]
    private bool _done;

    [JalteVex.Garvavik.Savable]
    private bool _unlockedInTimeline = false;

    [JalteVex.Garvavik.Savable]
    public int creditsEarned = 0;

    [JalteVex.Garvavik.Savable]
    private int creditsSpend = 0;

    [JalteVex.Garvavik.Savable]
    public int planesBought = 0;


    private int _year;

    private string _objective_start_title, _objective_end_title, _objective_tip_title;
    private Texture2D _objective_start_img, _objective_end_img, _objective_tip_img;
    private string _objective_start_description, _objective_end_description, _objective_tip_description;

    private int[] _unlocksObjective;

    private RewardData _rewardData;

    // building that this objective locks:
    private AirportEntityType[] _lockedBuildings;

    // How many of that building is locked:
    private int[] _lockedAmounts;

    private string[] _lockedAirports;

    private WeatherCondition _forcedWeatherCondition;
    /// <summary>
    /// The three weather fields are set only when the constructor receives a non-null city list;
    /// otherwise _forcedWeatherCitys stays null and both activation and deactivation leave weather
    /// untouched.
    /// </summary>
    private string[] _forcedWeatherCitys;
    private bool _forceGoodWeatherAfter;

    /// <summary>
    /// Not saved, so it restarts at zero on every load; checkSubObjectives raises it when a
    /// sub-objective first becomes done and lowers it when an airplane-count one drops back.
    /// </summary>
    private int numObjectivesCompleted = 0;

    public UnityAction<Objective> OnObjectiveActivated;
    public UnityAction<Objective, int> OnObjectiveDone;

    [JalteVex.Garvavik.Savable]
    public TechtreeDecorationData techtreeDecorationData;

    /// <summary>
    /// Set by forceCompleteSubobjectives so that checkSubObjectives no longer reopens
    /// airplane-count sub-objectives that were marked done by force.
    /// </summary>
    private bool forceCompleted;

    public Objective(int ID, int buyThisObjectiveFor, List<SubObjective> subObjectives
                    , int year
                    , string start_title, string start_description, Texture2D start_picture
                    , string end_title, string end_description, Texture2D end_picture
                    , string tip_title, string tip_description, Texture2D tip_picture
                    , bool prio = false, bool forceShow = false, bool hidden = false, bool hiddenSuccess = false, bool active = false, int[] unlocksObjective = null
                    , RewardData rewardData = null, AirportEntityType[] lockedBuildings = null, int[] lockedAmounts = null, string[] lockedAirports = null, TechtreeDecorationData _techtreeDecorationData = null
                   , WeatherCondition weatherCondition = WeatherCondition.good, string[] weatherCitys = null, bool weatherAfterIsGood = false)
    {
        this._objective_ID = ID;
        this._subObjectives = subObjectives;

        this._year = year;

        this._objective_start_title = start_title;
        this._objective_start_description = start_description;
        this._objective_start_img = start_picture;

        this._objective_end_title = end_title;
        this._objective_end_description = end_description;
        this._objective_end_img = end_picture;

        this._objective_tip_title = tip_title;
        this._objective_tip_description = tip_description;
        this._objective_tip_img = tip_picture;

        this._unlocksObjective = unlocksObjective;

        this._active = active;
        this._hidden = hidden;
        this._hiddenSuccess = hiddenSuccess;

        _rewardData = rewardData;
        // When rewards exist, an ad credit reward is appended to the rewardData object that was
        // passed in, so the caller's instance is changed too. The amount is floored to a multiple
        // of 100 and is never below 100: a raw value of 12345 gives (int)123.45 = 123, times 100 =
        // 12300.
        if (_rewardData != null)
        {
            int creditReward = Math.Max(100, (int)(Math.Pow(year - GameParameters.YEAR_START, GameParameters.OBJECTIVE_AD_REWARD_POWER) * GameParameters.OBJECTIVE_AD_REWARD_START_AMOUNT / 100) * 100);
            Reward softCurrencyAdReward = new Reward(RewardType.softCurrencyAdReward, creditReward.ToString());
            List<Reward> rewardsList = new List<Reward>(_rewardData.rewards);
            rewardsList.Add(softCurrencyAdReward);
            _rewardData.rewards = rewardsList.ToArray();
        }
        _lockedBuildings = lockedBuildings;
        _lockedAmounts = lockedAmounts;
        _lockedAirports = lockedAirports;

        techtreeDecorationData = _techtreeDecorationData;
        // Objectives without decoration data get a placeholder that uses the timeline's
        // missing-photo texture, so techtreeDecorationData is never null after construction.
        if (techtreeDecorationData == null)
        {
            techtreeDecorationData = new TechtreeDecorationData(AMCore.Instance.libraries.interfaceGUI.timeline_historical_missing_photo, Vector2.zero, 0, null, null);
        }

        if (weatherCitys != null)
        {
            _forcedWeatherCondition = weatherCondition;
            _forcedWeatherCitys = weatherCitys;
            _forceGoodWeatherAfter = weatherAfterIsGood;
        }
    }

    internal bool HasNextObjective()
    {
        return _unlocksObjective != null && _unlocksObjective.Length != 0;
    }
    /// <summary>
    /// Built from the year alone, e.g. year 1950 gives "Objective1950Title".
    /// </summary>
    public string titleDictionaryKey
    {
        get
        {
            return "Objective" + year + "Title";
        }
    }
    public int CreditsSpend
    {
        get
        {
            return creditsSpend;
        }
        // Negative values are stored as 0. Whatever exceeds this objective's price is handed to
        // the objective whose ID is the first entry of unlocksObjective, and that setter may pass
        // it on again. Example: price 54000 and 60000 spent gives rest 6000 on the next objective,
        // while this one still stores the full 60000.
        set
        {
            creditsSpend = value;
            if (creditsSpend < 0)
                creditsSpend = 0;

            int rest = -priceForThisObjective + creditsSpend;
            if (rest > 0 && HasNextObjective())
            {
                Objective nextObjective = AMCore.Instance.objectiveManager.objectiveContent.objectives.Find(o => o.ID == unlocksObjective[0]);
                nextObjective.CreditsSpend = rest;
            }
        }
    }

    public void checkIfActivateAtStart()
    {
        if (_active && !hidden)
        {
            checkNextSubobjective();
        }
    }

    /// <summary>
    /// With force the objective is marked done first. Once done, OnObjectiveDone fires once per
    /// unlocked ID, or once with -1 when the unlock array is null; an empty array raises nothing.
    /// </summary>
    public void checkNextObjective(bool force = false)
    {
        if (force)
        {
            done = true;
        }

        if (done)
        {
            if (_unlocksObjective != null)
            {
                if (_unlocksObjective.Length > 0)
                {
                    for (int i = 0; i < _unlocksObjective.Length; ++i)
                    {
                        if (OnObjectiveDone != null)
                            OnObjectiveDone(this, _unlocksObjective[i]);
                    }
                }
            }
            else
            {
                if (OnObjectiveDone != null)
                    OnObjectiveDone(this, -1);
            }
        }
    }

    /// <summary>
    /// Steps run in this order: first-activation timestamp, building locks, done handling, the
    /// OnObjectiveActivated event, forced weather for each listed airport key that is found, then
    /// the sub-objective check.
    /// </summary>
    private void activateObjective()
    {
        if (activationTimeStamp < 0)
        {
            activationTimeStamp = GameTime.GlobalGameTime;
        }

        if (_lockedBuildings != null)
        {
            // An empty locked-building array is replaced by null before it is passed to
            // lockAllBuildingsExcept, and that null is kept for later activations.
            if (_lockedBuildings.Length < 1)
            {
                _lockedBuildings = null;
            }

            TechtreeManager.Instance.lockAllBuildingsExcept(_lockedBuildings, _lockedAmounts, _lockedAirports);
        }

        if (_done)
        {
            setObjectiveDone();
        }

        if (OnObjectiveActivated != null)
            OnObjectiveActivated(this);

        if (_forcedWeatherCitys != null)
        {
            foreach (string airportKey in _forcedWeatherCitys)
            {
                AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);
                if (airport != null)
                {
                    AMCore.Instance.weatherManager.airportSetWeatherCondition(airport, _forcedWeatherCondition, false);
                }
            }
        }
        checkNextSubobjective();
    }

    private void checkNextSubobjective()
    {
        // The loop runs only outside freeToPlay or during bankruptcy, and stops at the first
        // sub-objective that is not yet done.
        if (!AMCore.Instance.objectiveManager.freeToPlay || AMCore.Instance.objectiveManager.objectiveContent.bankruptcy.active)
        {
            short length = (short)_subObjectives.Count;
            for (int i = 0; i < length; i++)
            {
                if (!_subObjectives[i].done)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the active property, which calls activateObjective only for true, so setting false here
    /// just clears the flag before locks are removed and weather is restored.
    /// </summary>
    public void deactivate()
    {
        active = false;
        TechtreeManager.Instance.removeLock();
        if (_forcedWeatherCitys != null)
        {
            foreach (string airportKey in _forcedWeatherCitys)
            {
                AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);
                // With _forceGoodWeatherAfter the stored condition is overwritten with good, so
                // every later activation of this objective also forces good weather.
                if (_forceGoodWeatherAfter)
                {
                    _forcedWeatherCondition = WeatherCondition.good;
                }

                if (airport != null)
                {
                    AMCore.Instance.weatherManager.airportSetWeatherCondition(airport, _forcedWeatherCondition, true);
                }
            }
        }
    }

    /// <summary>
    /// Marks every sub-objective done and sets forceCompleted; donePercentage is left as it was.
    /// </summary>
    public void forceCompleteSubobjectives()
    {
        for (int i = 0; i < _subObjectives.Count; ++i)
        {
            _subObjectives[i].done = true;
        }
        forceCompleted = true;
    }

    /// <summary>
    /// Each sub-objective's progress is clamped to 1. Reaching 1 marks it done and increments
    /// numObjectivesCompleted. An airplane-count sub-objective is evaluated every time, so selling
    /// planes can make it undone again unless it was force-completed.
    /// </summary>
    public bool checkSubObjectives()
    {
        short subObjectivesLength = (short)_subObjectives.Count;
        for (int subObjectiveIndex = 0; subObjectiveIndex < subObjectivesLength; ++subObjectiveIndex)
        {
            bool done = false;
            float percentageDone = 0;
            // A finished subobjective, other than an owned-plane count, is not re-evaluated, so its progress stays at 1.
            if (_subObjectives[subObjectiveIndex].donePercentage < 1 || _subObjectives[subObjectiveIndex].objective == PlayerObjectiveType.hasAirplanesTotal)
            {
                // Returns a progress fraction for the sub-objective type and its parameters;
                // values of 1 or more count as finished.
                percentageDone = ObjectiveInterpreter.objectiveAchieved(_subObjectives[subObjectiveIndex].objective, _subObjectives[subObjectiveIndex].objectiveParams);
            }
            else
            {
                percentageDone = 1;
            }

            if (percentageDone >= 1)
            {
                percentageDone = 1;
                done = true;
            }
            _subObjectives[subObjectiveIndex].donePercentage = percentageDone;


            if (done && !_subObjectives[subObjectiveIndex].done)
            {
                _subObjectives[subObjectiveIndex].done = true;
                numObjectivesCompleted++;
                checkNextSubobjective();
            }
            else if (_subObjectives[subObjectiveIndex].objective == PlayerObjectiveType.hasAirplanesTotal && !done && _subObjectives[subObjectiveIndex].done && !forceCompleted)
            {
                _subObjectives[subObjectiveIndex].done = false;

                numObjectivesCompleted--;
                checkNextSubobjective();
            }
        }

        return false;
    }

    public void setObjectiveDone()
    {
    }

    public int year
    {
        get
        {
            return _year;
        }
        set
        {
            _year = value;
        }
    }

    /// <summary>
    /// The end title replaces the start title only when the objective is done and the end title is
    /// neither null nor empty.
    /// </summary>
    public string title
    {
        get
        {
            if (_done)
            {
                if (_objective_end_title != string.Empty && _objective_end_title != null)
                    return _objective_end_title;
            }
            return _objective_start_title;
        }
    }

    public string description
    {
        get
        {
            string description = _objective_start_description;
            if (_done)
            {
                if (_objective_end_description != string.Empty && _objective_end_description != null)
                    description = _objective_end_description;
            }
            return description;
        }
    }

    /// <summary>
    /// Unlike title and description, the end picture is returned whenever the objective is done,
    /// even if it is null.
    /// </summary>
    public Texture2D picture
    {
        get
        {
            if (_done)
                return _objective_end_img;
            return _objective_start_img;
        }
    }

    public string tip_title
    {
        get
        {
            return _objective_tip_title;
        }
    }

    public string tip_description
    {
        get
        {
            return _objective_tip_description;
        }
    }

    public Texture2D tip_picture
    {
        get
        {
            return _objective_tip_img;
        }
    }

    public int ID
    {
        get
        {
            return _objective_ID;
        }
    }

    /// <summary>
    /// Assigning true always runs activateObjective, even if the objective was already active.
    /// </summary>
    public bool active
    {
        get
        {
            return _active;
        }
        set
        {
            _active = value;
            if (_active)
            {
                activateObjective();
            }
        }
    }

    public bool hidden
    {
        get { return _hidden; }
    }


    public bool unlockedInTimeline
    {
        get { return _unlockedInTimeline; }
        set { _unlockedInTimeline = value; }
    }


    public bool hiddenSuccess
    {
        get { return _hiddenSuccess; }
    }

    public bool done
    {
        get
        {
            return _done;
        }
        set
        {
            // setObjectiveDone is called only on the transition from not done to done, before the
            // flag is stored.
            if (value && !_done)
            {
                setObjectiveDone();
            }
            _done = value;
        }
    }

    private int requiredInvestment = 0;
    /// <summary>
    /// Sums the price of every objective with an earlier year and caches the result. Zero marks
    /// "not computed", so the earliest objective, whose sum is 0, recomputes on every read.
    /// </summary>
    public int RequiredInvestment
    {
        get
        {
            if (requiredInvestment == 0)
            {
                requiredInvestment = AMCore.Instance.objectiveManager.objectiveContent.objectives.Where(o => o.year < year).Sum(o => o.priceForThisObjective);
            }
            return requiredInvestment;
        }
    }

    public int percentageDone
    {
        get
        {
            // In freeToPlay, progress is credits spent over this objective's price, clamped to
            // 0..1 and floored to a whole percent.
            if (AMCore.Instance.objectiveManager.freeToPlay)
            {
                return Mathf.FloorToInt(Mathf.Clamp01(((float)CreditsSpend) / ((float)priceForThisObjective)) * 100);
            }
            int subObjectivesCount = _subObjectives.Count;
            // Otherwise each sub-objective carries an equal weight of 100/count: two
            // sub-objectives at 1 and 0.5 give 50 + 25 = 75.
            float subObjectiveWeight = 100 / (float)subObjectivesCount;
            float finalPercentage = 0;
            for (int subObjectiveIndex = 0; subObjectiveIndex < subObjectivesCount; subObjectiveIndex++)
            {
                finalPercentage += (_subObjectives[subObjectiveIndex].donePercentage * subObjectiveWeight);
            }
            return Mathf.FloorToInt(finalPercentage);
        }
    }

    public bool completed
    {
        get
        {
            // In freeToPlay the objective never completes through sub-objectives unless bankruptcy
            // is active.
            if (AMCore.Instance.objectiveManager.freeToPlay && !AMCore.Instance.objectiveManager.objectiveContent.bankruptcy.active)
            {
                return false;
            }
            bool completed = false;
            short size = (short)_subObjectives.Count;
            short numDone = 0;
            for (int i = 0; i < size; i++)
            {
                if (_subObjectives[i].done)
                {
                    numDone++;

                    // Reading this property fires OnObjectiveDone for every unlock ID of every
                    // done sub-objective, and does so again on each read.
                    if (_subObjectives[i].unlocksObjective != null)
                    {
                        for (short j = 0; j < _subObjectives[i].unlocksObjective.Length; j++)
                        {
                            if (OnObjectiveDone != null)
                                OnObjectiveDone(this, _subObjectives[i].unlocksObjective[j]);
                        }
                    }

                    // A done sub-objective marked single finishes the whole objective on its own.
                    if (_subObjectives[i].single)
                    {
                        completed = true;
                    }
                }
            }
            // Otherwise every sub-objective must be done; an empty list never counts as completed.
            if (numDone >= size && size > 0)
            {
                completed = true;
            }
            return completed;
        }
    }

    public void resetObjective()
    {
        foreach (SubObjective subObjective in _subObjectives)
        {
            subObjective.done = false;
            subObjective.donePercentage = 0;
        }
        _done = false;
    }

    /// <summary>
    /// If the list is null, a new empty list is returned, and anything added to it is not kept on
    /// the objective.
    /// </summary>
    public List<SubObjective> subobjectives
    {
        get
        {
            if (_subObjectives != null)
            {
                return _subObjectives;
            }

            return new List<SubObjective>();
        }
    }

    public RewardData rewardData
    {
        get
        {
            return _rewardData;
        }
    }

    /// <summary>
    /// Cubic ease-in/ease-out of the year offset over a 98-year span, floored to a multiple of
    /// 1000. Year 1919 gives t = 0 and 1000. Year 1944 gives t = 25/49 ≈ 0.51 and about 54124,
    /// stored as 54000. Year 1968 gives t = 1, so the second branch applies: t - 2 = -1 gives
    /// 400000 × 1 + 1000 = 401000. Year 2017 gives 801000.
    /// </summary>
    public int priceForThisObjective
    {
        get
        {
            float x = (float)(year - 1919);
            float yearRange = 98f;
            float maxCost = 800 * 1000;
            float minCost = 1000;

            int credits = 0;
            float t = x;

            t /= yearRange / 2.0f;
            if (t < 1.0f)
            {
                credits = (int)((maxCost / 2.0f) * t * t * t + minCost);
            }
            else
            {
                t = t - 2.0f;
                credits = (int)((maxCost / 2.0f) * (t * t * t + 2.0f) + minCost);
            }

            return (credits / 1000) * 1000;
        }
    }

    public int[] unlocksObjective
    {
        get { return _unlocksObjective; }
        set { _unlocksObjective = value; }
    }
}
