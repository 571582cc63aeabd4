/*
 * Renders one row of the statistics list as a horizontal run of field widgets, one widget per
 * value. Each Create*Item method takes the column definitions for its tab from StatsContent and
 * packs the row's values into an object array in column order. It then hands the array to
 * CreateLabels, which reuses widgets already made and clones the hidden template for any extra
 * columns. Rows are reused for new data, so the select button's listeners are cleared before a new
 * callback is attached. Cull, Uncull and CreateLabels share isCulled and usedFieldCount, so only
 * fields in use are toggled and each toggle happens once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class StatisticsListItem : MonoBehaviour
{
    [SerializeField]
    private StatisticsListField fieldTemplate;

    [SerializeField]
    private Button selectButton;

    /// <summary>
    /// Every field widget created for this row so far; only the first usedFieldCount hold current
    /// values, and the rest are culled spares kept for reuse.
    /// </summary>
    private List<StatisticsListField> fields = new List<StatisticsListField>();
    /// <summary>
    /// Column definitions for the current row type, read by the same index as the value array in
    /// CreateLabels for field type, width and alignment, so the value array may not be longer than
    /// this list.
    /// </summary>
    private List<StatsData> fieldData;
    /// <summary>
    /// Cull and Uncull return early when this already matches, so repeated calls each frame do no
    /// work.
    /// </summary>
    private bool isCulled = false;
    private int usedFieldCount = 0;

    [SerializeField]
    public Color positiveMoneyBackground = Color.green;

    [SerializeField]
    public Color negativeMoneyBackground = Color.red;

    void Awake()
    {
        // The template only serves as the source for Instantiate; each clone is activated on its
        // own in CreateLabels, so the template itself stays hidden.
        fieldTemplate.gameObject.SetActive(false);
    }

    public void CheckIfCullingNeeded()
    {
        // The visible band is a world-space y strictly between -600 and 1200; a row exactly at
        // 1200 or -600 is culled.
        if (transform.position.y < 1200 && transform.position.y > -600)
            Uncull();
        else
            Cull();
    }

    public void Cull()
    {
        if (isCulled)
            return;

        isCulled = true;

        // Spares past usedFieldCount were already culled when the row shrank, so only fields in
        // use need culling here.
        for (int i = 0; i < usedFieldCount; i++)
            fields[i].Cull();
    }

    public void Uncull()
    {
        if (!isCulled)
            return;

        isCulled = false;

        for (int i = 0; i < usedFieldCount; i++)
            fields[i].Uncull();
    }

    public void CreateAirportItem(StatsAirportData airportData, Action<StatsAirportData> OnSelectAirport = null)
    {
        fieldData = StatsContent.GetStatsDataByStatsTab(StatsTab.airport);
		// The first column is the localized full name looked up under "AirportFullName_" plus the
		// key, followed by the key in parentheses.
		string condicateDesc = string.Format("{0} ({1})", DictionaryDeserializer.GetText("AirportFullName_" + airportData.key, true), airportData.key);
        // The order here decides which column definition each value gets, since CreateLabels pairs
        // newFields[i] with fieldData[i]; capacity, popularity and luxury are cast to int before
        // being passed on.
        object[] newFields = {condicateDesc, (int)airportData.landingCapacity, (int)airportData.popularity, (int)airportData.luxury, airportData.delayCost, airportData.compensationCost };
        
        CreateLabels(newFields);
       
        selectButton.onClick.RemoveAllListeners();
        
        // The button is hidden without a callback and shown again when a callback is given, so a
        // pooled row can switch between both.
        if (OnSelectAirport == null)
            selectButton.gameObject.SetActive(false);
        else
        {
            selectButton.gameObject.SetActive(true);
            selectButton.onClick.AddListener(() =>
        {
                OnSelectAirport(airportData);
                });
        }
    }

    public void CreateRouteItem(StatsRouteData routeData, bool enableZoomButton, Action<StatsRouteData> OnSelectRoute = null)
    {
        fieldData = StatsContent.GetStatsDataByStatsTab(StatsTab.route);
        var title = StatsHelper.CreateRouteString( new List<string> { routeData.startAirport, routeData.endAirport });
        // Occupancy is turned into a string with a percent sign appended, so that one column
        // receives text rather than a number.
        object[] newFields = { title,
            routeData.numberOfPlanes, 
            routeData.occupancy + "%", 
            routeData.income,
            routeData.fuelCost, 
            routeData.repairsCost,
            routeData.delaysCost,
            routeData.compensationCost,
            routeData.profit };

        CreateLabels(newFields);

        selectButton.onClick.RemoveAllListeners();
        
        if (OnSelectRoute == null)
            selectButton.gameObject.SetActive(false);
        else
        {
            selectButton.gameObject.SetActive(true);
            selectButton.onClick.AddListener(() =>
            {
                OnSelectRoute(routeData);
            });

            // With a callback the button stays visible but can be greyed out; the list view passes
            // true only when the world layer is current.
            selectButton.interactable = enableZoomButton;
        }
    }

    public void CreateAirplaneItem(StatsAirplanesData airplaneData, bool enableZoomButton, Action<StatsAirplanesData> OnSelectAirplane = null)
    {
        fieldData = StatsContent.GetStatsDataByStatsTab(StatsTab.fleet);
        // The route text is built from the plane's route list rather than from a start and end
        // airport pair.
        var route = StatsHelper.CreateRouteString(airplaneData.route);
        object[] newFields = { airplaneData.planeName, route, airplaneData.occupancy + "%", airplaneData.income,
            airplaneData.fuelCost, airplaneData.repairsCost, airplaneData.delaysCost, airplaneData.profit };

        CreateLabels(newFields);

        selectButton.onClick.RemoveAllListeners();

        if (OnSelectAirplane == null)
            selectButton.gameObject.SetActive(false);
        else
        {
            selectButton.gameObject.SetActive(true);
            selectButton.onClick.AddListener(() =>
            {
                OnSelectAirplane(airplaneData);
            });

            selectButton.interactable = enableZoomButton;
        }
    }

    void CreateLabels(object[] newFields)
    {
        for (int i = 0; i < newFields.Length; i++)
        {
            // A reused widget at or beyond the previous usedFieldCount was culled when the row
            // last shrank, so it is unculled here, unless the whole row is culled, in which case
            // it stays culled along with the rest.
            if (i < fields.Count)
            {
                if (i >= usedFieldCount && !isCulled)
                    fields[i].Uncull();
                fields[i].Set(newFields[i], fieldData[i].fieldType);
            }
            else
            {
                // No spare exists for this column, so the template is cloned; width and text
                // alignment come from the column definition and are set only here, so a reused
                // widget keeps the layout it was created with.
                StatisticsListField newField = Instantiate(fieldTemplate) as StatisticsListField;
                newField.transform.SetParent(transform, false);
                newField.GetComponent<LayoutElement>().preferredWidth = (float)fieldData[i].width;
                newField.GetComponentInChildren<Text>(true).alignment = fieldData[i].align;
                newField.Set(newFields[i], fieldData[i].fieldType);
                newField.gameObject.SetActive(true);
                fields.Add(newField);
            }
        }

        // Fields that held values before but lie past the new count are culled. For example, a row
        // that had 9 values and now gets 8 culls field 8. If the row is culled, they are already
        // culled.
        for (int i = newFields.Length; i < usedFieldCount; i++)
        {
            if (!isCulled)
                fields[i].Cull();
        }
        // Updated only after both loops, because both compare against the previous count.
        usedFieldCount = newFields.Length;
    }
}
