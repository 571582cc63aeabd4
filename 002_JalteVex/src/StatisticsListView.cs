/*
 * Drives the tabbed statistics list. Initialize builds one StatisticsList per StatsTab, and
 * SetList shows the chosen tab, hides its old rows and starts a StatsHelper coroutine that fetches
 * that tab's data. Results come back through the Got*Data callbacks, which store the list and
 * start PopulateList only if that tab is still active. Each tab keeps its own sort header and
 * direction, which are passed to every fetch and restored into the header display when loading
 * ends. Rows are pooled per tab in activeTab.list and refilled in place. A row selection acts on
 * the world or airport layer and then usually raises OnSelectItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class StatisticsListView : MonoBehaviour
{
    /// <summary>
    /// Passed as the history length to every StatsHelper fetch.
    /// </summary>
    public const int STATS_HISTORY_COUNT = 5; // Number of days to get stats for!

#pragma warning disable 0649

    /// <summary>
    /// Raised after a row selection has acted on the world or selected a route; StatisticsView
    /// subscribes its Hide to it, so a selection closes the panel.
    /// </summary>
    public Action OnSelectItem;

    [SerializeField]
    private StatisticsList templateTab;

    [SerializeField]
    private List<StatisticsList> tabData;

    StatisticsList activeTab;
    private List<StatsRouteData> routesData;
    private List<StatsAirplanesData> airplanesData;
    private List<StatsAirportData> airportsData;

    // Sorting related
    private bool reverseListing = false;
    /// <summary>
    /// The last clicked header and reverseListing hold the sort state of whichever tab is active;
    /// PopulateList reloads them from that tab's saved values when its data finishes loading.
    /// </summary>
    private string lastSelectedHeader;
    /// <summary>
    /// Starting sort header per tab, used for the first fetch; header clicks overwrite these and
    /// each later fetch passes them on to StatsHelper.
    /// </summary>
    private string routesSortTag = "Connection";
    private string airplanesSortTag = "Type";
    private string airportsSortTag = "Airport";
    private bool routesSortReverse = false;
    private bool airplanesSortReverse = false;
    private bool airportsSortReverse = false;

    /// <summary>
    /// Must run before SetList, because SetList searches tabData. It replaces any serialized
    /// tabData with one clone of the template for each StatsTab value other than none.
    /// </summary>
    public void Initialize()
    {
        templateTab.gameObject.SetActive(false);
        templateTab.listItem.gameObject.SetActive(false);

        var enumArray = Enum.GetValues(typeof(StatsTab));
        tabData = new List<StatisticsList>();

        for (int i = 0; i < enumArray.Length; i++)
        {
            StatsTab type = (StatsTab)enumArray.GetValue(i);

            if (type == StatsTab.none)
                continue;

            StatisticsList newTab = Instantiate(templateTab) as StatisticsList;
            newTab.transform.SetParent(transform, false);
            newTab.tab = type;
            // Prefixing the container name with the tab value tells the cloned containers apart in
            // the hierarchy.
            newTab.container.name = type + "_" + templateTab.container.name;

            tabData.Add(newTab);
        }
    }

    public void SetList(StatsTab type)
    {
        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "GenericButton");

        // Stops fetch and populate coroutines started for the previous tab, so their results
        // cannot fill the newly shown rows.
        StopAllCoroutines();

        // Set visibility
        if (activeTab != null && activeTab.tab != type)
            activeTab.container.gameObject.SetActive(false);

        // Requires Initialize to have made a list for this type; none has no list.
        activeTab = tabData.Find(i => i.tab == type);
        activeTab.container.gameObject.SetActive(true);

        // The header is built once per tab, with SortListOnHeader as its click handler.
        if (!activeTab.Initialized)
        {
            activeTab.header.CreateHeader(StatsContent.GetStatsDataByStatsTab(activeTab.tab), SortListOnHeader);
            activeTab.Initialized = true;
        }

        // Hide current items
        SetItemVisibility(false);
        // DataLoaded stays false until PopulateList finishes with at least one item, and
        // SortListOnHeader ignores clicks until then.
        activeTab.DataLoaded = false;
        activeTab.SetStatusText(StatisticsList.StatsLoadingTextState.Loading);

        GetStatData();
    }

    void SortListOnHeader(string header)
    {
        if (!activeTab.DataLoaded)
            return;
        
        // Clicking the same header again flips the direction; a different header keeps the current
        // direction rather than resetting it.
        if (header == lastSelectedHeader)
        {
            // Reverse sorting order
            reverseListing = !reverseListing;
        }
        else
        {
            // Update last selected header
            lastSelectedHeader = header;
        }

        activeTab.header.DisplaySorting(header, reverseListing);

        // Update last used sorting and do sort to list
        switch (activeTab.tab)
        {
            // Each case saves the header and direction for its tab, so the next fetch asks for the
            // same order, then sorts the cached list in place through the ref parameter.
            case StatsTab.airport:
                airportsSortTag = header;
                airportsSortReverse = reverseListing;
                StatsSorter.HandleAirportSorting(header, ref airportsData, reverseListing);
                break;
            case StatsTab.fleet:
                airplanesSortTag = header;
                airplanesSortReverse = reverseListing;
                StatsSorter.HandleAirplaneSorting(header, ref airplanesData, reverseListing);
                break;
            case StatsTab.route:
                routesSortTag = header;
                routesSortReverse = reverseListing;
                StatsSorter.HandleRouteSorting(header, ref routesData, reverseListing);
                break;
        }

        // Sorting keeps the item count, so the rows already shown are refilled in the new order
        // without yielding or changing visibility.
        SortList();
    }

    void SelectAirplane(StatsAirplanesData data)
    {
        // Null entries in the airplane list are skipped by the predicate instead of being
        // dereferenced.
        var airplane = AMCore.Instance.worldData.airplanes.Find(item => item != null ? item.ID == data.planeId : false);
        AMCore.Instance.worldInputManager.SelectAndGotoAirplane(airplane);

        if (OnSelectItem != null)
            OnSelectItem();
    }

    void SelectAirport(StatsAirportData data)
    {
        var airport = AMCore.Instance.worldData.airports.Find(item => item.Key == data.key);

        // Picking the airport that is already open on the airport layer only closes the panel;
        // FindObjectOfType returns the first active Airport in the scene.
        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport && 
            airport == FindObjectOfType<Airport>().AirportData)
        {
            AMCore.Instance.UI.StatisticsView.Hide();
            return;
        }

        // On the airport layer a different airport is reached by fading out, setting the
        // inspector's airport and moving there; OnTransitionComplete refreshes the inspector and
        // fades back in. This path calls Hide directly instead of raising OnSelectItem.
        if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport)
        {
            AMCore.Instance.UI.StatisticsView.Hide();
            AMCore.Instance.UI.AirportInspectorView.AirportWO = airport;
            AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
            AMCore.Instance.gameLayerManager.GotoNextAirport(airport, 1, OnTransitionComplete);
        }
        else
        {
            // On other layers the panel is closed through OnSelectItem first, then the airport is
            // selected and the world camera moves to it.
            if (OnSelectItem != null)
                OnSelectItem();

            AMCore.Instance.worldInputManager.SelectAirport(airport);
            AMCore.Instance.controllers.worldCamera.MoveTo(airport.WorldPosition);
        }
    }

    void OnTransitionComplete(object sender)
    {
        AMCore.Instance.UI.AirportInspectorView.UpdateValues();
        AMCore.Instance.UI.Fade(UI.FadeDirection.In);
    }

    void SelectConnection(StatsRouteData data)
    {
        AMCore.Instance.worldInputManager.SelectAndGotoRoute(data.startAirport, data.endAirport);

        if (OnSelectItem != null)
            OnSelectItem();
    }

    void Awake()
    {
        templateTab.gameObject.SetActive(false);
    }

    void GetStatData()
    {
        StopCoroutine(StatsHelper.GetAirportData(GotAirportData, STATS_HISTORY_COUNT));
        StopCoroutine(StatsHelper.GetAirplaneData(GotAirplaneData, STATS_HISTORY_COUNT));
        StopCoroutine(StatsHelper.GetRouteData(GotRouteData, STATS_HISTORY_COUNT));

        // Only the active tab is fetched, with that tab's stored sort header and direction.
        switch (activeTab.tab)
        {
            case StatsTab.route:
                StartCoroutine(StatsHelper.GetRouteData(GotRouteData, STATS_HISTORY_COUNT, routesSortTag, routesSortReverse));
                break;
            case StatsTab.fleet:
                StartCoroutine(StatsHelper.GetAirplaneData(GotAirplaneData, STATS_HISTORY_COUNT, airplanesSortTag, airplanesSortReverse));
                break;
            case StatsTab.airport:
                StartCoroutine(StatsHelper.GetAirportData(GotAirportData, STATS_HISTORY_COUNT, airportsSortTag, airportsSortReverse));
                break;
        }
    }

    void GotAirplaneData(List<StatsAirplanesData> data)
    {
        airplanesData = data;

        // The data is stored even if the user has switched tabs meanwhile, but rows are only
        // filled for the tab that is still active.
        if (activeTab.tab == StatsTab.fleet)
        {
            StopCoroutine(PopulateList());
            StartCoroutine(PopulateList());
        }
    }
    void GotAirportData(List<StatsAirportData> data)
    {
        airportsData = data;

        if (activeTab.tab == StatsTab.airport)
        {
            StopCoroutine(PopulateList());
            StartCoroutine(PopulateList());
        }
    }
    void GotRouteData(List<StatsRouteData> data)
    {
        routesData = data;

        if (activeTab.tab == StatsTab.route)
        {
            StopCoroutine(PopulateList());
            StartCoroutine(PopulateList());
        }
    }

    void SortList()
    {
        // Expects the pool to hold a row per item already, as PopulateList leaves it; GetListItem
        // would create any missing row hidden.
        int itemsToDisplay = GetListCount();

        for (int i = 0; i < itemsToDisplay; i++)
        {
            var item = GetListItem(i);
            switch (activeTab.tab)
            {
                case StatsTab.route:
                    item.CreateRouteItem(routesData[i], AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world, SelectConnection);
                    break;
                case StatsTab.fleet:
                    item.CreateAirplaneItem(airplanesData[i], AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world, SelectAirplane);
                    break;
                case StatsTab.airport:
                    item.CreateAirportItem(airportsData[i], SelectAirport);
                    break;
            }
        }
    }

    int GetListCount()
    {
        // For StatsTab.none the count stays 0; for the other tabs the cached list for that tab is
        // counted.
        int listCount = 0;

        switch (activeTab.tab)
        {
            case StatsTab.route:
                listCount = routesData.Count;
                break;
            case StatsTab.fleet:
                listCount = airplanesData.Count;
                break;
            case StatsTab.airport:
                listCount = airportsData.Count;
                break;
        }

        return listCount;
    }

    IEnumerator PopulateList()
    {
        // Fills pooled rows in list order, creating new hidden rows where the pool is too short.
        int listItemCount = GetListCount();
        
        for (int i = 0; i < listItemCount; i++)
        {
            var item = GetListItem(i);
            switch (activeTab.tab)
            {
                case StatsTab.route:
                    item.CreateRouteItem(routesData[i], AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world, SelectConnection);
                    break;
                case StatsTab.fleet:
                    item.CreateAirplaneItem(airplanesData[i], AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world, SelectAirplane);
                    break;
                case StatsTab.airport:
                    item.CreateAirportItem(airportsData[i], SelectAirport);
                    break;
            }

            // Yields a frame after every 15 rows, so 40 rows are filled as 15, 15 and 10 over
            // three frames; rows are only revealed together after the loop, so a half-filled list
            // is never shown.
            if ((i + 1) % 15 == 0)
                yield return null;
        }

        // Show loaded items
        SetItemVisibility(true);
       
        bool hasNoData = listItemCount == 0;

        if(hasNoData)
        {
            // With no items the tab shows the no-data text, DataLoaded stays false so header
            // clicks are ignored, and no header is marked as sorted.
            activeTab.SetStatusText(StatisticsList.StatsLoadingTextState.NoData);
            activeTab.header.DisplaySorting("none", false);

        } else
        {
            activeTab.DataLoaded = true;
            activeTab.SetStatusText(StatisticsList.StatsLoadingTextState.Disabled);

            // Copies the tab's saved sort state into the shared header fields, so the next click
            // on the same header flips that tab's own direction.
            switch (activeTab.tab)
            {
                case StatsTab.none:
                    break;
                case StatsTab.route:
                    lastSelectedHeader = routesSortTag;
                    reverseListing = routesSortReverse;
                    activeTab.header.DisplaySorting(routesSortTag, routesSortReverse);
                    break;
                case StatsTab.fleet:
                    lastSelectedHeader = airplanesSortTag;
                    reverseListing = airplanesSortReverse;
                    activeTab.header.DisplaySorting(airplanesSortTag, airplanesSortReverse);
                    break;
                case StatsTab.airport:
                    lastSelectedHeader = airportsSortTag;
                    reverseListing = airportsSortReverse;
                    activeTab.header.DisplaySorting(airportsSortTag, airportsSortReverse);
                    break;
            }
        }
        
        yield return null;
    }

    // Visible will be true when new data is loaded. False is used when switching tabs to hide old data during loading.
    void SetItemVisibility(bool visible)
    {
        if (activeTab == null || activeTab.list == null || activeTab.list.Count == 0)
            return;

        int itemStart = 0;
        int itemsToDisplay = GetListCount();
        int listCount = activeTab.list.Count;

        // if visible, show the loaded items, if false hide all
        int itemEnd = visible ? itemsToDisplay : listCount;

        // Showing touches only the first itemsToDisplay rows, while hiding touches the whole pool.
        // With a pool of 30 and 12 items, showing activates rows 0–11 and leaves rows 12–29 hidden
        // from the earlier hide.
        for (int i = itemStart; i < itemEnd; i++)
        {
            GetListItem(i).gameObject.SetActive(visible);
        }
    }

    StatisticsListItem GetListItem(int index)
    {
        StatisticsListItem listItem = null;
		// Indices past the pool get a new row cloned from the tab's item template, parented to the
		// scroll content, hidden, and appended. Callers count up from 0, so the new index always
		// equals the pool size and the list stays dense.
		if (activeTab.list != null && index < activeTab.list.Count)
		{
			listItem = activeTab.list [index];
		} else
		{
			listItem = Instantiate (activeTab.listItem) as StatisticsListItem;
			listItem.transform.SetParent (activeTab.scrollContent.transform, false);
			listItem.gameObject.SetActive(false);
			activeTab.list.Add (listItem);
		}
        return listItem;
    }
}
