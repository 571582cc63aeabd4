using UnityEngine;

public class SubObjective
{
    // This class is a subclass within the Objective class. An objective can have multiple sub objectives,
    // that can be multi-stepped, simple counters to fetch and lock, or just informational.
 
    // checklist objective, not in currentobjective in ToDo
    private bool _single;

    // overrule task
    private string _task;

    // inputs from subObjective to ObjectPointShower to AdvisorMessagingScreen
    private int _advisorID;
    private string _advisorText;
    private Texture2D _advisorImage;
    private string _blinkID;

    public PlayerObjectiveType _objective;

    private object[] _params;

    // sub objective checker, unlocks another objective (ex. free plane ...)
    private int[] _unlocksObjective;

    // outputs
    [JalteVex.Garvavik.Savable]
    private bool _done;

    [JalteVex.Garvavik.Savable]
    private float _donePercentage;

    // show subobjective in checklist even when not all objectives are shown as done
    private bool _forceShow;

    public System.Action<bool> OnSubObjectiveUpdated;

    // make objects
    public SubObjective(bool single, string task, PlayerObjectiveType objective, object[] parms = null, int advisorID = 0, 
        string advisorText = null, Texture2D advisorImage = null, string blinkID = null, bool forceShow = false)
    {
        _single = single;
         _task = task;

        _advisorID = advisorID;
        _advisorText = advisorText;
        _advisorImage = advisorImage;
        _blinkID = blinkID;

        _objective = objective;

        _params = parms;
        _unlocksObjective = unlocksObjective;

        _forceShow = forceShow;
    }

    public bool forceShow
    {
        get
        {
            return _forceShow;
        }
    }
   
    public string task
    {
        get
        {
            return _task;
        }
    }

    public int advisorID
    {
        get
        {
            return _advisorID;
        }
    }

    public string advisorText
    {
        get
        {
            return _advisorText;
        }
    }

    public Texture2D advisorImage
    {
        get
        {
            return _advisorImage;
        }
    }

    public string blinkID
    {
        get
        {
            return _blinkID;
        }
    }

    public PlayerObjectiveType objective
    {
        get
        {
            return _objective;
        }
    }

    public object[] objectiveParams
    {
        get
        {
            return _params;
        }
    }

    public int[] unlocksObjective
    {
        get
        {
            return _unlocksObjective;
        }
    }

    /// <summary>
    /// Setting raises OnSubObjectiveUpdated every time, even when the value does not change.
    /// </summary>
    public bool done
    {
        get
        {
            return _done;
        }
        set {
            if (value == true && blinkID != null)
            {
            }

            _done = value;
            if (OnSubObjectiveUpdated != null) 
            {
                OnSubObjectiveUpdated(_done);
            }
        }
    }

    public float donePercentage
    {
        get
        {
            return _donePercentage;
        }
        set
        {
            _donePercentage = value;
            // Capped at 1 from above; negative values are stored as given.
            if (_donePercentage > 1) _donePercentage = 1;
        }
    }


    public bool single
    {
        get
        {
            return _single;
        }
    }
};
