/*
 * Creates one AirportIcon per airport once the world has been populated. Each LateUpdate then
 * places the icons over their airports in screen space and decides which ones are shown. An icon
 * shows only when the view is enabled, the airport faces the camera and the camera is zoomed
 * closer than 180. Warning icons for owned airports are refreshed in a five-way round robin, and
 * the icons are re-ordered by camera distance every frame. The template is destroyed after
 * spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AirportIconsView : MonoBehaviour
{
    [SerializeField]
    private AirportIcon airportIconTemplate;

    private List<AirportIcon> icons;

    /// <summary>
    /// Threshold on the facing dot product computed in LateUpdate.
    /// </summary>
    private const float ICON_SHOWN_THRESHOLD = -0.75f;

    private WorldCameraController worldCameraController;

    /// <summary>
    /// Selects which of the MAX_ICON_GROUPS groups refreshes its warning icons this frame; it
    /// cycles from 0 to 4.
    /// </summary>
    private int currentIconGroup;
    private const int MAX_ICON_GROUPS = 5;

    private bool showAirportIcons = true;

    private void Start()
    {
        // The handler removes itself when it runs, so icons are spawned only once.
        WorldPopulator.OnWorldPopulatedBubble += OnWordDataLoaded;
        icons = new List<AirportIcon>();
    }

    public void Show()
    {
        showAirportIcons = true;
    }

    public void Hide()
    {
        showAirportIcons = false;
    }

    private void OnWordDataLoaded(object sender)
    {
        WorldPopulator.OnWorldPopulatedBubble -= OnWordDataLoaded;
        foreach (var airport in AMCore.Instance.worldData.airports)
        {
            SpawnAirportIcon(airport);

            if (airport.Owned)
            {
                // Pins of owned airports are snapped into place straight away instead of animating
                // in.
                airport.myComponent.SnapIn();
            }
        }

        worldCameraController = FindObjectOfType<WorldCameraController>();
        // The template only serves as the source for clones; destroying it keeps it from showing
        // as an extra icon.
        Destroy(airportIconTemplate.gameObject);
    }

    private void SpawnAirportIcon(AirportWO airport)
    {
        AirportIcon newIcon = GameObject.Instantiate(airportIconTemplate) as AirportIcon;
        newIcon.transform.SetParent(transform, false);
        newIcon.Airport = airport;
        newIcon.gameObject.SetActive(true);
        icons.Add(newIcon);
    }

    private void LateUpdate()
    {
        for (var i = 0; i < icons.Count; i++)
        {
            AirportIcon icon = icons[i];

            var worldPosition = icon.Airport.WorldPosition;
            // With both positions normalized, this is the cosine between the airport's direction
            // and the negated camera direction, both measured from the world origin. A value below
            // -0.75 means the airport and camera directions are within about 41 degrees of each
            // other, so the airport is on the side facing the camera.
            var isInCameraSight = Vector3.Dot(worldPosition.normalized, -Camera.main.transform.position.normalized);

            if (showAirportIcons && isInCameraSight < ICON_SHOWN_THRESHOLD && worldCameraController.zoomDistance < 180f)
            {
                icon.Show();
            }
            else
            {
                icon.Hide();
            }

            if (!icon.IsHidden)
            {
                icon.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
                icon.UpdateLabel();

                // Dims the icon to 35% while an airport or connection inspector is open for
                // something else.
                icon.OwnCanvasGroup.alpha = IsAirportLabelNeeded(icon.Airport) ? 1f : 0.35f;

                if (icon.Airport.Owned)
                {
                    // Round robin: the icon at index 7 refreshes when currentIconGroup is 2, so
                    // each owned icon updates every fifth frame.
                    if (i % MAX_ICON_GROUPS == currentIconGroup)
                    {
                        icon.UpdateIconState();
                    }
                }
                else
                {
                    icon.HideAllIcons();
                }
            }

            // Pin state is updated even for hidden icons, so the 3D pin follows ownership while
            // off screen too.
            icon.Update3DPinState();
        }

        SortIconsByDistanceToCamera();

        currentIconGroup++;
        if (currentIconGroup >= MAX_ICON_GROUPS)
            currentIconGroup = 0;
    }

    private bool IsAirportLabelNeeded(AirportWO airport)
    {
        if (AMCore.Instance.UI.AirportInspectorView.IsShowing && AMCore.Instance.UI.AirportInspectorView.AirportWO != airport)
            return false;

        if (AMCore.Instance.UI.ConnectionInspectorView.IsShowing && AMCore.Instance.UI.ConnectionInspectorView.Bridge.airportKeyA != airport.Key && AMCore.Instance.UI.ConnectionInspectorView.Bridge.airportKeyB != airport.Key)
            return false;

        return true;
    }

    private void SortIconsByDistanceToCamera()
    {
        icons.Sort((AirportIcon a, AirportIcon b) =>
            {
                // The cast applies to sqrMagnitude before the multiply. Unowned airports count as
                // ten times further away, so owned ones sort ahead at equal distance. Icons sorted
                // nearest-first get rising sibling indices, and UI draws later siblings on top.
                int aDist = (int)(a.Airport.WorldPosition - Camera.main.transform.position).sqrMagnitude * (a.Airport.Owned ? 1 : 10);
                int bDist = (int)(b.Airport.WorldPosition - Camera.main.transform.position).sqrMagnitude * (b.Airport.Owned ? 1 : 10);

                return aDist - bDist;
            });


        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].transform.SetSiblingIndex(i);
        }
    }

    public void EnableHightlight(string airportKey)
    {
        var airport = icons.Find(i => i.Airport.Key == airportKey);

        if (airport != null)
        {
            airport.EnableHighlight();
        }
    }

    /// <summary>
    /// Disables the highlight for whatever key it is given; if no icon matches, it does nothing.
    /// </summary>
    public void DisableLondonHightlight(string airportKey)
    {
        AirportIcon airport = icons.Find(i => i.Airport.Key == airportKey);

        if (airport != null)
        {
            airport.DisableHightlight();
        }
    }
}
