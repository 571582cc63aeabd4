/*
 * Drives the running game through its own buttons to check purchases, the diamond shop, sales and
 * rewarded video. Each test builds a TestGame in a using block, reads private buttons and lists
 * with Field, clicks them, and runs TestGame.Frames so the game can react before the inventory,
 * store manager and views are asserted. Billing is steered with GoogleIABTestHooks: a purchase
 * answers unpaid unless SucceedNextPurchase was called before it. Ads are steered and counted with
 * SmartAdsTestHooks. Host reachability and ad availability are static, so tests that change them
 * put them back to LAN reachability and ads on in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeltaDNAAds;
using Prime31;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// In-app purchases, the hard-currency shop, sales and rewarded video, from the start into GameScene.
public class PurchaseJobsTests
{
    // Opens the hard-currency shop with the HUD's diamond button and returns the buy button of its first pack slot.
    static Button OpenShopAndGetBuyButton(out HardCurrencyShopItem slot)
    {
        // The HUD's diamond button is taken from the private field hardCurrencyShop and clicked
        // directly; two frames run before the shop's item list is read, so the view has opened and
        // filled it.
        Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "hardCurrencyShop").onClick.Invoke();
        TestGame.Frames(2);
        // Slot 0 is the first pack; the tests that use it expect the id DiamondsSmall, and 50
        // diamonds from a paid purchase of it.
        slot = Field<List<HardCurrencyShopItem>>(AMCore.Instance.UI.SpecialShopView, "itemList")[0];
        return Field<Button>(slot, "buyButton");
    }

    [Fact]
    public void InAppPurchase_UnpaidGrantsNothing_PaidGrantsTheDiamondsOnce()
    {
        // The game is built inside using so it is disposed even when an assertion throws partway
        // through.
        using (new TestGame())
        {
            InventoryData inventory = AMCore.Instance.inventoryData;
            StoreManager store = AMCore.Instance.store.manager;
            HardCurrencyShopItem slot;
            Button buy = OpenShopAndGetBuyButton(out slot);
            Assert.Equal("DiamondsSmall", slot.StoreItem.Storeid);

            // Billing answers unpaid: the failure path runs, nothing is granted, the shop can be used again.
            buy.onClick.Invoke();
            // The button turns non-interactable at the click itself, before any frame runs, and is
            // usable again only after billing has answered and the failure path has run.
            Assert.False(buy.interactable);
            TestGame.Frames(3);
            Assert.Equal(0, inventory.HardCurrency);
            Assert.Empty(store.BoughtItems);
            Assert.True(buy.interactable);

            // Only the next purchase is paid; the click after this one answers unpaid again, which
            // the last step of this test relies on.
            GoogleIABTestHooks.SucceedNextPurchase();
            buy.onClick.Invoke();
            TestGame.Frames(3);
            // The spendable balance and the bought total both rise by the pack's 50, and the store
            // lists the pack's id exactly once.
            Assert.Equal(50, inventory.HardCurrency);
            Assert.Equal(50, inventory.BoughtHardCurrency);
            Assert.Equal(new[] { "DiamondsSmall" }, store.BoughtItems);
            Assert.True(buy.interactable);

            // The purchase was consumed: the store's inventory, read again after the next (unpaid) try, holds nothing
            // to grant a second time.
            buy.onClick.Invoke();
            TestGame.Frames(3);
            // Still 50 rather than 100: a purchase left unconsumed would be found and granted a
            // second time when the store's inventory is read again.
            Assert.Equal(50, inventory.HardCurrency);
        }
    }

    [Fact]
    public void InAppPurchase_OfflineOffersARetry_ThatBuysOnceOnline()
    {
        using (new TestGame())
        {
            HardCurrencyShopItem slot;
            Button buy = OpenShopAndGetBuyButton(out slot);
            GoogleIABTestHooks.SucceedNextPurchase();
            // Reachability is static host state, so the finally block restores it even if the
            // click throws.
            Host.InternetReachability = NetworkReachability.NotReachable;
            try
            {
                buy.onClick.Invoke();
                TestGame.Frames(3);
            }
            finally
            {
                Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // Nothing was granted offline, and a ConfirmActionPopup showing the localized
            // NotConnected text stays open as the retry offer.
            Assert.Equal(0, AMCore.Instance.inventoryData.HardCurrency);
            ConfirmActionPopup retry = UnityEngine.Object.FindObjectOfType<ConfirmActionPopup>();
            Assert.Equal(DictionaryDeserializer.GetText("NotConnected"), Field<Text>(retry, "textField").text);

            // The paid answer set up before going offline was not used up by the offline attempt,
            // so the retry, now online, is the purchase that gets paid.
            Field<Button>(retry, "button").onClick.Invoke();
            TestGame.Frames(3);
            // A destroyed Unity object converts to false, so Assert.False checks that the popup
            // has closed.
            Assert.False(retry);
            Assert.Equal(50, AMCore.Instance.inventoryData.HardCurrency);
        }
    }

    [Fact]
    public void InAppPurchase_PaidButNotGrantedBeforeTheGameClosed_IsGrantedOnceAtTheNextStart()
    {
        using (TestGame game = new TestGame())
        {
            HardCurrencyShopItem slot;
            Button buy = OpenShopAndGetBuyButton(out slot);
            GoogleIABTestHooks.SucceedNextPurchase();
            buy.onClick.Invoke();
            // The game closes before the store's answer: nobody takes the purchase (it stays unconsumed).
            UnityEngine.Object.DestroyImmediate(AMCore.Instance.store.manager.gameObject);
            TestGame.Frames(2);
            // The store manager's object is destroyed right after the click, so no one handles
            // billing's answer: nothing is granted and the purchase is left unconsumed.
            Assert.Equal(0, AMCore.Instance.inventoryData.HardCurrency);

            // Boot starts the game again on the same TestGame and folder; that start finds the
            // unconsumed purchase and grants its 50, counted as bought as well.
            game.Boot();
            TestGame.Frames(5);
            Assert.Equal(50, AMCore.Instance.inventoryData.HardCurrency);
            Assert.Equal(50, AMCore.Instance.inventoryData.BoughtHardCurrency);

            // Granted, saved and consumed: the start after that grants nothing more.
            game.Boot();
            TestGame.Frames(5);
            // A second start still shows 50, not 100, so the grant was saved and the purchase
            // consumed.
            Assert.Equal(50, AMCore.Instance.inventoryData.HardCurrency);
        }
    }

    [Fact]
    public void InAppPurchase_BoughtDiamondsCarryIntoANewGame_WhereTheStoreStillSells()
    {
        using (new TestGame())
        {
            HardCurrencyShopItem slot;
            GoogleIABTestHooks.SucceedNextPurchase();
            OpenShopAndGetBuyButton(out slot).onClick.Invoke();
            TestGame.Frames(3);
            // These 7 diamonds are not bought ones; BoughtHardCurrency stays 50, which lets the
            // new game show what carries over.
            AMCore.Instance.inventoryData.AddHardCurrency(7, false);

            // A new game, as the options' confirm starts it (the finished tutorial's starting bonus: 5 diamonds).
            DalneRix.Instance.sceneTransitionManager.StartNewGame(false);
            TestGame.Frames(2);
            TestGame.RunToGameScene();
            // The new game has the 50 bought diamonds plus the 5-diamond starting bonus, 55; the 7
            // earned ones did not carry over, and the bought total is still 50.
            Assert.Equal(55, AMCore.Instance.inventoryData.HardCurrency);
            Assert.Equal(50, AMCore.Instance.inventoryData.BoughtHardCurrency);

            GoogleIABTestHooks.SucceedNextPurchase();
            OpenShopAndGetBuyButton(out slot).onClick.Invoke();
            TestGame.Frames(3);
            // The shop still sells in the new game: 55 + 50 = 105.
            Assert.Equal(105, AMCore.Instance.inventoryData.HardCurrency);
        }
    }

    // Runs the frames that a reward takes to fly to its counter and unlock.
    static void LetRewardsLand()
    {
        // Twenty frames of 0.5 s each give ten seconds of game time for reward animations to
        // finish and for buttons to unlock again.
        TestGame.Frames(20, 0.5f);
    }

    [Fact]
    public void RewardedVideo_PrizeVideo_AWatchedAdLetsThePlayerPickAPrize()
    {
        using (new TestGame())
        {
            InventoryData inventory = AMCore.Instance.inventoryData;
            int shown = SmartAdsTestHooks.ShownAds.Count;
            // P is held for one frame and then released, and that opens the prize video view.
            InputFeed.PressKey(KeyCode.P);
            TestGame.Frames(1);
            InputFeed.ReleaseKey(KeyCode.P);
            PrizeVideoView view = AMCore.Instance.UI.PrizeVideoView;
            Assert.True(view.IsShowing);

            Field<Button>(view, "watchButton").onClick.Invoke();
            TestGame.Frames(3);
            // Exactly one ad was shown, counted from the value taken before, and every prize
            // button became pickable.
            Assert.Equal(shown + 1, SmartAdsTestHooks.ShownAds.Count);
            List<PrizeVideoButton> prizes = Field<List<PrizeVideoButton>>(view, "prizeButtons");
            Assert.All(prizes, p => Assert.True(p.Interactable));
            // Single throws unless exactly one prize is an airplane reward, so the test also pins
            // that.
            PrizeVideoButton plane = prizes.Single(p => p.myReward.type == RewardType.airplaneInventory);

            Field<Button>(plane, "button").onClick.Invoke();
            // One pick disables every prize button at once, before any frame runs, so no second
            // prize is offered while the reward lands.
            Assert.All(prizes, p => Assert.False(p.Interactable));
            LetRewardsLand();
            // The picked plane's identifier is in the airplane inventory exactly once, and the
            // view has closed.
            Assert.Equal(new[] { plane.myReward.identifier }, inventory.Airplanes.Where(a => a == plane.myReward.identifier).ToArray());
            Assert.False(view.IsShowing);
        }
    }

    [Fact]
    public void RewardedVideo_FreeDiamonds_AWatchedAdGivesFiveAndClosesTheOfferForItsInterval()
    {
        using (new TestGame())
        {
            HardCurrencySaleManager offer = AMCore.Instance.store.hardCurrencySaleManager;
            Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "hardCurrencyShop").onClick.Invoke();
            TestGame.Frames(2);
            // The free-diamond offer is open in a new game.
            Assert.True(offer.IsSaleAvailable());
            Button free = Field<Button>(AMCore.Instance.UI.SpecialShopView, "freeDiamondButton");

            free.onClick.Invoke();
            // Disabled at the click and enabled again once the reward has landed; the 5 diamonds
            // are granted, the offer closes, and the time until it reopens lies between zero and
            // the free-diamond ad interval from the advertisement settings.
            Assert.False(free.interactable);
            LetRewardsLand();
            Assert.Equal(5, AMCore.Instance.inventoryData.HardCurrency);
            Assert.True(free.interactable);
            Assert.False(offer.IsSaleAvailable());
            TimeSpan left = offer.GetSaleTimeLeft();
            Assert.InRange(left, TimeSpan.Zero, AMCore.Instance.settings.advertisement.GetIntervalTimeSpan(AdvertisementSettings.SmartAdType.smartAd_FreeHardCurrency));
        }
    }

    [Fact]
    public void RewardedVideo_ObjectiveBonus_AWatchedAdUnlocksTheObjectivesBonusReward()
    {
        using (new TestGame())
        {
            // The objective info button opens the objective overlay; its reward panel shows the
            // unlock view while the bonus reward is still locked.
            Field<Button>(AMCore.Instance.UI.HudView.ObjectiveView, "objectiveInfoButton").onClick.Invoke();
            TestGame.Frames(2);
            ObjectiveOverlayRewardUnlockView bonus = Field<ObjectiveOverlayRewardUnlockView>(
                Field<ObjectiveOverlayRewardPanel>(AMCore.Instance.UI.ObjectiveOverlayView, "rewardPanel"), "unlockView");
            Assert.True(bonus.gameObject.activeSelf);
            Assert.False(AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward);

            // After the ad, three frames are enough for the bonus to be marked unlocked and the
            // unlock button hidden.
            bonus.UnlockButton.onClick.Invoke();
            TestGame.Frames(3);
            Assert.True(AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward);
            Assert.False(bonus.UnlockButton.gameObject.activeSelf);
        }
    }

    [Fact]
    public void RewardedVideo_WithNoAdAvailable_NoVideoRewardIsOfferedOrGiven()
    {
        // Ads are switched off before the game is built, so it starts without ads; the finally
        // block turns them back on because the hook is static and later tests expect ads.
        SmartAdsTestHooks.SetAdsAvailable(false);
        try
        {
            using (new TestGame())
            {
                Assert.False(VideoAdHelper.IsAdAvailable());
                int shown = SmartAdsTestHooks.ShownAds.Count;
                // No airplane sale (it needs an ad), no objective bonus to unlock.
                AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp = 0;
                // With the used-sale timestamp cleared, a closed sale can only come from the
                // missing ad.
                Assert.False(AMCore.Instance.store.airplaneSaleManager.IsSaleAvailable());
                Field<Button>(AMCore.Instance.UI.HudView.ObjectiveView, "objectiveInfoButton").onClick.Invoke();
                TestGame.Frames(2);
                Assert.False(Field<ObjectiveOverlayRewardUnlockView>(
                    Field<ObjectiveOverlayRewardPanel>(AMCore.Instance.UI.ObjectiveOverlayView, "rewardPanel"), "unlockView").gameObject.activeSelf);
                Field<Button>(AMCore.Instance.UI.ObjectiveOverlayView, "closeButton").onClick.Invoke();

                // The free diamonds: the error popup; cancelling gives nothing and keeps the offer.
                Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "hardCurrencyShop").onClick.Invoke();
                TestGame.Frames(2);
                Button free = Field<Button>(AMCore.Instance.UI.SpecialShopView, "freeDiamondButton");
                // Without an ad, the free-diamond button opens a ConfirmActionPopup with the
                // localized Ads_Error text and no video plays.
                free.onClick.Invoke();
                TestGame.Frames(2);
                ConfirmActionPopup error = UnityEngine.Object.FindObjectOfType<ConfirmActionPopup>();
                Assert.Equal(DictionaryDeserializer.GetText("Ads_Error"), Field<Text>(error, "textField").text);
                Field<Button>(error, "cancelButton").onClick.Invoke();
                LetRewardsLand();
                Assert.True(free.interactable);
                Assert.Equal(0, AMCore.Instance.inventoryData.HardCurrency);
                // Cancelling leaves the button usable, the balance at 0 and the offer still open
                // for a later ad.
                Assert.True(AMCore.Instance.store.hardCurrencySaleManager.IsSaleAvailable());

                // The prize video: watching ends the view without a prize.
                InputFeed.PressKey(KeyCode.P);
                TestGame.Frames(1);
                InputFeed.ReleaseKey(KeyCode.P);
                PrizeVideoView view = AMCore.Instance.UI.PrizeVideoView;
                // The prize view's watch button also opens the error popup; after cancelling, the
                // view has closed, no airplane was given and no ad was counted as shown.
                Field<Button>(view, "watchButton").onClick.Invoke();
                TestGame.Frames(2);
                Field<Button>(UnityEngine.Object.FindObjectOfType<ConfirmActionPopup>(), "cancelButton").onClick.Invoke();
                LetRewardsLand();
                Assert.False(view.IsShowing);
                Assert.Empty(AMCore.Instance.inventoryData.Airplanes);
                Assert.Equal(shown, SmartAdsTestHooks.ShownAds.Count);
            }
        }
        finally
        {
            SmartAdsTestHooks.SetAdsAvailable(true);
        }
    }

    [Fact]
    public void HardCurrency_TooFewDiamondsSendToTheDiamondShop_WhereBoughtDiamondsPayForTheItem()
    {
        using (new TestGame())
        {
            InventoryData inventory = AMCore.Instance.inventoryData;
            // The path goes from the HUD's building inventory to its shop and then the packs tab;
            // the one item with a StoreItem is the pack, and it is sold for diamonds only.
            Field<Button>(AMCore.Instance.UI.HudView, "buildingInventoryButton").onClick.Invoke();
            TestGame.Frames(2);
            Field<Button>(AMCore.Instance.UI.BuildingInventoryView, "shopButton").onClick.Invoke();
            TestGame.Frames(2);
            Field<Button>(AMCore.Instance.UI.BuildingShopView, "PacksButton").onClick.Invoke();
            TestGame.Frames(2);
            BuildingShopPackItem pack = AMCore.Instance.UI.BuildingShopView.GetComponentsInChildren<BuildingShopPackItem>().Single(i => i.StoreItem != null);
            Assert.True(pack.StoreItem.OnlyAvailableForHardCurrency);
            BuyButton buyPack = Field<BuyButton>(pack, "buyButton");

            // With no diamonds the pack click buys nothing and opens GoToShopPopup; its button
            // closes it and opens the diamond shop.
            buyPack.OnClick.Invoke();
            TestGame.Frames(2);
            Assert.Empty(inventory.Buildings);
            GoToShopPopup goToShop = UnityEngine.Object.FindObjectOfType<GoToShopPopup>();
            Field<Button>(goToShop, "goToShopButton").onClick.Invoke();
            TestGame.Frames(2);
            Assert.False(goToShop);
            Assert.True(AMCore.Instance.UI.SpecialShopView.IsShowing);

            // After buying the 50 diamonds and closing the shop, twenty frames let the shop finish
            // closing before the same pack button is pressed again.
            GoogleIABTestHooks.SucceedNextPurchase();
            Field<Button>(Field<List<HardCurrencyShopItem>>(AMCore.Instance.UI.SpecialShopView, "itemList")[0], "buyButton").onClick.Invoke();
            TestGame.Frames(3);
            Field<Button>(AMCore.Instance.UI.SpecialShopView, "closeButton").onClick.Invoke();
            TestGame.Frames(20);
            buyPack.OnClick.Invoke();
            TestGame.Frames(2);
            // The pack's diamond price comes off the 50 bought ones, and the inventory gets the
            // pack's buildings in list order, as type strings.
            Assert.Equal(50 - pack.StoreItem.HardCurrencyPrice, inventory.HardCurrency);
            Assert.Equal(pack.StoreItem.BuildingPack_List.Select(b => b.type.ToString()).ToArray(), inventory.Buildings.ToArray());
        }
    }

    [Fact]
    public void AirplaneSale_AWatchedAdBuysThePlaneAtTheSalePrice_AndEndsTheSale()
    {
        using (new TestGame())
        {
            InventoryData inventory = AMCore.Instance.inventoryData;
            AirplaneSaleManager sale = AMCore.Instance.store.airplaneSaleManager;
            // The balance after the sale is checked as 10000 minus the sale price, so this test
            // expects the game to start with no coins.
            inventory.ChangeSoftCurrency(10000, false);
            // The last sale was used in an earlier window.
            inventory.LatestAirplaneSaleTimestamp = 0;
            Field<Button>(AMCore.Instance.UI.HudView, "airplaneInventoryButton").onClick.Invoke();
            TestGame.Frames(2);
            Field<Button>(AMCore.Instance.UI.InventoryView, "shopButton").onClick.Invoke();
            TestGame.Frames(2);
            AirplaneShopView shop = AMCore.Instance.UI.AirplaneShopView;
            // The card is found by reference to the very store item on sale; its range indexes the
            // tab names, 0 short, 1 medium and 2 long, and that tab is opened so the card is
            // shown.
            AEStoreItem plane = sale.GetItemOnSale();
            AirplaneShopItem card = Field<List<AirplaneShopItem>>(shop, "items").Single(i => i.StoreItem == plane);
            Field<Button>(shop, new[] { "ShortRangeButton", "MediumRangeButton", "LongRangeButton" }[(int)card.Range]).onClick.Invoke();
            TestGame.Frames(1);
            int salePrice = plane.SoftCurrencySalePrice;
            // While the sale runs, SoftCurrencyPrice equals the sale price, which is below the
            // default; after the purchase it is back at the default.
            Assert.Equal(salePrice, plane.SoftCurrencyPrice);
            Assert.True(salePrice < plane.DefaultSoftCurrencyPrice);
            int shown = SmartAdsTestHooks.ShownAds.Count;

            // The sale button opens an AdSalePopup; watching its ad counts one shown ad, charges
            // the sale price, adds the plane, closes the popup and ends the sale.
            Field<BuyButton>(card, "saleButton").OnClick.Invoke();
            TestGame.Frames(2);
            AdSalePopup popup = UnityEngine.Object.FindObjectOfType<AdSalePopup>();
            Field<Button>(popup, "watchButton").onClick.Invoke();
            TestGame.Frames(3);
            Assert.Equal(shown + 1, SmartAdsTestHooks.ShownAds.Count);
            Assert.Equal(10000 - salePrice, inventory.SoftCurrency);
            Assert.Equal(new[] { plane.Storeid }, inventory.Airplanes.ToArray());
            Assert.False(popup);
            Assert.False(sale.IsSaleAvailable());
            Assert.Equal(plane.DefaultSoftCurrencyPrice, plane.SoftCurrencyPrice);
        }
    }

    [Fact]
    public void Sales_ANewGameHoldsItsFirstAirplaneSaleBack_AndAUsedOfferStaysClosedAfterARestart()
    {
        using (TestGame game = new TestGame())
        {
            Assert.True(VideoAdHelper.IsAdAvailable());
            // At the first start an ad is available, yet no airplane sale is running or chosen,
            // while the free-diamond offer is open.
            Assert.False(AMCore.Instance.store.airplaneSaleManager.IsSaleAvailable());
            Assert.Null(AMCore.Instance.store.airplaneSaleManager.GetItemOnSale());
            Assert.True(AMCore.Instance.store.hardCurrencySaleManager.IsSaleAvailable());

            Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "hardCurrencyShop").onClick.Invoke();
            TestGame.Frames(2);
            Field<Button>(AMCore.Instance.UI.SpecialShopView, "freeDiamondButton").onClick.Invoke();
            LetRewardsLand();
            // Saved as the auto-save does, then started again.
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);
            game.Boot();
            // After the restart the 5 free diamonds come from the saved game, and the used offer
            // stays closed.
            Assert.Equal(5, AMCore.Instance.inventoryData.HardCurrency);
            Assert.False(AMCore.Instance.store.hardCurrencySaleManager.IsSaleAvailable());
        }
    }
}
