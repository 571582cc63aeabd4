/*
 * Unity component that repeats its frame, focus and pause callbacks as plain events. GameTime
 * subscribes to these events in Awake and unsubscribes in OnDestroy, so game time advances only
 * while a GameTimer exists in a scene.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    #region events
    public GameTimerEvent onUpdate;
    public GameTimerEvent onLateUpdate;
    public GameTimerEvent onFixedUpdate;
    public GameTimerEvent onRenderObject;
    public GameTimerEvent onApplicationPaused;
    public GameTimerEvent onApplicationUnpaused;
    public GameTimerEvent onApplicationFocused;
    public GameTimerEvent onApplicationUnfocused;
    #endregion

    void Awake()
    {
        GameTime.SetGameTimer(this);
    }

    void OnDestroy()
    {
        GameTime.RemoveGameTimer(this);
    }

    void Update()
    {
        if (onUpdate != null)
            onUpdate();
    }

    void LateUpdate()
    {
        if (onLateUpdate != null)
            onLateUpdate();
    }

    void FixedUpdate()
    {
        if (onFixedUpdate != null)
            onFixedUpdate();
    }

    void RenderObject()
    {
        if (onRenderObject != null)
            onRenderObject();
    }

    /// <summary>
    /// A true argument raises onApplicationFocused and a false one raises onApplicationUnfocused;
    /// GameTime stops advancing while unfocused.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (onApplicationFocused != null)
                onApplicationFocused();
        }
        else {
            if (onApplicationUnfocused != null)
                onApplicationUnfocused();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (onApplicationPaused != null)
                onApplicationPaused();
        }
        else{
            if (onApplicationUnpaused != null)
                onApplicationUnpaused();
        }
    }
}
