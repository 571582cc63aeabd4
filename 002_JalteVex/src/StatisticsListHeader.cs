/*
 * Builds the header row of a statistics list by making one copy of a hidden template per
 * StatsData. Each copy's tap is wired to the same callback, and the header marks which column is
 * sorted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StatisticsListHeader : MonoBehaviour
{
	public Action<string> OnTapHeader = null;

	[SerializeField] private StatisticsListHeaderItem itemTemplate = null;

    private List<StatisticsListHeaderItem> headers;

    private void Awake()
    {
        itemTemplate.gameObject.SetActive(false);
    }

    public void DisplaySorting(string sortTag, bool reverse)
    {
        // headers exists only after CreateHeader has run. The column whose SortTag matches is
        // highlighted and all others are reset.
        foreach(StatisticsListHeaderItem header in headers)
        {
            header.DisplaySorting(header.SortTag == sortTag, reverse);
        }
    }

    public void CreateHeader(List<StatsData> stats, Action<string> TapCallback = null)
    {
        headers = new List<StatisticsListHeaderItem>();

        foreach(StatsData data in stats)
        {
            StatisticsListHeaderItem item = Instantiate(itemTemplate);           
            item.Set(data);
            item.transform.SetParent(transform, false);
            item.gameObject.SetActive(true);
            item.OnTap += TapCallback;
            headers.Add(item);
        }
    }
}
