/*
 * Boots the game into a fresh temporary save folder and checks that GameScene has a populated
 * world, with AMS owned and every airport bound to a component. It then saves extra money and
 * boots the same folder again, expecting the same airports, ownership and money.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootStartsANewGameAndTheNextBootResumesIt()
    {
        // A unique folder keeps this run from resuming another run's save.
        string folder = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
        try
        {
            Scenes.Boot(folder);
            TestGame.RunToGameScene();
            Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(AMCore.Instance.worldPopulator.IsComplete);
            // A * marks owned airports, so one array captures both the list and ownership for
            // comparison after the reboot.
            string[] airports = AMCore.Instance.worldData.airports.Select(a => a.Key + (a.Owned ? "*" : "")).ToArray();
            Assert.Contains("AMS*", airports);
            Assert.True(airports.Length >= 5);
            Assert.All(AMCore.Instance.worldData.airports, a => Assert.NotNull(a.myComponent));
            Assert.True(File.Exists(Path.Combine(folder, SaveGameManager.SavePackageKey_Resume)));

            // Money earned, then saved as the auto-save does.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(1234, false);
            int money = AMCore.Instance.inventoryData.SoftCurrency;
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);

            Scenes.Boot(folder);
            TestGame.RunToGameScene();
            Assert.True(AMCore.Instance.worldPopulator.IsComplete);
            Assert.Equal(airports, AMCore.Instance.worldData.airports.Select(a => a.Key + (a.Owned ? "*" : "")).ToArray());
            Assert.Equal(money, AMCore.Instance.inventoryData.SoftCurrency);
        }
        finally
        {
            Host.Reset();
            Directory.Delete(folder, true);
        }
    }
}
