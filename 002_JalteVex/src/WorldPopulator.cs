/*
 * Attaches airplane and airport components to every world object in batches spread across frames,
 * exposing progress, a status text and a completion flag for a loading display. PopulateWorld
 * either runs the coroutine or steps its enumerator to the end in one call. When the last batch is
 * done, it sets IsComplete and raises the instance event and then the static one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldPopulator : MonoBehaviour
{
    /// <summary>
    /// Sets how many objects are handled per frame and must be at least 1, or the batch loops never
    /// advance i and yield forever.
    /// </summary>
    [SerializeField] private int PupulationSpeed = 25;
    
    float progress;
    string description;
    bool isComplete = false;

    public static AMEvent OnWorldPopulatedBubble;
    [HideInInspector]
    public AMEvent OnWorldPopulated;

    [SerializeField]
    private string PopulateAirplanesText = "Busy launching all your Airplanes...";
    [SerializeField]
    private string PopulateAirportsText = "Busy building all your Airports...";


	public static bool checkWorldPopulated {
		get {
			return AMCore.Instance.worldPopulator != null && AMCore.Instance.worldPopulator.IsComplete;
		}
	}

	[ContextMenu("PopulateWorld")]
    public void PopulateWorld(bool instant = false,bool doCombine = true)
    {
        if (instant)
        {
            // Stepping the enumerator by hand runs every batch in this call, because the yielded
            // WaitForEndOfFrame objects are just returned values here and cause no waiting.
            IEnumerator populateEnumerator = PolulateWorldOverTime(doCombine);
            while(populateEnumerator.MoveNext())
            {

            }
        }
        else
        {
            progress = 0f;
            isComplete = false;

            StartCoroutine(PolulateWorldOverTime(doCombine));
        }


    }

    IEnumerator PolulateWorldOverTime(bool doCombine)
    {
        List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;
        List<AirportWO> airports = AMCore.Instance.worldData.airports;

        AirplanesController airplaneC = AMCore.Instance.controllers.airplanes;
        AirportsController airportC = AMCore.Instance.controllers.airports;

        AMCore.Instance.worldData.InitAllWorldObjects();

        // Each attached object adds this share, so progress climbs to about 1 over both lists, and
        // 75 airplanes plus 25 airports give 0.01 per object. With both lists empty the float
        // division gives infinity, but no loop runs.
        float pInc = 1f / ((float)airplanes.Count + (float)airports.Count);

        description = PopulateAirplanesText;

        // i advances inside the batch loop, so with a speed of 25 and 60 airplanes the batches are
        // 25, 25 and 10, one frame each.
        for (int i = 0; i < airplanes.Count; )
        {
            for (int p = 0; p < PupulationSpeed; p++)
            {
                airplaneC.AttachAirplaneComponent(airplanes[i]);

                progress += pInc;

                i++;
                if (i >= airplanes.Count)
                    break;                
            }

            yield return new WaitForEndOfFrame();
        }

        description = PopulateAirportsText;

        for (int i = 0; i < airports.Count; )
        {

            for (int p = 0; p < PupulationSpeed; p++)
            {

                airportC.AttachAirportComponent(airports[i]);

                progress += pInc;

                i++;
                if (i >= airports.Count)
                    break;                
            }

			yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        isComplete = true;

        if (OnWorldPopulated != null)
            OnWorldPopulated(this);

        if (OnWorldPopulatedBubble != null)
            OnWorldPopulatedBubble(this);

        
    }

    public void ApplyCombineChildrenScript(Transform parent, bool deleteCombinedGameObjects, GameLayerType belongingGameLayer)
    {
        if (parent == null)
            return;

        SetStaticRecursive(parent, true);

        StaticBatchingUtility.Combine(parent.gameObject);
    }

    /// <summary>
    /// Recurses through the whole hierarchy below parent, one call per Transform.
    /// </summary>
    private void SetStaticRecursive(Transform parent, bool isStatic){
        parent.gameObject.isStatic = isStatic;

        foreach(Transform child in parent) {
            SetStaticRecursive(child, isStatic);
        }
    }

    public float Progress
    {
        get
        {
            return progress;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public bool IsComplete
    {
        get
        {
            return isComplete;
        }
    }
}
