using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Single-finger input on the globe, read from the primary pointer (the mouse, which Unity also
/// drives from the first touch). A press raises OnFingerDown; moving more than dragThreshold pixels
/// turns it into a drag (OnFingerDragStart at the press position, OnFingerDrag with position and
/// per-frame delta, OnFingerDragEnd on release); a release without a drag is a tap. Presses that
/// start on UI and any finger still down while a second finger touches or input is disabled (a
/// pinch) are dropped until released. WorldInputManager listens to the events.
/// </summary>
public class FingerInput : MonoBehaviour
{
    public event Action<Vector2> OnFingerDown;
    public event Action<Vector2> OnFingerTap;
    public event Action<Vector2> OnFingerDragStart;
    public event Action<Vector2, Vector2> OnFingerDrag;
    public event Action<Vector2> OnFingerDragEnd;

    [SerializeField]
    private float dragThreshold = 10f;

    private bool inputEnabled = true;
    private bool fingerDown;
    private bool dragging;
    private Vector2 downPosition;
    private Vector2 lastPosition;

    public void EnableInput()
    {
        inputEnabled = true;
    }

    /// <summary>
    /// A drag in progress is ended at once, and the finger that is down is forgotten, so lifting it
    /// later is not taken as a tap.
    /// </summary>
    public void DisableInput()
    {
        inputEnabled = false;
        CancelFinger();
    }

    void CancelFinger()
    {
        if (dragging && OnFingerDragEnd != null)
        {
            OnFingerDragEnd(lastPosition);
        }
        fingerDown = false;
        dragging = false;
    }

    void Update()
    {
        if (!inputEnabled)
        {
            return;
        }

        Vector2 position = Input.mousePosition;

        if (Input.GetMouseButtonDown(0) && Input.touchCount <= 1)
        {
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            fingerDown = true;
            dragging = false;
            downPosition = position;
            lastPosition = position;

            if (OnFingerDown != null)
            {
                OnFingerDown(position);
            }
        }

        if (!fingerDown)
        {
            return;
        }

        if (Input.touchCount > 1)
        {
            CancelFinger();
            return;
        }

        if (!dragging && (position - downPosition).magnitude > dragThreshold)
        {
            dragging = true;
            if (OnFingerDragStart != null)
            {
                OnFingerDragStart(downPosition);
            }
        }

        if (dragging && position != lastPosition)
        {
            Vector2 delta = position - lastPosition;
            lastPosition = position;
            if (OnFingerDrag != null)
            {
                OnFingerDrag(position, delta);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            fingerDown = false;
            if (dragging)
            {
                dragging = false;
                if (OnFingerDragEnd != null)
                {
                    OnFingerDragEnd(position);
                }
            }
            else if (OnFingerTap != null)
            {
                OnFingerTap(position);
            }
        }
    }
}
