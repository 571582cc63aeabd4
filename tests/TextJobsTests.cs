using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using CloudOnce;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Texts: the keys that the views look up have a text in Data/English.xml. From the start in GameScene.
public class TextJobsTests
{
    static UI Ui { get { return AMCore.Instance.UI; } }

    // The constant key of each class of the game that gives one (tutorial steps, event solutions).
    static IEnumerable<string> KeysOf<T>(Func<T, string> key)
    {
        return typeof(AMCore).Assembly.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
            .Select(t => key((T)FormatterServices.GetUninitializedObject(t)));
    }

    [Fact]
    public void EveryKeyAViewLooksUpHasATextAndTheViewsShowNoMissingKey()
    {
        using (AirplaneJobsTests.NewGame(20000))
        {
            // Keys built from a prefix and each value that the game's enums, data and content give it.
            var keys = new List<string>();
            Action<string, IEnumerable<object>> add = (prefix, values) => keys.AddRange(values.Select(v => prefix + v));
            add("AirplaneState_", Enum.GetValues(typeof(AirplaneState)).Cast<object>());
            add("Tickets_", Enum.GetNames(typeof(TicketPriceIndicator)).Select(n => n.ToUpperFirstLetter()));
            add("RouteWizard_", Enum.GetNames(typeof(RouteWizard.ErrorType)).Concat(Enum.GetNames(typeof(RouteWizard.OkayType))).Where(n => n != "none"));
            add("Weather_", Enum.GetNames(typeof(WeatherCondition)).Where(n => n != "unknown"));
            AEStoreLibrary store = AMCore.Instance.libraries.storeLibrary;
            foreach (string prefix in new[] { "AirplaneName_", "AirplaneDescr_" })
                add(prefix, store.GetStoreItems(AEStoreItemType.Airplanes).Select(i => i.Storeid).Concat(AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Select(a => a.Key)));
            foreach (string prefix in new[] { "BuildingTitle_", "BuildingDescr_" })
                add(prefix, store.GetStoreItems(AEStoreItemType.Buildings).Select(i => i.Storeid).Concat(AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Select(b => b.EntityType.ToString())));
            foreach (string prefix in new[] { "AirportCityName_", "AirportFullName_", "AirportDescr_" })
                add(prefix, store.GetStoreItems(AEStoreItemType.Airports).Select(i => i.Storeid).Concat(AMCore.Instance.worldData.airports.Select(a => a.Key)));
            add("AirportPack_", store.GetStoreItems(AEStoreItemType.Template).Select(i => i.Storeid));
            add("BuildingPack_", store.GetStoreItems(AEStoreItemType.Miscellaneous).OfType<AEMiscellaneousItem>().Where(i => i.PackageType == PackageType.BuildingPack).Select(i => i.Storeid));
            add("TutorialStep_", KeysOf<ITutorialStep>(s => s.DictionaryKey));
            add("EventSolution_", KeysOf<BaseEventSolution>(s => s.DictionaryKey));
            ObjectiveContent content = AMCore.Instance.objectiveManager.objectiveContent;
            foreach (Objective o in content.objectives.Concat(new[] { content.bankruptcy }))
            {
                string key = "Objective" + o.year;
                keys.AddRange(new[] { key + "Title", key + "Description" }.Concat(o.subobjectives.Select((s, i) => key + "Sub" + (i + 1) + "Title")));
                if (!string.IsNullOrEmpty(o.tip_title)) keys.AddRange(new[] { key + "TimelineTitle", key + "TimelineDescription" });
                foreach (Reward r in o.rewardData != null ? o.rewardData.rewards : new Reward[0])
                    if (r.type == RewardType.airplaneUnlock || r.type == RewardType.airplaneInventory) keys.Add("AirplaneName_" + r.identifier);
                    else if (r.type == RewardType.era) keys.AddRange(new[] { "UnlockEraScreen_Era" + r.identifier, "Achievement_eras_unlockedTitle" + r.identifier });
            }
            string text;
            Assert.Empty(keys.Where(k => !DictionaryDeserializer.HasKey(k, out text)).Distinct());

            // The views of the issue, opened through the game's code: the route wizard's notice (Paris has no terminal),
            // the airplane list, the connection inspector, the airport and building pack shops, the sign-in failure and
            // the cloud save conflict. None shows a missing key's marker.
            AMCore.Instance.store.manager.BuyOrShowPopup(store["PAR"], delegate { });
            AirplaneJobsTests.FlyRoute("DH9B", "AMS", "PAR", "LON");
            Click(Ui.HudView, "airplaneInventoryButton");
            Click(Ui.InventoryView, "airplaneTabButton");
            TestGame.Frames(1);
            AMCore.Instance.worldInputManager.SelectAndGotoRoute("AMS", "LON");
            TestGame.Frames(2);
            Assert.Equal("Ticket price: Normal", Field<Text>(Field<ConnectionInspectorGateView>(Ui.ConnectionInspectorView, "leftGateView"), "ticketPriceText").text);

            AMCore.Instance.worldInputManager.SelectAirport(AMCore.Instance.worldData.GetAirportByKey("AMS"), true);
            Ui.AirportInspectorView.WorldLayerUpgradeButton.onClick.Invoke();
            TestGame.Frames(1);
            Ui.BuildingShopView.Show();
            Ui.BuildingShopView.transform.Find("PacksButton").GetComponent<Button>().onClick.Invoke();
            TestGame.Frames(2);

            Click(Ui.HudView.CurrencyView, "menuButton");
            Click(Resources.FindObjectsOfTypeAll<GameServicesSignin>().Single(), "SigninButton");
            TestGame.Frames(2);
            Assert.False(Cloud.IsSignedIn);
            CloudSaveConflictPopup conflict = CloudSaveConflictPopup.Create(new SaveGameMetaData(), new SaveGameMetaData(), restore => { });
            Popup.Show(conflict);
            TestGame.Frames(1);
            Click(Field<SaveGameView>(conflict, "cloudSaveGameView"), "chooseButton");

            string[] shown = Resources.FindObjectsOfTypeAll<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
            foreach (string expected in new[] { "This airport has no terminal.", "Pioneer airport", "Pioneer building pack",
                "Signing in to " + Cloud.ServiceName + " failed. Please try again later.", "The game on this device will be replaced by your game in the cloud.", "Confirm" })
                Assert.Contains(expected, shown);
            Assert.Contains(shown, t => t.EndsWith(" - " + DictionaryDeserializer.GetText("AirplaneState_" + AMCore.Instance.worldData.airplanes.Single().State).ToUpper()));
            Assert.Empty(shown.Where(t => Regex.IsMatch(t, @"\*\S+\?\*")));
        }
    }
}
