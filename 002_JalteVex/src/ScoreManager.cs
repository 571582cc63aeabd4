/*
 * Tracks the player's score counters and badges in one ScoreSaveData and persists it as encrypted
 * XML. Instance creates the object lazily, but Start must be called before use: it creates empty
 * save data, hooks Gigya responses and runs Initialize once the world is populated. Game events
 * increment ScoreData.current under fixed action identifiers. checkScore raises high when current
 * passes it, and totalScoreUpdate then sums every high score, weighted by ScoreContent, submits it
 * to the leaderboard and raises OnTotalScoreChanged. completedAchievement records each badge once
 * and unlocks the matching CloudOnce achievement. A scene helper saves the data when the
 * application quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using BRAROZA;
using CloudOnce;
using CloudOnce.Internal;
using RALTAVEL.BlueSquare;
using UnityEngine;

public class ScoreManager
{
    /// <summary>
    /// Receives the weighted sum of high scores, not of current values.
    /// </summary>
    public delegate void ScoreChangeEvent(int newScore);

    private const string TYPE_ONE = "buildTypeOne";
    private const string TYPE_TWO = "buildTypeTwo";
    private const string TYPE_THREE = "buildTypeThree";

    public static ScoreManager.ScoreChangeEvent OnTotalScoreChanged;

    public static int neededMoneyForPoints 	= 	10000;
	/// <summary>
	/// Passengers (summed unit sizes) needed for one passengers_flown point.
	/// </summary>
	public static int neededPassengersForPoints = 1000;
	/// <summary>
	/// Placed buildings needed for one buildings_bought point.
	/// </summary>
	public static int neededBuildingsForPoints =20;
	// score sync
	public bool scoreChangedSinceLastSync =	false;

	// Needs to be a public property because of the helper
	public bool  _syncBusy = false;

    private string      scoreKeyString          = "userScoresDataAndroid";

    public static string SavePackageKey_Score 	= "score_data";

    /// <summary>
    /// Login thresholds: index i unlocks "in_a_row_logins"+(i+1), and the last value also caps how
    /// many login dates are kept.
    /// </summary>
    private int[]       loginAchievementBy      = { 5, 15, 50 };
    /// <summary>
    /// Cumulative hoop thresholds mapped to "hoops_cleared1" to "hoops_cleared3".
    /// </summary>
    private int[]       hoopsAchievementBy      = { 50, 100, 500 };
    /// <summary>
    /// Friend count that completes the single friends_playing badge.
    /// </summary>
    private int[]       friendsAchievementBy    = { 10 };


	// NEW VARIABLES
	public static int buildingCategoryOneMaxValue = 3400;
	public static int buildingCategoryTwoMaxValue = 8000;

	/// <summary>
	/// Null until Start runs; nearly every method dereferences it.
	/// </summary>
	public ScoreSaveData scoreSaveData;

	// Helper class
	private ScoreManagerHelper helper;

	// Private version of the current syncing score
	private ScoreData currentSyncingScore;

    ///////////////////////
    public bool syncBusy
    {
        // The helper overwrites the backing field every frame from its own isSyncing flag.
        get { return _syncBusy; }
    }

	/// <summary>
	/// Creating the instance runs no setup; Start still has to be called.
	/// </summary>
	public static ScoreManager Instance{
		get {
			if (_instance == null) {
				_instance = new ScoreManager();
			}
			return _instance;
		}
	}
	private static ScoreManager _instance;
	
	/// <summary>
	/// Filled once, on the first LocalToPlatformIdentifier call.
	/// </summary>
	private Dictionary<string, CloudOnce.Internal.UnifiedAchievement> allAchievements;

	/// <summary>
	/// Replaces scoreSaveData with an empty object, so data loaded before this call is discarded.
	/// Each call also adds another Gigya handler.
	/// </summary>
	public void Start(){

		scoreSaveData = new ScoreSaveData ();		
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse					+=	handleGigyaResponse;

		// Initializes now if the world already exists; otherwise waits for the population event.
		if (WorldPopulator.checkWorldPopulated) {
			Initialize ();
		} else {
			WorldPopulator.OnWorldPopulatedBubble		+=	OnWorldPopulated;
		}

		// Init the helper
		initHelper ();
		
	}

	// Init the helper that checks if it needs updates and holds a script reference within the scene
	private void initHelper () {
		// Create helper object in the scene
		if (helper == null) {
			// The scene object's OnApplicationQuit forwards to OnAppQuit, which gives this plain
			// class a quit hook.
			var go = new GameObject("ScoreManagerHelper");
			helper = go.AddComponent<ScoreManagerHelper>();


			helper.OnAppQuit	+=	OnAppQuit;
		}
	}

	/// <summary>
	/// Detaches from the helper and drops the reference before saving.
	/// </summary>
	private void OnAppQuit (MonoBehaviour sender) {

		if (helper != null) helper.OnAppQuit -= OnAppQuit;
		helper = null;

		// Save data
		saveData ();

	}

	/// <summary>
	/// Unsubscribes so that one population initializes once; OnWorldDestroyed subscribes again for
	/// the next world.
	/// </summary>
	void OnWorldPopulated (object sender) {
		WorldPopulator.OnWorldPopulatedBubble 		-=	OnWorldPopulated;
		Initialize ();
	}

	private void Initialize(){
		// Pushes the badges already in the save data to the achievement manager before any new
		// events arrive.
		AMCore.Instance.achievementManager.syncAchievementsWithLoadedData (this.getCompletedAchievementsActions ());
		// subscribe to passenger state change event
		AMCore.Instance.controllers.passengers.OnPassengerStateChanged		+=	OnPassengerStateChanged;
		// subscribe world destroyed event
		DalneRix.Instance.sceneTransitionManager.OnWorldDestroyedBubble 		+=	OnWorldDestroyed;
		
		// OnWorldDestroyed does not remove this handler; OnCloudSigninChanged removes it after the
		// first sign-in.
		Cloud.OnSignedInChanged 											+=	OnCloudSigninChanged;
	}

	void OnCloudSigninChanged(bool isSignedIn)
	{
		// Only a sign-in is handled, and the handler removes itself after handling one.
		if (isSignedIn)
		{
			checkLoginTimes();
			Cloud.OnSignedInChanged											-=	OnCloudSigninChanged;
		}
	}

	private void OnWorldDestroyed (object sender)
	{
		DalneRix.Instance.sceneTransitionManager.OnWorldDestroyedBubble		-=	OnWorldDestroyed;
		AMCore.Instance.controllers.passengers.OnPassengerStateChanged		-=	OnPassengerStateChanged; 
		WorldPopulator.OnWorldPopulatedBubble 								+=	OnWorldPopulated;
		// Lets the next world session record a fresh login time.
		addedCurrentTime													=	false;
	}

	private bool addedCurrentTime = false;

	/// <summary>
	/// Appends the current time at most once per world session.
	/// </summary>
	private void addLogintime () {
		if (!addedCurrentTime) {
			scoreSaveData.loginDates.Add(DateTime.Now);
			addedCurrentTime = true;
		}
	}

	private void checkLoginTimes () {
		
		addLogintime ();
		
		// Drops only the oldest entry, and only one per call.
		if (scoreSaveData.loginDates.Count > loginAchievementBy [loginAchievementBy.Length - 1]) {
			scoreSaveData.loginDates.RemoveAt(0);
		}
		
		if (scoreSaveData.loginDates.Count < 1)
			return;
		
		// Counts logins later than 24 hours before the newest one; the newest entry always counts
		// itself.
		DateTime maxLogin = scoreSaveData.loginDates[scoreSaveData.loginDates.Count-1].AddDays(-1);
		
		int count = scoreSaveData.loginDates.FindAll (item => {
			if(item > maxLogin)
				return true;
			
			return false;
		}).Count;
		
		int theIndexOfCurrentBracket = -1;
        
		// Thresholds rise, so the loop stops at the first one not reached. Example: count 16 with
		// current 0 gives i=0 (5 reached, current becomes 1), then i=1 (15 reached, current
		// becomes 2), then a break at 50. This unlocks in_a_row_logins1 and in_a_row_logins2.
		for(int i = 0; i < loginAchievementBy.Length; i++){
			if(count >= loginAchievementBy[i]){

				ScoreData score = scoreSaveData.scores.Find(item => (	item.type == ScoreDataType.action &&
																		item.identifier == "in_a_row_logins"
																		));
				if(score == null)
					score = AddScoreObject(ScoreDataType.action, "in_a_row_logins", 0, 0);
				
				// current holds how many brackets have already been awarded, so each bracket
				// unlocks once.
				if(score.current <= i){
					score.current++;

					// Unlock the achievement
					ScoreManager.Instance.completedAchievement("in_a_row_logins" + (i+1));
					checkScore(score);
				}
				continue;
			}
			break;
		}
	}

	public void checkRoutes(){

		var connections = ObjectiveHelper.GetConnections(ObjectiveConnectionsType.all);

		var score = scoreSaveData.scores.Find(item => (item.type == ScoreDataType.action && item.identifier == "connections_made" ));
		
		if(score == null)
			score = AddScoreObject(ScoreDataType.action, "connections_made", 0, 0);
		
		// Integer division: 7 connections give 3 points. current is overwritten, not accumulated.
		score.current = (int)(connections.Length/2);
		
		checkScore(score);
	}


	// Calculate how many hoops have been cleared 
	public void clearedHoops(){
		// The buffer is cumulative and is cleared only by resetCurrentScores.
		scoreSaveData.hoopsBuffer++;
		
		var score = scoreSaveData.scores.Find(item=> (	item.type == ScoreDataType.action &&
														item.identifier == "hoops_cleared"
														));
		
		if(score == null)
			score = AddScoreObject(ScoreDataType.action, "hoops_cleared", 0, 0);
		
		// Example: buffer 100 and current 1 gives i=0 skipped (1 > 1 is false), then i=1 passes (2
		// > 1), so current becomes 2 and hoops_cleared2 unlocks.
		for(int i=0; i < hoopsAchievementBy.Length; i++){
			if(scoreSaveData.hoopsBuffer >= hoopsAchievementBy[i] && (i+1) > score.current){
				score.current++;
				ScoreManager.Instance.completedAchievement("hoops_cleared" + (i+1));
			}
		}
		
		checkScore(score);
	}

	public void buildingPlaced () {
		// Every 20th placement adds one point and restarts the buffer.
		scoreSaveData.buildingBuffer++;
		
		if(scoreSaveData.buildingBuffer >= neededBuildingsForPoints){
			var score = scoreSaveData.scores.Find(item => (item.type == ScoreDataType.action && item.identifier == "buildings_bought"));
			
			if(score == null) 
				score = AddScoreObject(ScoreDataType.action, "buildings_bought", 0, 0);
			
			score.current++;
			scoreSaveData.buildingBuffer = 0;
			checkScore(score);
		}
	}

	private void OnPassengerStateChanged (PassengerWO sender, PassengerState oldState, PassengerState targetState) {
		// A passenger is counted when it leaves the isLeaving state, weighted by its UnitSize.
		if (oldState == PassengerState.isLeaving) {

			scoreSaveData.passengerBuffer += sender.UnitSize;

			if(scoreSaveData.passengerBuffer >= neededPassengersForPoints){

				var score = scoreSaveData.scores.Find(item => item.type == ScoreDataType.action && item.identifier == "passengers_flown");
				if(score == null)
					score = AddScoreObject(ScoreDataType.action, "passengers_flown", 0, 0);

				// Converts whole blocks and keeps the remainder: buffer 2350 adds 2 points and
				// leaves 350.
				while (scoreSaveData.passengerBuffer >= neededPassengersForPoints) {
					scoreSaveData.passengerBuffer -= neededPassengersForPoints;
					score.current++;
				}

				checkScore(score);
			}
		}
	}

	/// <summary>
	/// Each call adds one airplanes_bought point.
	/// </summary>
	public void checkAirplanePrice(string key){
		Log.Do(DebugPriority.Developer, "[Add points] Check airplane price");
		addPoints("airplanes_bought");
	}

	/// <summary>
	/// Finds or creates the action counter for the given name and adds one.
	/// </summary>
	public void addPoints(string scoreActionName){
		var score = scoreSaveData.scores.Find(item => (	item.type == ScoreDataType.action && 
														item.identifier == scoreActionName
														));
		if(score == null)
			score = AddScoreObject(ScoreDataType.action, scoreActionName, 0, 0);

		score.current += 1;
		checkScore(score);
	}

	/// <summary>
	/// Appends without a duplicate check; callers look the entry up first.
	/// </summary>
	private ScoreData AddScoreObject (ScoreDataType type, string identifier, int currentScore, int highScore) {
		var score = new ScoreData(type, identifier, currentScore, highScore);
		scoreSaveData.scores.Add(score);
		return score;
	}

	private void checkScore (ScoreData score) {
		// high only rises. A current value at or below high leaves the total and the leaderboard
		// unchanged.
		if(score.current > score.high) {
			score.high = score.current;
			totalScoreUpdate();
		}
	}

	public void totalScoreUpdate() {		
		// Marks the data as changed since the last sync.
		scoreChangedSinceLastSync = true;
		
		int totalScore = getTotalHighScore();
		
		// Submits the high-score total to the overall CloudOnce leaderboard with no callback.
		Cloud.Leaderboards.SubmitScore(Leaderboards.overall_score.ID, totalScore, null);
		
		//broadcast an event
		if(OnTotalScoreChanged != null){
			OnTotalScoreChanged(totalScore);
		}
	}

	private void CompareWithFriends(int lastHighScore){
		
		var newScore = getTotalHighScore ();
		
		var gigya = DalneRix.Instance.socialNetworkingManager.Gigya;
		
		// Nothing is compared unless Gigya reports a logged-in user.
		if (!gigya.isLoggedIn)
			return;
		
		List<Hashtable> friends =  gigya.friends;
		
		for(int i=0; i < friends.Count; i++){
			var friend = friends[i];
			
			if (friend.Contains ("pointsTotal")) {
				
				int friendScore = Convert.ToInt32(friend ["pointsTotal"]);
				
				if (lastHighScore < friendScore && newScore > friendScore) {
				}
			}
		}
	}

	public void CheckScoreWithFriends () {
		var currentScore = 10;
		CompareWithFriends(currentScore);
	}

	/// <summary>
	/// A successful GetFriends response feeds the friend list into onFriendsLoad.
	/// </summary>
	private void handleGigyaResponse(GigyaEventTypes type, string statusText, object data){
		
		if (type == GigyaEventTypes.Login || type == GigyaEventTypes.AutoLogin) {
			if(statusText == Gigya.SUCCESS_STATUS)
			{
				Log.Do(DebugPriority.Developer, "ScoreManager - handleGigyaResponse - //TODO: Implement getActions in unity with ChickenBackendClient");
			}
		}
		
		if(type == GigyaEventTypes.GetFriends && statusText == Gigya.SUCCESS_STATUS) {
			onFriendsLoad(data);
		}
	}

	/// <summary>
	/// Waits half a second before sending each event in turn.
	/// </summary>
	IEnumerator sendGigyaEventDelayed(params GigyaEventTypes[] types){
		
		foreach(var type in types) {
			yield return new WaitForSeconds(0.5f);
			DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(type, false);
		}
	}
	
	private void onCheckinCompleet(BlueSquareLandmark landmark, GpsLocation location){
		totalScoreUpdate();
	}
	
	
	/// <summary>
	/// Counts friend entries that contain "nickname"; a null result counts as zero.
	/// </summary>
	private void onFriendsLoad(object result){		
		int count = 0;
		
		if(result != null)
		{
			foreach(var item in (List<Hashtable>)result) {
				if(item.Contains("nickname")){
					count++;
				}
			}
		}
		
		var score = scoreSaveData.scores.Find(item=> (	item.type == ScoreDataType.action && 
														item.identifier == "friends_playing"));
		
		if(score == null)
			score = AddScoreObject(ScoreDataType.action, "friends_playing", 0, 0);
		
		// Reaching 10 friends with current 0 completes friends_playing and sets current to 1, so
		// later loads award nothing more.
		for(int i=0; i < friendsAchievementBy.Length; i++){
			if(count >= friendsAchievementBy[i] && (i+1) > score.current){
				this.completedAchievement("friends_playing");
				score.current++;
			}
		}
		
		checkScore(score);
		
	}

	private string createScoreXml () {
		var xmlString = SerializeAndEncryptHelper.SerializeXML (scoreSaveData, ScoreSaveData.GetIncludedTypes ());
		return xmlString;
	}

	/// <summary>
	/// Serializes to XML, encrypts it and writes it under SavePackageKey_Score; loadData reverses
	/// these steps.
	/// </summary>
	public void saveData () {
		var xmlString = createScoreXml();
		var fnlString = SerializeAndEncryptHelper.EncryptData(xmlString, SerializeAndEncryptHelper.EncryptionKEY); 
		PersistenceHelper.SaveToPersistentDataPath (SavePackageKey_Score, fnlString);	
	}

	/// <summary>
	/// A value passed in is used as-is; with null, the saved value is read from persistent storage.
	/// </summary>
	public void loadData (object loadScore = null) {
	
		object tmpScore = loadScore;
		
		if(tmpScore == null)
			PersistenceHelper.LoadFromPersistentDataPath(SavePackageKey_Score, out tmpScore, false);
		
		
		if(tmpScore != null) {
			
			// Any failure in decrypting or deserializing is logged, and the existing scoreSaveData
			// stays in place.
			try {
				string tmpString = tmpScore.ToString();	
				tmpString = SerializeAndEncryptHelper.DecryptData(tmpString, SerializeAndEncryptHelper.EncryptionKEY);
				ScoreSaveData score = SerializeAndEncryptHelper.DeserializeXML<ScoreSaveData>(tmpString, ScoreSaveData.GetIncludedTypes());
				
				// get user id
				string userId = string.Empty;
				if(DalneRix.Instance.socialNetworkingManager.Gigya.user != null && DalneRix.Instance.socialNetworkingManager.Gigya.user.Contains("UID")) {
					userId = DalneRix.Instance.socialNetworkingManager.Gigya.user["UID"].ToString();
					
					if(scoreSaveData.userID == userId) {
					}
				}
				
				// Adopts the loaded data whole, then writes it straight back.
				scoreSaveData = score;
				
				saveData ();
			}
			catch (Exception e) {
				Log.DoError(DebugPriority.Low, "Could not load score: "+e.Message+e.StackTrace);
			}
		}
	}
	
	/// <summary>
	/// Adds local dates missing from serverDates, orders the list newest first and removes entries
	/// from its front until it fits the last login threshold. The caller's list then becomes the
	/// stored list.
	/// </summary>
	private void mergeLoginDates(List<DateTime> serverDates){
		// LETS MERGE
		foreach(var date in scoreSaveData.loginDates){
			// DateTime equality is exact, so only identical timestamps count as duplicates.
			if(!serverDates.Contains(date)){
				serverDates.Add(date);
			}
		}
		
		serverDates.Sort( (t1, t2) => DateTime.Compare(t1, t2));
		serverDates.Reverse();
		
		while (serverDates.Count > loginAchievementBy [loginAchievementBy.Length - 1]) {
			serverDates.RemoveAt(0);
		}
		
		scoreSaveData.loginDates = serverDates;
	}

	/// <summary>
	/// Zeroes current values and buffers but keeps highs, so the weighted total stays the same.
	/// Afterwards eras_unlocked reads 1, which raises its high only the first time.
	/// </summary>
	public void resetCurrentScores(){
		foreach (var score in scoreSaveData.scores) {
			score.current = 0;
		}
		
		scoreSaveData.passengerBuffer = 0;
		scoreSaveData.moneyBuffer = 0;
		scoreSaveData.hoopsBuffer = 0;
		scoreSaveData.buildingBuffer = 0;

		addPoints("eras_unlocked");
	}

	public void UnlockRandomAchievement () {

		var unlockedAchievements = AchievementContent.achievements.FindAll (i => !i.completed);

		if (unlockedAchievements != null && unlockedAchievements.Count > 0) {

			// Random.Range's integer upper bound is exclusive, so every index of an uncompleted
			// achievement can be chosen.
			completedAchievement (unlockedAchievements [UnityEngine.Random.Range (0, unlockedAchievements.Count)].LocalIdentifier);

		} else {

			Log.Do (DebugPriority.Developer, "All achievements are unlocked!");

		}
	}

	/// <summary>
	/// Badge entries act as a set: the first call for an identifier creates one, and repeat calls
	/// only log.
	/// </summary>
	public void completedAchievement (string localIdentifier) {
		
		Log.Do (DebugPriority.Informative, "ScoreManager - completedAchievement(" + localIdentifier + ")");
		
		// find if scoreData exists
		var score = scoreSaveData.scores.Find(item => (item.type == ScoreDataType.badge &&
		                                               item.identifier == localIdentifier));
		
		// If the achievement was not found in the score, add a new scoreData object and check it
		if(score == null) {
			
			Log.Do(DebugPriority.Informative, "ScoreManager - completedAchievement - creating new score data object for this achievement.");
			
			// Starting with current 1 and high 0 makes checkScore raise high to 1 and update the
			// total.
			score = AddScoreObject (ScoreDataType.badge, localIdentifier, 1, 0);
			
			checkScore(score);

			// Show the badge view
			AMCore.Instance.UI.AchievementView.Show (localIdentifier);

			// Check if we need to do anything with the cloud
			string platformIdentifier = LocalToPlatformIdentifier (localIdentifier);

			Cloud.Achievements.UnlockAchievement (platformIdentifier);

			// Sends the whole badge list again after each unlock.
			AMCore.Instance.achievementManager.syncAchievementsWithLoadedData (this.getCompletedAchievementsActions ());

		} else {
			
			Log.Do(DebugPriority.Informative, "ScoreManager - completedAchievement - found score data in scores, achievement already unlocked.");
		}
	}

	/// <summary>
	/// Uses reflection to map each static UnifiedAchievement property of CloudOnce.Achievements, by
	/// property name, to its platform ID.
	/// </summary>
	private string LocalToPlatformIdentifier (string localIdentifier) {

		// Get all achievements
		if (allAchievements == null) {
			var achievementsType = typeof(CloudOnce.Achievements);
			allAchievements = new Dictionary<string, UnifiedAchievement>();

			var properties = achievementsType.GetProperties();
			foreach (PropertyInfo property in properties)
			{
				if (property.PropertyType == typeof(UnifiedAchievement))
				{
					allAchievements[property.Name] = (UnifiedAchievement)property.GetValue(null, null);
				}
			}
		}
			
		return allAchievements [localIdentifier].ID;
	}

	/// <summary>
	/// Returns badge identifiers in reverse order of the save list.
	/// </summary>
	public List<string> getCompletedAchievementsActions () {

		var scoreData = scoreSaveData.scores.FindAll (item => item.type == ScoreDataType.badge);
		var unlockedAchievements = new List<String> (scoreData.Count);
		int i = scoreData.Count;
		while (--i > -1) {
			unlockedAchievements.Add (scoreData [i].identifier);
		}

		return unlockedAchievements;
	}

	/// <summary>
	/// Reading this also records the current login time once per session.
	/// </summary>
	public DateTime lastLogin {
		get{
			addLogintime();
			if(scoreSaveData.loginDates != null && scoreSaveData.loginDates.Count > 0)
				return scoreSaveData.loginDates[scoreSaveData.loginDates.Count-1];

			return DateTime.Now;
		}
	}

	// GIVES BACK THE SCORE FOR A CERTAIN BOUND ACTION (ITEM IN THE SCORECONTENT TABLE). SINCE ONE ACTION CAN
	// POINT TO SEVERAL SOURCES WE SUM THESE UP PER ACTION
	private int getScoreByBoundAction(string boundActionName, bool highscore){

		// A missing content row makes the result 0.
		ScoreContentData scoreContentData = ScoreContent.GetScoreContentDataByBoundAction (boundActionName);
		
		List<ScoreData> scoreData = null;
		int totalScore = 0;

		if (scoreContentData != null) {

			// Get score data objects based on the scoreContent type
			switch(scoreContentData.type){
			case ScoreDataType.action:
				// Matches on identifier alone, whatever the entry's type.
				scoreData = scoreSaveData.scores.FindAll(item => item.identifier == boundActionName);
				break;

			case ScoreDataType.badge:
				// Get all badge scoredata and all the scoreData that has a boundActionName link
				scoreData = scoreSaveData.scores.FindAll(item => (item.type == ScoreDataType.badge));
				var els = scoreSaveData.scores.FindAll(item => item.type == ScoreDataType.action && (item.identifier == "hoops_cleared" ||
				                                                   item.identifier == "in_a_row_logins" ||
				                                                   item.identifier == "friends_playing"
				                                                   ));
				scoreData.AddRange(els);
				break;
				
			// Check-ins gather no entries, so this case yields 0.
			case ScoreDataType.checkin:
				break;
			}

			// Calculate score for this bound action
			if(scoreData != null){
				foreach(var item in scoreData){

					if(highscore){
						// Example: high 3 times scoreOnServer 50 adds 150.
						totalScore += (item.high * scoreContentData.scoreOnServer);
					} else {
						totalScore += (item.current * scoreContentData.scoreOnServer);
					}
				}
			}
			
		} 

		return totalScore;
	}

	/// <summary>
	/// Sums high times weight over every stored entry, choosing the weight by the entry's type.
	/// </summary>
	public int getTotalHighScore () {
		int totalScore = 0;

		// Go thorough every score that has been recorded
		foreach(var item in scoreSaveData.scores){

			ScoreContentData scoreContentData = null;
			switch(item.type){
			case ScoreDataType.checkin:
				scoreContentData = ScoreContent.GetScoreContentDataByBoundAction(ScoreContent.SCORES_CHECKIN);
				// Every check-in entry uses the SCORES_CHECKIN weight, with no title check.
				totalScore += (item.high * scoreContentData.scoreOnServer);
				break;

			case ScoreDataType.badge:
				scoreContentData = ScoreContent.GetScoreContentDataByBoundAction(ScoreContent.SCORES_BADGE);
				
				// Badges add to the total only when the SCORES_BADGE row has a non-empty title.
				if(scoreContentData.titleOnServer != null && scoreContentData.titleOnServer != string.Empty){
					totalScore += (item.high * scoreContentData.scoreOnServer);
				}
				break;
				
			case ScoreDataType.action:
				// If this lookup returns null, the title check on the next line throws.
				scoreContentData = ScoreContent.GetScoreContentDataByBoundAction(item.identifier);

				if(scoreContentData.titleOnServer != null && scoreContentData.titleOnServer != string.Empty){
					totalScore += (item.high * scoreContentData.scoreOnServer);
				}
			
				// Check if this score action has bound badges
				if(item.identifier == "hoops_cleared" || 
				   item.identifier == "in_a_row_logins" || 
				   item.identifier == "friends_playing"){

					scoreContentData = ScoreContent.GetScoreContentDataByBoundAction(ScoreContent.SCORES_BADGE);
					totalScore += (item.high * scoreContentData.scoreOnServer);
					
				}
				break;
			}
		}

		return totalScore;
	}

	/// <summary>
	/// Returns the high-score sum for one bound action, the same figure the total uses.
	/// </summary>
	public int getHighscoreByType (string scoreName) {
		return getScoreByBoundAction(scoreName, true);	
	}

}
