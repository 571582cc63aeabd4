/*
 * Drives one on-screen airport marker. It shows either the airport key or the localized full name,
 * depending on camera zoom, and tints itself by ownership, warnings and route-wizard selection.
 * The marker has no per-frame logic of its own: AirportIconsView sets Airport once and then calls
 * Show/Hide, UpdateLabel, UpdateIconState and Update3DPinState each frame. The Airport setter and
 * Update3DPinState keep the airport's 3D pin component matched to ownership. Clicking the marker
 * replays a world tap at the airport's screen position, and selecting the same airport plays a
 * punch-scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AirportIcon : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Color warning;

    [SerializeField]
    private Color routeWizardSelected;

    [SerializeField]
    private Text airportText;

    [SerializeField]
    private Text fullAirportText;

    [SerializeField]
    private GameObject container;

    [SerializeField]
    private Image background;

    [SerializeField]
    private GameObject happinessIcon;

    [SerializeField]
    private GameObject airqueueIcon;

    [SerializeField]
    private GameObject maintenanceIcon;

    [SerializeField]
    private GameObject deicingIcon;

    [SerializeField]
    private GameObject tapArea;

    [SerializeField]
    public CanvasGroup OwnCanvasGroup;

    private WorldCameraController cameraController;

    // animation control
    private bool showing;
    /// <summary>
    /// Together with showing, this is true only while the matching scale tween runs. Show and Hide
    /// return early on these flags, so per-frame calls do not restart the tween.
    /// </summary>
    private bool hiding;
    /// <summary>
    /// Records the last pin state applied by Update3DPinState; true means the pin was set unowned.
    /// It starts false, so an unowned airport's pin is hidden on the first call.
    /// </summary>
    private bool isLocked;

    private AirportWO airport;

    /// <summary>
    /// Read from the background in Start, before any fade, so that Show can fade back to the
    /// original alpha.
    /// </summary>
    private float defaultLabelAlpha;
    private bool isZoomedIn;
    private Color defaultBackgroundColor;
    private int defaultTextSize;

    /// <summary>
    /// Set to true only when a Hide tween completes, and to false as soon as Show starts. Its
    /// default is false, so Show does nothing until a first Hide has finished.
    /// </summary>
    public bool IsHidden { get; private set; }

    public AirportWO Airport
    {
        get
        {
            return airport;
        }
        set
        {
            airport = value;
            // The setter reads the value at once, so it must be given a non-null airport.
            airportText.text = Airport.Key;

            // The full name is looked up under the airport key prefixed with AirportFullName_.
            fullAirportText.text = DictionaryDeserializer.GetText("AirportFullName_" + airport.Key, true);

            if (airport.Owned)
            {
                airport.myComponent.SetOwned();
            }
            else
            {
                airport.myComponent.SetUnOwned();
            }
        }
    }

    private bool IsShowingWarning
    {
        get
        {
            // Reads the active flags of the warning icon objects, so it reflects the last
            // UpdateIconState or HideAllIcons call.
            return happinessIcon.activeSelf || deicingIcon.activeSelf || airqueueIcon.activeSelf || maintenanceIcon.activeSelf;
        }
    }

    private void Start()
    {
        defaultLabelAlpha = background.color.a;
        defaultBackgroundColor = background.color;
        defaultTextSize = fullAirportText.fontSize;

        cameraController = AMCore.Instance.controllers.worldCamera;

        button.onClick.AddListener(OnButtonClicked);

        HideAllIcons();
        AMCore.Instance.worldInputManager.OnAirportSelect += OnAirportSelected;
    }

    private void OnDestroy()
    {
        AMCore.Instance.worldInputManager.OnAirportSelect -= OnAirportSelected;
    }

    private void OnAirportSelected(WorldObject sender)
    {
        AirportWO newAirport = (AirportWO)sender;

        // Every icon receives the select event; comparing keys limits the punch to the selected
        // airport's icon.
        if (newAirport.Key == airport.Key)
        {
            DoPunchAnimation();
        }
    }

    public void Show()
    {
        if (!IsHidden || showing)
        {
            return;
        }
        IsHidden = false;
        showing = true;
        hiding = false;

        container.gameObject.SetActive(true);
        // Scale is reset to zero before the 0.12 s tween, so the marker grows in from nothing.
        container.transform.localScale = Vector3.zero;
        container.transform.DOKill();
        container.transform.DOScale(1.0f, 0.12f).OnComplete(() =>
        {
            showing = false;
        });

        background.DOKill();
        background.DOFade(defaultLabelAlpha, 0.12f);
    }

    public void Hide()
    {
        if (IsHidden || hiding)
        {
            return;
        }

        hiding = true;
        showing = false;

        container.transform.DOKill();
        background.DOKill();

        background.DOFade(0.0f, 0.1f);

        container.transform.DOScale(0.0f, 0.1f)
                .SetEase(Ease.InExpo)
                .OnComplete(() =>
                {
                    hiding = false;
                    // IsHidden stays false until this callback runs, so a Show call during the 0.1
                    // s shrink returns early and the marker finishes hiding.
                    IsHidden = true;
                    container.gameObject.SetActive(false);
                });
    }

    public void Update3DPinState()
    {
        // Runs only when the stored state disagrees with ownership: isLocked is false with an
        // unowned airport, or true with an owned one. For example, buying an airport flips Owned
        // to true while isLocked is still true, so the pin animates in and is set owned.
        if (isLocked == airport.Owned)
        {
            isLocked = !airport.Owned;
            if (isLocked)
            {

                Airport.myComponent.Hide();
                Airport.myComponent.SetUnOwned();
            }
            else
            {
                Airport.myComponent.AnimateIn();
                Airport.myComponent.SetOwned();
            }

            // The gold or normal color is applied again only on these transitions, not every
            // frame.
            if (Airport.UnlockedByCheckin)
            {
                Airport.myComponent.SetColorGold();
            }
            else
            {
                Airport.myComponent.SetColorNormal();
            }
        }

    }

    public void UpdateLabel()
    {
        // Two checks and a flag give one switch per crossing of zoom distance 140. Below 140 the
        // full name shows, and at 140 or more the short key shows; the labels are toggled only
        // when the side changes.
        if (!isZoomedIn && cameraController.zoomDistance < 140)
        {
            isZoomedIn = true;
            fullAirportText.gameObject.SetActive(true);
            airportText.gameObject.SetActive(false);
        }
        else if (isZoomedIn && cameraController.zoomDistance >= 140)
        {
            isZoomedIn = false;
            fullAirportText.gameObject.SetActive(false);
            airportText.gameObject.SetActive(true);
        }

        if (airport.Owned)
        {
            fullAirportText.color = Color.white;
            airportText.color = Color.white;
            fullAirportText.fontSize = defaultTextSize;
            airportText.fontSize = defaultTextSize;

            // The warning tint is set first, then the route-wizard color overrides it for airports
            // already in the route being built.
            if (IsShowingWarning)
            {
                background.color = warning;
            }
            else
            {
                background.color = defaultBackgroundColor;
            }

            if (AMCore.Instance.UI.RouteWizardView.IsShowing)
            {
                if (AMCore.Instance.routeWizard.routeAirports.Contains(airport))
                {
                    background.color = routeWizardSelected;
                }
            }

            // The tap area's state is checked before setting, so SetActive is called only when the
            // state changes.
            if (!tapArea.activeSelf)
            {
                tapArea.SetActive(true);
            }
        }
        else
        {
            // Unowned markers get text at 90% alpha and 90% size, truncated, so a default size of
            // 20 becomes 18. The background goes fully transparent and the tap area is turned off.
            fullAirportText.color = new Color(1f, 1f, 1f, 0.9f);

            fullAirportText.fontSize = (int)(defaultTextSize * 0.9f);
            airportText.fontSize = (int)(defaultTextSize * 0.9f);

            airportText.color = new Color(1f, 1f, 1f, 0.9f);
            background.color = new Color(defaultBackgroundColor.r, defaultBackgroundColor.g, defaultBackgroundColor.b, 0f);

            if (tapArea.activeSelf)
            {
                tapArea.SetActive(false);
            }
        }
    }

    public void UpdateIconState()
    {
        happinessIcon.gameObject.SetActive(IsAirportUnhappy());
        airqueueIcon.gameObject.SetActive(GameStatsHelper.DoesAirportHasAirqueues(airport));
        maintenanceIcon.gameObject.SetActive(GameStatsHelper.DoesAirportRequireMaintenanceBuilding(airport));
        deicingIcon.gameObject.SetActive(GameStatsHelper.DoesAirportRequireDeicingBuilding(airport));
    }

    public void HideAllIcons()
    {
        happinessIcon.gameObject.SetActive(false);
        airqueueIcon.gameObject.SetActive(false);
        maintenanceIcon.gameObject.SetActive(false);
        deicingIcon.gameObject.SetActive(false);
    }

    private bool IsAirportUnhappy()
    {
        foreach (ConnectionData cd in airport.Connections)
        {
            // One angry gate among the airport's connections is enough to flag the whole airport.
            if (GameStatsHelper.GetCurrent_GateHappiness(cd.Gate) == GateHappinessClassification.angry)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsAirqueueOnAirport()
    {
        return false;
    }

    public void EnableHighlight()
    {
        background.material = AMCore.Instance.UI.ButtonHighlightMaterial;
        // Adds a ShaderCustomTime component next to the highlight material; DisableHightlight
        // removes both.
        background.gameObject.AddComponent<ShaderCustomTime>();
    }

    public void DisableHightlight()
    {
        background.material = null;
        Destroy(background.gameObject.GetComponent<ShaderCustomTime>());
    }

    private void OnButtonClicked()
    {
        if (AMCore.Instance.worldInputManager.SelectAirportAllowed)
        {
            // Forwards the click as a tap at the airport's screen position, so icon clicks go
            // through the same selection path as taps on the world. This happens only while
            // airport selection is allowed.
            Vector2 pos = Camera.main.WorldToScreenPoint(airport.WorldPosition);
            AMCore.Instance.worldInputManager.FingerGestures_OnTap(pos);
        }
    }

    private void DoPunchAnimation()
    {
        transform.DOKill();
        // A negative punch shrinks the marker by up to 18% and springs back over 0.2 s. Killing
        // earlier transform tweens first keeps repeated punches from stacking.
        transform.DOPunchScale(-Vector3.one * 0.18f, 0.2f, 10, 1.0f);
    }
}
