/*
 * Holds descriptive values about a save game, such as times, currencies, year and counts, apart
 * from the saved game data.
 */
using UnityEngine;
using System.Text;
 
public class SaveGameMetaData
{
    public string SaveGameID;
    public double UnixTime;
    public float GlobalGameTime;
    public float TotalSecondsPlayed;
    public int SoftCurrency;
    public int HardCurrency;
    public int Year;
    public int AmountOfWorldAirports;
    public int AmountOfAirplanes;
    public bool IsStoryMode;
    public bool BigSave;

    /// <summary>
    /// Writes only the ID, year, total seconds played, Unix time and BigSave flag, one per line
    /// after a leading header line.
    /// </summary>
    public override string ToString()
    {
        StringBuilder b = new StringBuilder();
        b.Append("\nSaveGameMetaData\n");
        b.Append("SaveGameID = "+SaveGameID+"\n");
        b.Append("Year = "+Year+"\n");
        b.Append("TotalSecondsPlayed = "+TotalSecondsPlayed+"\n");
        b.Append("UnixTime = "+UnixTime+"\n");
        b.Append("BigSave = "+BigSave);
        return b.ToString();
    }
}
