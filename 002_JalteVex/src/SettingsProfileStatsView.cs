/*
 * Fills the profile stats panel from the current game state each time UpdateValues is called: the
 * year, both currencies, the airplane and owned-airport counts, and the time played.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsProfileStatsView : MonoBehaviour
{
    [SerializeField]
    Text yearLabel;
    [SerializeField]
    Text softCurrencyLabel;
    [SerializeField]
    Text hardCurrencyLabel;
    [SerializeField]
    Text airportLabel;
    [SerializeField]
    Text airplaneLabel;
    [SerializeField]
    Text timePlayedLabel;

    public void UpdateValues()
    {
        // getCurrentObjective must return an objective, because the year is read without a null
        // check.
        yearLabel.text = AMCore.Instance.objectiveManager.getCurrentObjective().year.ToString();
        // The #,##0 pattern adds group separators and drops decimals, so 1234567 shows as
        // 1,234,567 under an English culture.
        softCurrencyLabel.text = string.Format("{0:#,##0}", AMCore.Instance.inventoryData.SoftCurrency);
        hardCurrencyLabel.text = string.Format("{0:#,##0}", AMCore.Instance.inventoryData.HardCurrency);
        // Airplanes held in inventory and those placed in the world are counted together.
        airplaneLabel.text = (AMCore.Instance.inventoryData.Airplanes.Count + AMCore.Instance.worldData.airplanes.Count).ToString();
        airportLabel.text = AMCore.Instance.worldData.airports.FindAll((AirportWO i) =>
        {
            return i.Owned == true;
        }).Count.ToString();

        System.TimeSpan time = System.TimeSpan.FromSeconds(GameTime.TotalSecondsPlayed);

        // Each branch shows the whole time in one unit: 50 hours shows "2" days, 90 minutes shows
        // "90" minutes.
        if (time.Days >= 2)
        {
            timePlayedLabel.text = DictionaryDeserializer.GetDynamicText("TimePlayedDays", new DictionaryTextVariable("time", time.Days));
        }
        else if (time.TotalHours >= 2)
        {
            // TotalHours is truncated, so 47.9 hours shows as 47.
            timePlayedLabel.text = DictionaryDeserializer.GetDynamicText("TimePlayedHours", new DictionaryTextVariable("time", (int)time.TotalHours));
        }
        else
        {
            timePlayedLabel.text = DictionaryDeserializer.GetDynamicText("TimePlayedMinutes", new DictionaryTextVariable("time", (int)time.TotalMinutes));
        }
    }
}
