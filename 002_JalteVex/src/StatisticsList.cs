/*
 * Holds the parts of one statistics tab's list: the tab, the header, the row template, the
 * containers, the row list and two status texts. Each frame it asks every row in list to check its
 * own culling. SetStatusText shows the loading text or the no-data text, never both at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StatisticsList : MonoBehaviour 
{
	public bool Initialized = false;
	public bool DataLoaded = false;

	public StatsTab tab = StatsTab.none;
	public StatisticsListHeader header = null;
	public StatisticsListItem listItem = null;
	public GameObject container = null;
	public GameObject scrollContent = null;
	public List<StatisticsListItem> list = null;

    public Text NoDataText;
    public Text LoadingDataText;

	private void Update()
	{
		// list starts as null, so no culling check runs until a list is assigned.
		if(list != null)
		{
			foreach(StatisticsListItem item in list)
			{
				item.CheckIfCullingNeeded();
			}
		}
	}

    public enum StatsLoadingTextState
    {
        Disabled,
        Loading,
        NoData,
    }

    public void SetStatusText(StatsLoadingTextState state)
    {
        switch(state)
        {
            case StatsLoadingTextState.Disabled:
                NoDataText.gameObject.SetActive(false);
                LoadingDataText.gameObject.SetActive(false);
                break;
            case StatsLoadingTextState.Loading:
                NoDataText.gameObject.SetActive(false);
                LoadingDataText.gameObject.SetActive(true);
                break;
            case StatsLoadingTextState.NoData:
                NoDataText.gameObject.SetActive(true);
                LoadingDataText.gameObject.SetActive(false);
                break;
        }
    }
}
