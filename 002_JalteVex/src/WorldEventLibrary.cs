/*
 * Inspector-assigned materials and GameObjects for world events, weather report tiles, zone
 * markers and labels, with no logic.
 */
using UnityEngine;

public class WorldEventLibrary : MonoBehaviour
{
    public Material guiGrayscaleMaterial;
    public GameObject AirportLock;
    public GameObject EventZoneMarker;
    public GameObject Hurricane;
    public GameObject WeatherReportDirectionalTile;
    public GameObject WeatherReportSpotTile;
    public GameObject DiversionZoneMarker;

    public Material AirportLabelMaterial;
    public Material AirplaneLabelMaterial;
 }
