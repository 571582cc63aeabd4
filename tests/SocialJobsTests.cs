using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BackendStandIn;
using RALTAVEL.BlueSquare;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The social jobs from the start in GameScene, through the handlers that the game's buttons call: login and the
// login gift, gifts and requests, sharing, the landmark check-in. The sign-in is Gigya's stand-in (GigyaFeed), the server
// the backend stand-in, shared by all tests: each test's players have names of their own.
public class SocialJobsTests
{
	// --- the jobs -----------------------------------------------------------------------------------------------------

	[Fact]
	public void LoginRegistersTheNewPlayerLoadsFriendsAndPictureAndGivesTheLoginGift()
	{
		string player = Name("Ann"), friend = Name("Bob");
		using (var game = new TestGame())
		{
			GigyaFeed.SignInAs(player, Picture(4, 3));
			GigyaFeed.AddFriend(friend);
			ProfileSettingsTab profile = OpenSettings<ProfileSettingsTab>();
			Tap(Field<Button>(profile, "LoginButton"));
			LoggedIn(player);
			Until(() => Field<bool>(profile, "userPictureLoaded"));

			Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;
			Assert.True(gigya.isLoggedIn);
			Assert.Equal(GigyaFeed.UidOf(player), gigya.GetUserId());
			Assert.Contains(GigyaFeed.UidOf(player), Server.Users);
			Assert.Equal(friend, gigya.GetFriendNameFromId(GigyaFeed.UidOf(friend)));
			Assert.Equal(4, Field<RawImage>(profile, "ProfilePictureImage").texture.width);
			Assert.Equal(DictionaryDeserializer.GetText("LogoutButton"), Field<Button>(profile, "LoginButton").GetComponentInChildren<Text>().text);

			Assert.True(DalneRix.Instance.socialNetworkingManager.LoginGiftReceived);
			BackendServer.Transaction gift = Assert.Single(Received(player));
			Assert.Equal(Gigya.INVESTORS_ID, gift.SenderID);
			Assert.Equal("DH9B", gift.SID);
			Assert.Equal(3, gift.OutgoingAmount);
		}
	}

	[Fact]
	public void GiftAndRequestGoToTheFriendWhoAcceptsThem()
	{
		string ann = Name("Ann"), bob = Name("Bob");
		int price = 0;
		using (var game = new TestGame())
		{
			LogIn(ann, bob);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			// The login gift from the investors: three airplanes.
			GiftListItem loginGift = Assert.Single(Items(tab));
			Tap(Field<Button>(loginGift, "acceptButton"));
			Assert.Equal(DictionaryDeserializer.GetText("TradeResultPopup_Gift_Received_Succes"), Field<Text>(Result<TradeResultPopup>(), "textField").text);
			Assert.Equal(3, Owned("DH9B"));
			Assert.Empty(Items(tab));
			CloseResult();

			// Two of them to Bob, whose picture the friend list shows.
			ChooseAmountView amount = ChooseAirplane(tab, "giftButton", "DH9B");
			ChooseFriendListItem row = Assert.Single(Field<ChooseFriendView>(tab, "chooseFriendsView").Items);
			Assert.Equal(bob, row.NameText.text);
			Until(() => row.ProfileImage.sprite != null);
			Assert.Equal(6, row.ProfileImage.sprite.texture.width);
			Tap(Field<Button>(amount, "increaseButton"));
			Tap(Field<Button>(amount, "continueButton"));
			Assert.Equal(DictionaryDeserializer.GetText("TradeResultPopup_Gift_Sent_Succes"), Field<Text>(Result<TradeResultPopup>(), "textField").text);
			Assert.Equal(1, Owned("DH9B"));
			CloseResult();

			// And a request to Bob for one of the store's airplanes.
			Tap(Field<Button>(ChooseAirplane(tab, "requestButton", "FF18"), "continueButton"));
			Assert.Equal(DictionaryDeserializer.GetText("TradeResultPopup_Request_Sent_Succes"), Field<Text>(Result<TradeResultPopup>(), "textField").text);
			price = AMCore.Instance.store.library.GetAssetByStoreId("FF18").SoftCurrencyPrice;
		}

		// Bob, on his own device, finds both (and his own login gift) once he logs in.
		using (var game = new TestGame())
		{
			LogIn(bob, ann);
			// The trading manager's routine asks the backend every two minutes how many wait for him: the HUD shows it.
			TestGame.Frames(1, 120f);
			Until(() => Field<Text>(AMCore.Instance.UI.HudView.CurrencyView, "notifyAmount").text == "3");
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			List<GiftListItem> items = Items(tab);
			Assert.Equal(3, items.Count);
			GiftListItem gift = items.Single(i => i.Gift.fromUserName == ann && !i.Gift.isRequest);
			Assert.Single(items, i => i.Gift.fromUserName == ann && i.Gift.isRequest);

			Tap(Field<Button>(gift, "acceptButton"));
			CloseResult();
			Assert.Equal(2, Owned("DH9B"));

			// Ann's request: Bob pays for it. (The list shows anew: the request's row.)
			AMCore.Instance.inventoryData.ChangeSoftCurrency(price, false);
			int money = AMCore.Instance.inventoryData.SoftCurrency;
			Tap(Field<Button>(Items(tab).Single(i => i.Gift.isRequest), "acceptButton"));
			TestGame.Frames(2);
			Tap(Field<Button>(Field<ConfirmRequestView>(tab, "confirmRequestview"), "buyButton"));
			CloseResult();
			Assert.Equal(money - price, AMCore.Instance.inventoryData.SoftCurrency);
			Assert.Single(Items(tab));
			Assert.All(Received(bob).Where(t => t.SenderID == GigyaFeed.UidOf(ann)), t => Assert.Equal(BackendServer.Accepted, t.Status));
		}
	}

	[Fact]
	public void WhatAFriendSendsForARequestReachesTheOneWhoAskedADeclinedRequestNothing()
	{
		string ann = Name("Ann"), bob = Name("Bob");
		using (var game = new TestGame())
		{
			LogIn(ann, bob);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			foreach (string airplane in new[] { "FF18", "DC3" })
			{
				Tap(Field<Button>(ChooseAirplane(tab, "requestButton", airplane), "continueButton"));
				CloseResult();
			}
		}
		// Bob buys the FF18 for Ann and declines the DC3.
		using (var game = new TestGame())
		{
			LogIn(bob, ann);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			AMCore.Instance.inventoryData.ChangeSoftCurrency(AMCore.Instance.store.library.GetAssetByStoreId("FF18").SoftCurrencyPrice, false);
			Tap(Field<Button>(Items(tab).Single(i => i.Gift.isRequest && i.Gift.storeKey == "FF18"), "acceptButton"));
			TestGame.Frames(2);
			Tap(Field<Button>(Field<ConfirmRequestView>(tab, "confirmRequestview"), "buyButton"));
			CloseResult();
			Tap(Field<Button>(Items(tab).Single(i => i.Gift.isRequest), "removeButton"));
			Until(() => Received(bob).All(t => t.Status != BackendServer.Pending || t.SenderID != GigyaFeed.UidOf(ann)));
		}
		// Ann finds the FF18 from Bob, and only that, and takes it into her hangar.
		using (var game = new TestGame())
		{
			LogIn(ann, bob);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			GiftListItem gift = Assert.Single(Items(tab), i => i.Gift.fromUserName == bob);
			Assert.False(gift.Gift.isRequest);
			Assert.Equal("FF18", gift.Gift.storeKey);
			Tap(Field<Button>(gift, "acceptButton"));
			Assert.Equal(DictionaryDeserializer.GetText("TradeResultPopup_Gift_Received_Succes"), Field<Text>(Result<TradeResultPopup>(), "textField").text);
			Assert.Equal(1, Owned("FF18"));
		}
	}

	[Fact]
	public void SharingAnAchievementPostsOnTheWallAndShowsTheResult()
	{
		string player = Name("Ann");
		using (var game = new TestGame())
		{
			LogIn(player);
			Achievement achievement = AchievementContent.achievements.First(a => a.LocalIdentifier == "beachParty");
			ShareResultPopup result = ShareAchievement("Look at this");

			GigyaFeed.WallPost post = Assert.Single(GigyaFeed.WallPosts);
			Assert.Equal(player, post.Player);
			Assert.Equal(achievement.Title, post.Title);
			Assert.Equal("Look at this", post.UserMessage);
			Assert.Equal(achievement.OnlineImageLocation, post.MediaSource);
			Assert.Equal(DictionaryDeserializer.GetText("ShareResultPopup_Succes"), Field<Text>(result, "textField").text);
			Assert.True(Field<Button>(result, "button").interactable);
		}
	}

	[Fact]
	public void CheckingInNearALandmarkGivesItsCityOnceAndKeepsTheCheckin()
	{
		using (var game = new TestGame())
		{
			AirportWO london = AMCore.Instance.worldData.airports.Single(a => a.Key == "LON");
			Assert.False(london.Owned);
			InputFeed.SetLocation(51.50f, -0.12f);
			CheckinPopup popup = Checkin();
			Assert.True(Field<GameObject>(popup, "succesfulGameObject").activeSelf);
			Tap(Field<Button>(popup, "checkinButton"));
			TestGame.Frames(2);

			Assert.True(london.Owned);
			Assert.True(london.UnlockedByCheckin);
			Assert.False(AMCore.Instance.UI.SettingsView.gameObject.activeSelf);
			Assert.Contains(BlueSquareHelper.LoadCheckins().checkins, c => c.landmarkKey == "LON");

			// The next time there: no second reward.
			popup = Checkin();
			Assert.True(Field<GameObject>(popup, "failedGameObject").activeSelf);
			Assert.False(Field<GameObject>(popup, "succesfulGameObject").activeSelf);
			Assert.Equal(1, DalneRix.Instance.blueSquareManager.GetCheckins().Count(c => c.landmarkKey == "LON"));
		}
	}

	// --- the rules they rest on ---------------------------------------------------------------------------------------

	[Fact]
	public void TheLoginGiftIsGivenOnceEvenInANewGame()
	{
		string player = Name("Ann");
		using (var game = new TestGame())
		{
			LogIn(player);
			LogOut();
			LogIn(player);
			Assert.True(DalneRix.Instance.socialNetworkingManager.LoginGiftReceived);
			DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);
			game.Boot();
			Assert.True(DalneRix.Instance.socialNetworkingManager.LoginGiftReceived);
		}
		// A new game, with the player still signed in on the device (the start's setting): the auto-login at the start
		// signs them in; the new game forgets that the gift was received, but the server knows.
		Environment.SetEnvironmentVariable("SOCIAL_LOGIN", player);
		try
		{
			// The server's answer comes while the game starts: heard from the first frame on.
			bool refused = false;
			Action hear = null;
			hear = () => { Host.FrameUpdate -= hear; AMCore.Instance.BackendClient.OnGiftItemFailed.AddOnce(e => refused = true); };
			Host.FrameUpdate += hear;
			using (var game = new TestGame())
			{
				Until(() => refused);
				Assert.Equal(GigyaFeed.UidOf(player), DalneRix.Instance.socialNetworkingManager.Gigya.GetUserId());
				Assert.False(DalneRix.Instance.socialNetworkingManager.LoginGiftReceived);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("SOCIAL_LOGIN", null);
		}
		Assert.Single(Received(player));
	}

	[Fact]
	public void WithoutLoginGiftsAskToLogInFirst()
	{
		using (var game = new TestGame())
		{
			// The player closes the login dialog.
			ProfileSettingsTab profile = OpenSettings<ProfileSettingsTab>();
			Tap(Field<Button>(profile, "LoginButton"));
			Until(() => Field<Button>(profile, "LoginButton").interactable);
			Assert.False(DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn);
			Assert.Equal(DictionaryDeserializer.GetText("LoginButton"), Field<Button>(profile, "LoginButton").GetComponentInChildren<Text>().text);

			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			Tap(Field<Button>(tab, "giftButton"));
			TestGame.Frames(2);
			Assert.False(Field<ChooseFriendView>(tab, "chooseFriendsView").gameObject.activeSelf);
			ConfirmActionPopup ask = Top<ConfirmActionPopup>();
			Assert.Equal(DictionaryDeserializer.GetText("Settings_Gift_GiftNotLoggedIn"), Field<Text>(ask, "textField").text);

			string player = Name("Ann");
			GigyaFeed.SignInAs(player);
			Tap(Field<Button>(ask, "button"));
			LoggedIn(player);
		}
	}

	[Fact]
	public void ADeclinedGiftOrOneHandledElsewhereAddsNothing()
	{
		string ann = Name("Ann");
		using (var game = new TestGame())
		{
			LogIn(ann);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			GiftListItem loginGift = Assert.Single(Items(tab));

			// Handled on another device meanwhile: accepting it fails, and it stays in the list.
			Server.Transactions.Single(t => t.ID == loginGift.Gift.transactionId).Status = BackendServer.Accepted;
			Tap(Field<Button>(loginGift, "acceptButton"));
			Assert.Equal(DictionaryDeserializer.GetText("TradeResultPopup_Gift_Received_Error"), Field<Text>(Result<TradeResultPopup>(), "textField").text);
			Assert.Equal(0, Owned("DH9B"));
			Assert.Same(loginGift, Assert.Single(Items(tab)));
			CloseResult();

			Server.Transactions.Single(t => t.ID == loginGift.Gift.transactionId).Status = BackendServer.Pending;
			Tap(Field<Button>(loginGift, "removeButton"));
			Until(() => Server.Transactions.Single(t => t.ID == loginGift.Gift.transactionId).Status == BackendServer.Declined);
			Assert.Empty(Items(tab));
			Assert.Equal(0, Owned("DH9B"));
		}
	}

	[Fact]
	public void AmountsStayWithinWhatThePlayerOwnsOrCanPay()
	{
		string ann = Name("Ann"), bob = Name("Bob");
		using (var game = new TestGame())
		{
			LogIn(ann, bob);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			Tap(Field<Button>(Assert.Single(Items(tab)), "acceptButton"));
			CloseResult();

			// A gift: from one up to the three owned.
			ChooseAmountView amount = ChooseAirplane(tab, "giftButton", "DH9B");
			for (int i = 0; i < 5; i++) Tap(Field<Button>(amount, "increaseButton"));
			Assert.Equal("3", Field<Text>(amount, "amountText").text);
			for (int i = 0; i < 5; i++) Tap(Field<Button>(amount, "decreaseButton"));
			Assert.Equal("1", Field<Text>(amount, "amountText").text);
			Tap(Field<Button>(amount, "cancelButton"));

			// A request: up to ten of anything in the store.
			amount = ChooseAirplane(tab, "requestButton", "DC3");
			for (int i = 0; i < 12; i++) Tap(Field<Button>(amount, "increaseButton"));
			Assert.Equal("10", Field<Text>(amount, "amountText").text);
			Tap(Field<Button>(amount, "continueButton"));
			CloseResult();
		}
		// Bob can buy what Ann asks for only with the money for all ten.
		using (var game = new TestGame())
		{
			LogIn(bob, ann);
			GiftSettingsTab tab = OpenSettings<GiftSettingsTab>();
			Tap(Field<Button>(Items(tab).Single(i => i.Gift.isRequest), "acceptButton"));
			TestGame.Frames(2);
			ConfirmRequestView confirm = Field<ConfirmRequestView>(tab, "confirmRequestview");
			int cost = 10 * AMCore.Instance.store.library.GetAssetByStoreId("DC3").SoftCurrencyPrice;
			AMCore.Instance.inventoryData.ChangeSoftCurrency(cost - 1 - AMCore.Instance.inventoryData.SoftCurrency, false);
			TestGame.Frames(2);
			Assert.False(Field<Button>(confirm, "buyButton").interactable);
			AMCore.Instance.inventoryData.ChangeSoftCurrency(1, false);
			TestGame.Frames(2);
			Tap(Field<Button>(confirm, "buyButton"));
			CloseResult();
			Assert.Equal(0, AMCore.Instance.inventoryData.SoftCurrency);
		}
	}

	[Fact]
	public void ShareFailuresShowTheirReasonAndOnlySomeOfferToTryAgain()
	{
		using (var game = new TestGame())
		{
			// Not logged in: asked to log in, nothing posted.
			ShareBadge();
			ConfirmActionPopup ask = Top<ConfirmActionPopup>();
			Assert.Equal(DictionaryDeserializer.GetText("SharingPopup_NotLoggedIn"), Field<Text>(ask, "textField").text);
			Tap(Field<Button>(ask, "cancelButton"));
			TestGame.Frames(2);

			LogIn(Name("Ann"));
			GigyaFeed.FailNextWallPost(403024, "Duplicate status");
			ShareResultPopup result = ShareAchievement("Again");
			Assert.Equal(DictionaryDeserializer.GetText("ShareResultPopup_Error_Duplicate"), Field<Text>(result, "textField").text);
			Assert.Same(result, Top<BasePopup>());
			Tap(Field<Button>(result, "button"));
			TestGame.Frames(2);

			// Any other error offers to try again, which posts it.
			GigyaFeed.FailNextWallPost(500001, "General server error");
			ShareAchievement("Hello");
			ConfirmActionPopup retry = Top<ConfirmActionPopup>();
			Assert.Equal(DictionaryDeserializer.GetText("OopsSomethingWentWrong"), Field<Text>(retry, "textField").text);
			Assert.Empty(GigyaFeed.WallPosts);
			Tap(Field<Button>(retry, "button"));
			Assert.Equal(DictionaryDeserializer.GetText("ShareResultPopup_Succes"), Field<Text>(Result<ShareResultPopup>(), "textField").text);
			Assert.Equal("Hello", Assert.Single(GigyaFeed.WallPosts).UserMessage);
		}
	}

	[Fact]
	public void NoCheckinWithoutALocationFarFromLandmarksOrWithASpoofingApp()
	{
		using (var game = new TestGame())
		{
			// The location is off, or never found.
			InputFeed.SetLocationEnabled(false);
			Assert.True(Field<GameObject>(Checkin(), "failedGameObject").activeSelf);
			InputFeed.SetLocationEnabled(true);
			CheckinPopup popup = Checkin();
			Assert.True(Field<GameObject>(popup, "inProgressGameObject").activeSelf);
			TestGame.Frames(2, 10f);
			Assert.Equal(BlueSquareLocationStatus.timeout, DalneRix.Instance.blueSquareManager.status);
			Assert.True(Field<GameObject>(popup, "failedGameObject").activeSelf);

			InputFeed.SetLocation(0f, 0f);
			Assert.Equal(DictionaryDeserializer.GetText("Settings_Checkin_Failed"), Field<Text>(Checkin(), "failedText").text);

			// Near London, but with an app that fakes the location installed (one that only detects such apps is fine).
			InputFeed.SetLocation(51.50f, -0.12f);
			InstalledApps.Install("Fake GPS Detector");
			Assert.True(Field<GameObject>(Checkin(), "succesfulGameObject").activeSelf);
			InstalledApps.Install("Fake GPS Pro");
			Assert.True(Field<GameObject>(Checkin(), "failedGameObject").activeSelf);
			Assert.Equal(BlueSquareLocationStatus.spoofed, DalneRix.Instance.blueSquareManager.status);
			Assert.Empty(DalneRix.Instance.blueSquareManager.GetCheckins());
		}
	}

	// --- helpers ------------------------------------------------------------------------------------------------------

	static BackendServer Server { get { return BackendServer.Start(Encryption.EncryptData, Encryption.DecryptData); } }

	static string Name(string name) { return name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8); }

	static List<BackendServer.Transaction> Received(string player)
	{
		lock (Server) return Server.Transactions.Where(t => t.RecipientID == GigyaFeed.UidOf(player)).ToList();
	}

	// Runs frames until done (the backend and the pictures answer in real time), for at most ten seconds.
	static void Until(Func<bool> done)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			TestGame.Frames(1);
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(done(), "not done in time");
	}

	static int Owned(string airplane) { return AMCore.Instance.inventoryData.Airplanes.Count(a => a == airplane); }

	// A profile picture: a PNG file (its header says the size).
	static string Picture(int width, int height)
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
		string file = Path.Combine(Host.PersistentDataPath, "picture-" + width + "x" + height + ".png");
		File.WriteAllBytes(file, png);
		return new Uri(file).AbsoluteUri;
	}

	// The HUD's menu button opens the settings; then the tab's button.
	static T OpenSettings<T>() where T : BaseSettingsTab
	{
		SettingsView settings = AMCore.Instance.UI.SettingsView;
		if (!settings.gameObject.activeSelf)
		{
			TestGame.Frames(2);
			Tap(Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "menuButton"));
			TestGame.Frames(2);
		}
		T tab = settings.GetComponentsInChildren<T>(true).Single();
		if (settings.currentTab != tab)
		{
			Tap(Field<Button>(tab.Button, "buttonComponent"));
			TestGame.Frames(2);
		}
		// The gift tab asks the backend for the player's gifts and requests.
		SocialTradingManager trading = DalneRix.Instance.socialNetworkingManager.socialTradingManager;
		Until(() => !Field<bool>(trading, "checkingTransactions"));
		return tab;
	}

	// Logs in through the profile tab as the player, whose friends play too.
	static void LogIn(string player, params string[] friends)
	{
		GigyaFeed.SignInAs(player, Picture(6, 5));
		foreach (string friend in friends) GigyaFeed.AddFriend(friend, Picture(6, 5));
		Tap(Field<Button>(OpenSettings<ProfileSettingsTab>(), "LoginButton"));
		LoggedIn(player);
	}

	// Waits for the login as the player, the friends, and the login gift's answer.
	static void LoggedIn(string player)
	{
		bool giftAnswered = false;
		AMCore.Instance.BackendClient.OnGiftItemComplete.AddOnce(() => giftAnswered = true);
		AMCore.Instance.BackendClient.OnGiftItemFailed.AddOnce(e => giftAnswered = true);
		Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;
		Until(() => gigya.GetUserId() == GigyaFeed.UidOf(player) && gigya.friends != null && !gigya.IsActiveCall(GigyaEventTypes.GetFriends)
			&& (giftAnswered || DalneRix.Instance.socialNetworkingManager.LoginGiftReceived));
	}

	static void LogOut()
	{
		Button button = Field<Button>(OpenSettings<ProfileSettingsTab>(), "LoginButton");
		Tap(button);
		Until(() => button.interactable);
		Assert.False(DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn);
	}

	// From the gift tab's gift or request button to the amount, for Bob (the only friend) and the airplane.
	static ChooseAmountView ChooseAirplane(GiftSettingsTab tab, string button, string airplane)
	{
		Tap(Field<Button>(tab, button));
		TestGame.Frames(10);
		Tap(Field<Button>(Field<ChooseFriendView>(tab, "chooseFriendsView").Items.Single(), "chooseButton"));
		TestGame.Frames(2);
		ChooseGiftAirplaneListItem item = Field<ChooseGiftAirplaneList>(Field<ChooseGiftView>(tab, "chooseGiftView"), "airplaneList").Items
			.Single(i => Field<Text>(i, "nameText").text.Contains(DictionaryDeserializer.GetText("AirplaneName_" + airplane)));
		Tap(Field<Button>(item, "giftButton"));
		return Field<ChooseAmountView>(tab, "chooseAmountView");
	}

	static List<GiftListItem> Items(GiftSettingsTab tab) { return Field<List<GiftListItem>>(tab, "items"); }

	static List<BasePopup> Popups() { return Field<List<BasePopup>>(AMCore.Instance.UI.PopupContainerView, "openPopups"); }

	static T Top<T>() where T : BasePopup { return Assert.IsAssignableFrom<T>(Popups().Last()); }

	// The result popup on top, once the result is in (its button turns on).
	static T Result<T>() where T : BasePopup
	{
		TestGame.Frames(1);
		Until(() => Field<Button>(Top<T>(), "button").interactable);
		return Top<T>();
	}

	// The trade result's OK.
	static void CloseResult()
	{
		Tap(Field<Button>(Result<TradeResultPopup>(), "button"));
		TestGame.Frames(2);
	}

	// The achievement badge that the score manager shows, tapped, and its share button.
	static void ShareBadge()
	{
		AchievementView view = AMCore.Instance.UI.AchievementView;
		view.Show("beachParty");
		TestGame.Frames(60);
		Tap(Field<Button>(view, "itemButton"));
		Tap(Field<Button>(Top<ShareAchievementPopup>(), "shareButton"));
		TestGame.Frames(2);
	}

	// Shares the achievement with a message; the result popup once the answer is in.
	static ShareResultPopup ShareAchievement(string message)
	{
		ShareBadge();
		ShareAchievementFollowupPopup followup = Top<ShareAchievementFollowupPopup>();
		Field<Text>(followup, "messageText").text = message;
		Tap(Field<Button>(followup, "shareButton"));
		TestGame.Frames(1);
		ShareResultPopup result = Popups().OfType<ShareResultPopup>().Single();
		Until(() => Field<Button>(result, "button").interactable);
		return result;
	}

	// The profile tab's check-in button (after closing the check-in popup left open); the popup once the location is in.
	static CheckinPopup Checkin()
	{
		foreach (CheckinPopup open in Popups().OfType<CheckinPopup>().ToList()) Tap(Field<Button>(open, "cancelButton"));
		Tap(Field<Button>(OpenSettings<ProfileSettingsTab>(), "checkinButton"));
		TestGame.Frames(5);
		return Top<CheckinPopup>();
	}
}
