/*
 * Checks saving and loading through the running game: values are changed in the live AMCore data,
 * then a save is set off by a direct call, by elapsed frames, or by the host pausing, losing focus
 * or quitting. The result is read back either from the resume save's metadata on disk through
 * SavedMoney, or by calling Boot and inspecting the newly loaded game. Cloud tests give
 * CloudStandIn a player name so sign-in succeeds, read the uploaded game through CloudVariables,
 * and clear the name in finally because it is static. The last tests call the package serializers,
 * the encryption helpers and the backup fallback directly.
 */
using System;
using System.IO;
using System.Linq;
using CloudOnce;
using JalteVex.Garvavik;
using RALTAVEL.BlueSquare;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Local save and load, autosave and quit, the package serializers and encryption helpers, cloud save.
public class SaveJobsTests
{
	/// <summary>
	/// The resume key is also the file name in the game folder; its metadata file appends _MetaData
	/// to it.
	/// </summary>
	static readonly string Resume = SaveGameManager.SavePackageKey_Resume;

	/// <summary>
	/// The manager is read through DalneRix.Instance on every use rather than cached, so after Boot
	/// the new start's manager is the one used.
	/// </summary>
	static SaveGameManager Saves { get { return DalneRix.Instance.saveGameManager; } }

	// The money in the resume save on disk, as the game reads it back (its metadata).
	static int SavedMoney()
	{
		// Only the metadata is read, so this reports what the last write of the resume save
		// recorded without loading the game.
		return Saves.GetSaveGameMetaData(Resume).SoftCurrency;
	}

	// --- jobs --------------------------------------------------------------------------------------------------

	[Fact]
	public void ManualSaveThenANewStartBringsTheWorldBack()
	{
		using (var game = new TestGame())
		{
			WorldData world = AMCore.Instance.worldData;
			InventoryData inventory = AMCore.Instance.inventoryData;
			inventory.ChangeSoftCurrency(4321, false);
			inventory.AddHardCurrency(7, false);
			inventory.AddAirport("PAR");
			inventory.AddAirplane("FF18");
			// Connections are added on each airport by hand; AMS to LON is marked primary with 3
			// points, so the reload can be checked per direction.
			world.GetAirportByKey("AMS").Connections.Add(new ConnectionData("AMS", "LON") { PopularityPoints = 3, isPrimairy = true });
			world.GetAirportByKey("LON").Connections.Add(new ConnectionData("LON", "AMS") { PopularityPoints = 2 });
			// A plane at AMS with destinations AMS and then LON, the objective's spending and a
			// running flight cover parts of the save beyond the inventory.
			AirplaneWO plane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO("DH9B");
			plane.CurrentAirportKey = "AMS";
			AirplanesStateHelper.AddAirplaneDestination(plane, "AMS");
			AirplanesStateHelper.AddAirplaneDestination(plane, "LON");
			AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend = 77;
			AMCore.Instance.historyManager.historyData.currentFlights.Add(new FlightData { airplaneId = plane.ID, airplaneKey = "DH9B", startAirport = "AMS", destinationAirport = "LON", amountOfPassengers = 3 });
			GameTime.SetGlobalGameTime(5000f);
			// Each airport becomes its key, a star if owned and its destination keys, so the whole
			// map compares as one array after loading.
			string[] airports = world.airports.Select(a => a.Key + (a.Owned ? "*" : "") + ":" + string.Join("/", a.GetDestinationKeys())).ToArray();
			int money = inventory.SoftCurrency, hard = inventory.HardCurrency;
			// The save game id has to survive the restart unchanged.
			string id = PlayerPrefs.GetString("SaveGameID");

			Saves.startSaveGame(); // the settings' save button
			TestGame.Frames(3);
			// A manual save writes the resume save, its metadata, and a backup pair; all four
			// files must exist in the game's folder.
			foreach (string file in new[] { Resume, Resume + "_MetaData", "saveGame_Backup", "saveGame_Backup_MetaData" })
				Assert.True(File.Exists(Path.Combine(game.Folder, file)), file);

			game.Boot(); // the start again: the saved game is resumed
			world = AMCore.Instance.worldData;
			inventory = AMCore.Instance.inventoryData;
			Assert.Equal(airports, world.airports.Select(a => a.Key + (a.Owned ? "*" : "") + ":" + string.Join("/", a.GetDestinationKeys())).ToArray());
			Assert.Equal(3, world.GetAirportByKey("AMS").GetConnectionByDestinationKey("LON").PopularityPoints);
			AirplaneWO loaded = Assert.Single(world.airplanes);
			// Key, current airport and destinations form one sequence: DH9B at AMS heading to AMS
			// and then LON.
			Assert.Equal(new[] { "DH9B", "AMS", "AMS", "LON" }, new[] { loaded.Key, loaded.CurrentAirportKey }.Concat(loaded.DestinationKeys));
			Assert.Equal(new[] { "FF18" }, inventory.Airplanes);
			Assert.Equal(money, inventory.SoftCurrency);
			Assert.Equal(hard, inventory.HardCurrency);
			Assert.Equal(77, AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend);
			FlightData flight = Assert.Single(AMCore.Instance.historyManager.historyData.currentFlights);
			Assert.Equal(new object[] { "DH9B", "AMS", "LON", 3 }, new object[] { flight.airplaneKey, flight.startAirport, flight.destinationAirport, flight.amountOfPassengers });
			Assert.Equal(id, PlayerPrefs.GetString("SaveGameID"));
			Assert.InRange(GameTime.GlobalGameTime, 5000f, 5050f); // the clock runs on while the game loads
		}
	}

	[Fact]
	public void AutosaveSavesAtItsIntervalAndQuittingSaves()
	{
		using (var game = new TestGame())
		{
			int before = SavedMoney();
			AMCore.Instance.inventoryData.ChangeSoftCurrency(500, false);
			// One 200 s frame, then three frames for a save to run; 200 s is under the 300 s
			// interval, so the disk still holds the old money.
			TestGame.Frames(1, 200f);
			TestGame.Frames(3);
			Assert.Equal(before, SavedMoney()); // the interval (300 s) has not passed
			// Another 101 s makes 301 s, past the interval, so the autosave writes the 500 added.
			TestGame.Frames(1, 101f);
			TestGame.Frames(3);
			Assert.Equal(before + 500, SavedMoney());
			Assert.False(GameTime.IsPaused); // paused for the save only

			// Quitting saves only once the tutorial is done, so it is marked finished first; the
			// extra 1 coin shows the quit save ran.
			AMCore.Instance.inventoryData.HasFinishedTutorial = true;
			AMCore.Instance.inventoryData.ChangeSoftCurrency(1, false);
			UnityEngine.StandIn.Host.Quit();
			Assert.Equal(before + 501, SavedMoney());
		}
	}

	// Another device plays signed in, so its game goes to the cloud; its cloud storage is copied into folder (the
	// same account). Returns that game's id.
	static string PlayOnAnotherDevice(int money, string folder)
	{
		using (var deviceA = new TestGame())
		{
			TestGame.Frames(5); // signed in: the new game went to the cloud
			AMCore.Instance.inventoryData.ChangeSoftCurrency(money, false);
			Saves.SaveGameToStorage(Resume, "Manual"); // a local save checks the cloud game, then uploads it
			TestGame.Frames(5);
			// The storage file is copied into the other game's folder under its own file name
			// before deviceA is disposed; the id returned is deviceA's game id.
			string cloud = Path.Combine(folder, Path.GetFileName(CloudStandIn.StorageFile));
			Directory.CreateDirectory(folder);
			File.Copy(CloudStandIn.StorageFile, cloud);
			return PlayerPrefs.GetString("SaveGameID");
		}
	}

	[Fact]
	public void ACloudGameFromAnotherDeviceIsOfferedAndChoosingItResumesIt()
	{
		CloudStandIn.PlayerName = "player";
		try
		{
			// Built with false and booted only after the other device's cloud file is in its
			// folder.
			using (var game = new TestGame(false))
			{
				string cloudId = PlayOnAnotherDevice(4321, game.Folder);
				game.Boot(); // a new game here, with its own id
				string localId = PlayerPrefs.GetString("SaveGameID");
				Assert.NotEqual(cloudId, localId);
				TestGame.Frames(5); // signed in, the cloud game loaded: a conflict

				CloudSaveConflictPopup popup = UnityEngine.Object.FindObjectOfType<CloudSaveConflictPopup>();
				Assert.NotNull(popup);
				SaveGameView local = Field<SaveGameView>(popup, "localSaveGameView"), cloud = Field<SaveGameView>(popup, "cloudSaveGameView");
				Assert.NotSame(local, cloud);
				// The cloud view shows 4321 with a thousands separator, as 4,321; the fresh local
				// game shows 0.
				Assert.Equal("4,321", Field<Text>(cloud, "softCurrencyText").text);
				Assert.Equal("0", Field<Text>(local, "softCurrencyText").text);

				// Choosing the cloud view and confirming loads that game, which takes the cloud
				// game's id as its own.
				Field<Button>(cloud, "chooseButton").onClick.Invoke();
				Field<Button>(popup, "confirmButton").onClick.Invoke();
				TestGame.RunToGameScene();
				Assert.Equal(4321, AMCore.Instance.inventoryData.SoftCurrency);
				Assert.Equal(cloudId, PlayerPrefs.GetString("SaveGameID"));
				Assert.False(popup);
			}
		}
		finally
		{
			CloudStandIn.PlayerName = null;
		}
	}

	// --- rules and error paths ---------------------------------------------------------------------------------

	[Fact]
	public void AutosaveOffSkipsTheIntervalsSave()
	{
		using (var game = new TestGame())
		{
			int before = SavedMoney();
			AMCore.Instance.inventoryData.ChangeSoftCurrency(500, false);
			// With autosave off, 301 s passes without a save; the finally block turns it back on,
			// and the next 301 s then writes the 500.
			Settings.SetData(Settings.AutoSaveKey, false);
			try
			{
				TestGame.Frames(1, 301f);
				TestGame.Frames(3);
				Assert.Equal(before, SavedMoney());
			}
			finally
			{
				Settings.SetData(Settings.AutoSaveKey, true);
			}
			TestGame.Frames(1, 301f);
			TestGame.Frames(3);
			Assert.Equal(before + 500, SavedMoney());
		}
	}

	[Fact]
	public void QuitPauseAndFocusLossSaveOnlyOnceTheTutorialIsDone()
	{
		using (var game = new TestGame())
		{
			InventoryData inventory = AMCore.Instance.inventoryData;
			int before = SavedMoney();
			inventory.ChangeSoftCurrency(10, false);
			// Before the tutorial is finished, neither a pause nor a focus loss saves.
			UnityEngine.StandIn.Host.Pause(true);
			UnityEngine.StandIn.Host.Focus(false);
			Assert.Equal(before, SavedMoney());

			inventory.HasFinishedTutorial = true;
			// Unpausing and regaining focus don't save; a pause and then a focus loss each save,
			// and each adds the 10 coins changed since the last save.
			UnityEngine.StandIn.Host.Pause(false);
			UnityEngine.StandIn.Host.Focus(true);
			Assert.Equal(before, SavedMoney());
			UnityEngine.StandIn.Host.Pause(true);
			Assert.Equal(before + 10, SavedMoney());
			inventory.ChangeSoftCurrency(10, false);
			UnityEngine.StandIn.Host.Focus(false);
			Assert.Equal(before + 20, SavedMoney());

			// With the tutorial unfinished again, quitting skips the save, so the disk stays at 20
			// over the start.
			inventory.HasFinishedTutorial = false;
			inventory.ChangeSoftCurrency(10, false);
			UnityEngine.StandIn.Host.Quit();
			Assert.Equal(before + 20, SavedMoney());
		}
	}

	// The cloud game's metadata as the game decodes it (Base64 of the metadata file).
	static SaveGameMetaData CloudMeta()
	{
		// CloudSaveMetaString is Base64; its bytes are turned into text with Encoding.Default and
		// then handed to UnpackMetaData.
		return Saves.UnpackMetaData(System.Text.Encoding.Default.GetString(Convert.FromBase64String(CloudVariables.CloudSaveMetaString)));
	}

	[Fact]
	public void ANewLocalGameConflictsWithTheCloudAndChoosingLocalUploadsIt()
	{
		CloudStandIn.PlayerName = "player";
		try
		{
			using (var game = new TestGame())
			{
				TestGame.Frames(5);
				string first = PlayerPrefs.GetString("SaveGameID");
				Assert.Equal(first, CloudMeta().SaveGameID); // same game: no conflict, the local one went up
				Assert.Null(UnityEngine.Object.FindObjectOfType<CloudSaveConflictPopup>());

				Saves.CreateNewSaveMeta(); // a new game id, as a new game gets
				AMCore.Instance.inventoryData.ChangeSoftCurrency(55, false);
				Saves.SaveGameToStorage(Resume, "Manual");
				TestGame.Frames(3);
				CloudSaveConflictPopup popup = UnityEngine.Object.FindObjectOfType<CloudSaveConflictPopup>();
				Assert.NotNull(popup);
				Assert.Equal(first, CloudMeta().SaveGameID); // nothing uploaded while the player chooses

				// Choosing local uploads it: the cloud now holds the current id, not the first
				// one, with 55 coins, and the local game keeps its 55.
				Field<Button>(Field<SaveGameView>(popup, "localSaveGameView"), "chooseButton").onClick.Invoke();
				Field<Button>(popup, "confirmButton").onClick.Invoke();
				TestGame.Frames(3);
				Assert.False(popup);
				Assert.Equal(PlayerPrefs.GetString("SaveGameID"), CloudMeta().SaveGameID);
				Assert.NotEqual(first, CloudMeta().SaveGameID);
				Assert.Equal(55, CloudMeta().SoftCurrency);
				Assert.Equal(55, AMCore.Instance.inventoryData.SoftCurrency);
			}
		}
		finally
		{
			CloudStandIn.PlayerName = null;
		}
	}

	[Fact]
	public void WithNoLocalSaveYetTheCloudGameIsOfferedBesideTheRunningOneAndChoosingItResumesIt()
	{
		CloudStandIn.PlayerName = "player";
		try
		{
			using (var game = new TestGame())
			{
				TestGame.Frames(5);
				string cloudId = PlayerPrefs.GetString("SaveGameID");
				Saves.CreateNewSaveMeta(); // a new game that has not been saved here yet
				AMCore.Instance.inventoryData.ChangeSoftCurrency(55, false);
				// Deleting the local metadata makes this game look never saved; CheckCloudGame
				// then offers the cloud game beside the running one, which shows its unsaved 55.
				File.Delete(Path.Combine(Application.persistentDataPath, Resume + SaveGameManager.MetaDataSuffix));
				Saves.CheckCloudGame();
				TestGame.Frames(3);

				CloudSaveConflictPopup popup = UnityEngine.Object.FindObjectOfType<CloudSaveConflictPopup>();
				Assert.NotNull(popup);
				Assert.Equal("55", Field<Text>(Field<SaveGameView>(popup, "localSaveGameView"), "softCurrencyText").text);
				Field<Button>(Field<SaveGameView>(popup, "cloudSaveGameView"), "chooseButton").onClick.Invoke();
				Field<Button>(popup, "confirmButton").onClick.Invoke();
				TestGame.RunToGameScene();
				Assert.Equal(cloudId, PlayerPrefs.GetString("SaveGameID"));
				// Choosing the cloud brings back the first game's id and its 0 coins.
				Assert.Equal(0, AMCore.Instance.inventoryData.SoftCurrency);
			}
		}
		finally
		{
			CloudStandIn.PlayerName = null;
		}
	}

	[Fact]
	public void TheCloudIsLeftAloneOnCellularAndAfterAFailedSignIn()
	{
		try
		{
			using (var game = new TestGame()) // no account: the sign-in fails and auto sign-in is turned off
			{
				TestGame.Frames(3);
				CloudStandIn.PlayerName = "player";
				game.Boot();
				TestGame.Frames(3);
				// After the failed sign-in, a player name alone doesn't sign in at the next start;
				// EnableAutoSignInCloud turns auto sign-in on again.
				Assert.False(Cloud.IsSignedIn);
				Saves.EnableAutoSignInCloud(); // the game-services sign-in button

				// On carrier data the sign-in still happens, but a save uploads nothing; on LAN
				// the same save creates the cloud storage file.
				UnityEngine.StandIn.Host.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
				game.Boot();
				TestGame.Frames(3);
				Assert.True(Cloud.IsSignedIn);
				Saves.SaveGameToStorage(Resume, "Manual");
				TestGame.Frames(3);
				Assert.False(File.Exists(CloudStandIn.StorageFile));

				UnityEngine.StandIn.Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				Saves.SaveGameToStorage(Resume, "Manual");
				TestGame.Frames(3);
				Assert.True(File.Exists(CloudStandIn.StorageFile));
			}
		}
		finally
		{
			CloudStandIn.PlayerName = null;
			UnityEngine.StandIn.Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void TheBinaryAndXmlSerializersAndTheEncryptionHelpersRoundTrip()
	{
		// A package as the save makes one: fields, a list holding one object twice, an engine vector (a slim type).
		AirportWO ams = new AirportWO { Key = "AMS", Owned = true, Price = 1.5f, ScenePrefabRotation = new Vector2(1.5f, -2f) };
		ConnectionData route = new ConnectionData(ams, new AirportWO { Key = "LON" }) { PopularityPoints = 3 };
		ams.Connections.Add(route);
		// Adding the same connection twice checks that both serializers bring it back as one
		// shared object, which Assert.Same tests.
		ams.Connections.Add(route);
		// One encoded package feeds both serializers; each result is decoded back to an AirportWO
		// and checked the same way.
		PersistDataPackage package = PersistableDataEncoder.EncodeDataPackage(ams, true);
		byte[] binary = BinaryPackageSerializer.SerializeDataPackage(package);
		string xml = XmlPackageSerializer.SerializeDataPackage(package);
		foreach (PersistDataPackage back in new[] { BinaryPackageSerializer.DeserializeDataPackage(binary), XmlPackageSerializer.DeserializeDataPackage(xml) })
		{
			AirportWO airport = (AirportWO)PersistedDataDecoder.DecodeDataPackage(back);
			Assert.Equal(new object[] { "AMS", true, 1.5f, new Vector2(1.5f, -2f) }, new object[] { airport.Key, airport.Owned, airport.Price, airport.ScenePrefabRotation });
			Assert.Equal(2, airport.Connections.Count);
			Assert.Same(airport.Connections[0], airport.Connections[1]);
			Assert.Equal(new object[] { "AMS", "LON", 3 }, new object[] { airport.Connections[0].StartKey, airport.Connections[0].DestinationKey, airport.Connections[0].PopularityPoints });
		}

		// The check-ins file: XML encrypted with the game's key, read back.
		string folder = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// PersistentDataPath points the helper at a fresh temporary folder, which the finally
		// block deletes with its contents.
		UnityEngine.StandIn.Host.PersistentDataPath = folder;
		try
		{
			PersonalCheckinData checkins = new PersonalCheckinData();
			checkins.Add("eiffel", new GpsLocation(48.86f, 2.29f));
			BlueSquareHelper.SaveCheckins(checkins);
			string file = File.ReadAllText(Path.Combine(folder, BlueSquareHelper.CheckinsFileName));
			Assert.DoesNotContain("eiffel", file);
			// The plain name isn't in the file, and the Base64-decoded length is a whole number of
			// 16-byte blocks.
			Assert.Equal(0, Convert.FromBase64String(file).Length % 16);
			PersonalCheckinData loaded = BlueSquareHelper.LoadCheckins();
			Assert.True(loaded.Contains("eiffel"));
			Assert.Equal(48.86f, loaded.checkins[0].personalLocation.latitude);
		}
		finally
		{
			Directory.Delete(folder, true);
		}

		// The backend's data: Rijndael with 256-bit blocks, zero padding taken off again.
		string message = "{\"method\":\"RegisterUser\",\"uid\":\"é-42\"}";
		string sealedText = Encryption.EncryptData(message);
		// A 256-bit block is 32 bytes, so the ciphertext is a multiple of 32; the non-ASCII
		// character checks that decryption returns exactly the same text.
		Assert.Equal(0, Convert.FromBase64String(sealedText).Length % 32);
		Assert.Equal(message, Encryption.DecryptData(sealedText));
	}

	[Fact]
	public void AMissingResumeSaveIsRestoredFromTheBackupAndADamagedOneFallsBackToIt()
	{
		using (var game = new TestGame())
		{
			foreach (int money in new[] { 100, 200 })
			{
				// The change is the difference from the current balance, which sets money to
				// exactly 100 and then 200; after the second save the backup holds the 100.
				AMCore.Instance.inventoryData.ChangeSoftCurrency(money - AMCore.Instance.inventoryData.SoftCurrency, false);
				Saves.SaveGameToStorage(Resume, "Manual", false); // the backup keeps the save before
			}
			// With the resume pair deleted, the next start restores the backup's 100.
			File.Delete(Path.Combine(game.Folder, Resume));
			File.Delete(Path.Combine(game.Folder, Resume + "_MetaData"));
			game.Boot();
			Assert.Equal(100, AMCore.Instance.inventoryData.SoftCurrency);

			AMCore.Instance.inventoryData.ChangeSoftCurrency(200, false);
			Saves.SaveGameToStorage(Resume, "Manual", false);
			// Eight arbitrary bytes make the resume save unreadable; the start falls back to the
			// backup's 100 and copies its metadata back as well.
			File.WriteAllBytes(Path.Combine(game.Folder, Resume), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
			game.Boot();
			Assert.Equal(100, AMCore.Instance.inventoryData.SoftCurrency);
			Assert.Equal(100, SavedMoney()); // the backup's metadata came back with it
		}
	}
}
