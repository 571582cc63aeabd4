/*
 * Gathers all the Savable pieces of a game state, from times and era to inventory, world,
 * objectives and history, into one object.
 */
using UnityEngine;
using JalteVex.Garvavik;
using System.Collections.Generic;

public class SaveGamePackage
{
    [Savable]
    public double UnixTime;
    [Savable]
    public float GameTime;
    [Savable]
    public Era currentEra;
    [Savable]
    public List<string> purchaseHistory;
    [Savable]
    public List<string> unlockedAirplanes;
    [Savable]
    public InventoryData inventoryData;
    [Savable]
    public WorldData worldData;
    [Savable]
    public ObjectiveSaveData objectives;
    [Savable]
    public HistorySaveData historyData;
    [Savable]
    public bool LoginGiftReceived;

    /// <summary>
    /// Clears only the reference fields; the time, era and login-gift values keep their values.
    /// </summary>
    internal void Dispose()
    {
        purchaseHistory = null;
        unlockedAirplanes = null;
        inventoryData = null;
        worldData = null;
        objectives = null;
        historyData = null;
    }
}
