/*
 * Rebuilds the airport inspector's connection list. UpdateValues destroys the previous rows,
 * clones the hidden template once per connection and writes the available and total gate counts
 * into the title. StopUpdatingValues tells every current row to stop polling and hide its alert.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AirportInspectorConnectionView : MonoBehaviour
{
    [SerializeField]
    private AirportInspectorConnectionItem templateItem;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text noConnectionsText;

    private List<AirportInspectorConnectionItem> items = new List<AirportInspectorConnectionItem>();

    public void UpdateValues(AirportWO airport)
    {
        DestroyItems();
        // The template stays in the hierarchy but inactive; each clone is activated on its own.
        templateItem.gameObject.SetActive(false);

        var airportConnections = airport.Connections;

        foreach (ConnectionData data in airportConnections)
        {
            AddItem(data);
        }

        int available, limit;
        GameStatsHelper.GetCurrent_AirportAvailableGates(airport, out available, out limit);

        titleText.text = DictionaryDeserializer.GetText("Connections", true) + " (" + available + "/" + limit + ")";
        // With 2 available out of a limit of 5, the title reads the localized word followed by "
        // (2/5)". The no-connections note shows when available is zero or less.
        noConnectionsText.gameObject.SetActive(available <= 0);
    }

    public void StopUpdatingValues()
    {
        foreach (var item in items)
        {
            item.StopUpdatingValuesAndHideAlerts();
        }
    }

    private AirportInspectorConnectionItem AddItem(ConnectionData connection)
    {
        AirportInspectorConnectionItem item = Instantiate(templateItem) as AirportInspectorConnectionItem;
        item.Data = connection;
        // Clones go under the template's parent, so they land in the same layout.
        item.transform.SetParent(templateItem.transform.parent, false);
        item.gameObject.SetActive(true);

        items.Add(item);

        return item;
    }

    private void DestroyItems()
    {
        foreach (var item in items)
        {
            Destroy(item.gameObject);
        }

        // The list is cleared so destroyed rows are not reached by a later StopUpdatingValues or
        // DestroyItems.
        items.Clear();
    }
}
