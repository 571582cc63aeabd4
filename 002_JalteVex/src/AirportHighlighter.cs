/*
 * Keeps one highlight beam per airport key and drives each beam's colour, scale and visibility.
 * Awake fills the cache with every AirportFXBeam already in the scene, keyed by object name, and
 * GetAirportBeam adds new beams on demand from world airport data. The highlight methods turn keys
 * into beams, then set target scale and colour and enable them. Stopping fades a beam to a
 * transparent dark grey, and beams created here are disabled once their lerp ends on that colour.
 * Leaving the world game layer disables every cached beam at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirportHighlighter : MonoBehaviour {

    private Transform myTransform;

    // Temp/Debug settings
    public Color defaultColor = Color.white;
    public float defaultScale = 1f;
    public bool doDebug = true;

    private Dictionary<string, AirportFXBeam> airportBeams = new Dictionary<string, AirportFXBeam>();

    void Awake () {
        myTransform = transform;

        InitBeams();

        // Subscribed here and removed in OnDestroy, which also detaches the lerp-complete handler
        // from each cached beam.
        AMCore.Instance.gameLayerManager.OnChangeLayerStart += OnGameLayerChanged;
    }

    void OnDestroy() {
        if (AMCore.Instance.gameLayerManager != null) {
            AMCore.Instance.gameLayerManager.OnChangeLayerStart -= OnGameLayerChanged;
        }

        if (airportBeams != null) {
            foreach (KeyValuePair<string, AirportFXBeam> kvp in airportBeams) {
                if (kvp.Value != null) {
                    kvp.Value.OnLerpComplete -= OnFxBeamLerpComplete;
                }
            }
        }

    }

    void InitBeams() {
        airportBeams.Clear();
        AirportFXBeam[] foundBeams = FindObjectsOfType(typeof(AirportFXBeam)) as AirportFXBeam[];
        for (int i = 0; i < foundBeams.Length; i++) {
            // Object names become the cache keys, so they must match airport keys and be unique;
            // Dictionary.Add throws on a repeated name. Beams found here are not subscribed to
            // OnLerpComplete.
            airportBeams.Add(foundBeams[i].gameObject.name, foundBeams[i]);
        }
    }

    public AirportFXBeam GetAirportBeam(string airportKey) {
        // A lookup enables a cached beam as a side effect, so StopHighlight on a disabled beam
        // turns it back on before fading it; an uncached key whose airport exists gets a new beam
        // even when only stopping.
        AirportFXBeam beam = !airportBeams.ContainsKey(airportKey) ? null : airportBeams[airportKey];
        // Create beam if cached one does not exist
        if (beam == null) {
            // Get airport world data
            AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);
            if (airport == null) {
                return null;
            }

            beam = AirportFXBeam.FromObject(myTransform);
            beam.name = airportKey;
            // Raised 0.1 units along the outward normal so the beam sits just above the surface,
            // with its up axis along that normal.
            beam.transform.position = airport.WorldPosition + airport.WorldPosition.normalized * 0.1f;
            beam.transform.up = airport.WorldPosition.normalized;
            beam.OnLerpComplete += OnFxBeamLerpComplete;

            airportBeams.Add(airportKey, beam);
        }
        else {
            beam.Enable();
        }

        return beam;
    }

    void OnFxBeamLerpComplete(object sender, System.EventArgs e) {
        // If cached beam lerps to transparent, disable it
        if (sender is AirportFXBeam) {
            AirportFXBeam beam = (AirportFXBeam)sender;
            // Compared with the exact colour the Stop methods target; the literals must change
            // together or faded beams stay enabled.
            if (beam.CurrentColor == new Color(0.1f, 0.1f, 0.1f, 0f)) {
                beam.Disable();
            }
        }
    }

    public void OnGameLayerChanged(GameLayerType layerType) {
        // Disable is immediate, with no fade, for every cached beam.
        if (layerType != GameLayerType.world) {
            foreach (KeyValuePair<string, AirportFXBeam> kvp in airportBeams) {
                // Disable cached beam
                kvp.Value.Disable();
            }
        }
    }

    public void StopAllHighlights() {
        foreach (KeyValuePair<string, AirportFXBeam> kvp in airportBeams) {
            // Lerp to transparent
            kvp.Value.SetTargetColor(new Color(0.1f, 0.1f, 0.1f, 0f));
        }
    }

    public void StopHighlight(string airportKey) {
        AirportFXBeam beam = GetAirportBeam(airportKey);
        // If cached beam exists, lerp to transparent
        if (beam != null) {
            beam.SetTargetColor(new Color(0.1f, 0.1f, 0.1f, 0f));
        }
    }

    public void HighlightAirport(AirportWO airport, Color color) {
        HighlightAirports(new AirportWO[] { airport }, new Color[] { color });
    }

    public void HighlightAirport(string airportKey, Color color) {
        HighlightAirports(new string[] { airportKey }, new Color[] { color });
    }


    public void HighlightAirports(IEnumerable<AirportWO> airports, Color color, float scale = 1f) {
        // ApplyAirportHighlights reads defaultColor and defaultScale when no colour array is
        // given, so they are set for this one call and restored afterwards.
        defaultColor = color;
        defaultScale = scale;
        HighlightAirports(airports, null);
        defaultColor = Color.white;
        defaultScale = 1;
    }

    public void HighlightAirports(IEnumerable<AirportWO> airports, Color[] colors = null) {
        List<AirportFXBeam> beams = new List<AirportFXBeam>();
        // Unknown keys add a null entry instead of being dropped, which keeps each beam at the
        // same index as its colour.
        foreach (AirportWO airport in airports) {
            beams.Add(GetAirportBeam(airport.Key)); // Get cached or new airport beam
        }

        ApplyAirportHighlights(beams, colors);
    }

    public void HighlightAirports(IEnumerable<string> airportsKeys, Color[] colors = null) {
        List<AirportFXBeam> beams = new List<AirportFXBeam>();
        foreach (string airportKey in airportsKeys) {
            beams.Add(GetAirportBeam(airportKey)); // Get cached or new airport beam
        }

        ApplyAirportHighlights(beams, colors);
    }

    void ApplyAirportHighlights(List<AirportFXBeam> beams, Color[] colors) {
        // Apply colors/scales
        for (int i = 0; i < beams.Count; i++) {
            // Example: keys A, X (unknown) and C with colours red and green give A red, skip X,
            // and give C the default colour because index 2 is past the two-entry array.
            Color color = (colors == null || i >= colors.Length) ? defaultColor : colors[i];

            // A null beam from an unknown airport key is skipped.
            AirportFXBeam beam = beams[i];
            if (beam == null) {
                continue;
            }
            // Scale always comes from defaultScale, which the single-colour overload sets for its
            // own call.
            beam.SetTargetScale(defaultScale);
            beam.SetTargetColor(color);
            beam.Enable();
        }
    }





    // Debug Keys //
    public void LateUpdate() {
        if (doDebug) {
            if (Input.GetKeyUp("v")) {
                StopAllHighlights();
            }
            else if (Input.GetKeyUp("b")) {
                // Debug keys change defaultColor and leave it set, so later highlight calls
                // without colours use it too.
                defaultColor = Color.white;
                HighlightAirports(AMCore.Instance.worldData.airports);
            }
            else if (Input.GetKeyUp("n")) {
                defaultColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                HighlightAirports(AMCore.Instance.worldData.airports);
            }
            else if (Input.GetKeyUp("m")) {
                List<AirportWO> airports = AMCore.Instance.worldData.airports;
                AirportWO selfAirport = airports.Find(item => item.myComponent.isSelected);
                if (selfAirport != null) {
                    List<AirportWO> shortHauls = new List<AirportWO>();
                    List<AirportWO> mediumHauls = new List<AirportWO>();
                    List<AirportWO> longHauls = new List<AirportWO>();
                    foreach (AirportWO airport in airports) {
                        if (airport == selfAirport) {
                            continue;
                        }

                        // Any class other than these three is left out.
                        DistanceClassification distanceClass = GlobeHelper.CalcDistanceClassification(airport, selfAirport);
                        switch (distanceClass) {
                            case DistanceClassification.shortHaul:
                                shortHauls.Add(airport);
                                break;
                            case DistanceClassification.mediumHaul:
                                mediumHauls.Add(airport);
                                break;
                            case DistanceClassification.longHaul:
                                longHauls.Add(airport);
                                break;
                        }
                    }

                    // Groups are coloured in turn by swapping defaultColor; the selected airport
                    // is painted white last.
                    defaultColor = Color.green;
                    HighlightAirports(shortHauls);
                    defaultColor = Color.cyan;
                    HighlightAirports(mediumHauls);
                    defaultColor = Color.blue;
                    HighlightAirports(longHauls);
                    HighlightAirport(selfAirport, Color.white);
                }
            }
        }
    }

}
