/*
 * Tracks the player's objectives and a bankruptcy state. Start subscribes to soft currency changes
 * and builds a fresh ObjectiveContent, but objective and game-layer listeners are attached only
 * once the world populator reports completion, guarded by isInited so they are never attached
 * twice. setObjectiveDone checks for completion when the player enters the airport or world layer
 * or through autoCheckInvoke, and reports each finished objective through OnObjectiveCompleted.
 * Objectives call back through OnObjectiveDone and OnObjectiveActivated to unlock follow-up
 * objectives, which OnObjectiveNew then announces. Loading save data rebuilds the content,
 * migrates the saved fields into it and re-attaches the listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BRAROZA;

public class ObjectiveManager : MonoBehaviour {
    /// <summary>
    /// Raised with the objective that becomes current: on activation, after the start objectives
    /// are activated, and after save data is loaded, where it can carry null when no current
    /// objective exists.
    /// </summary>
    public UnityEngine.Events.UnityAction<Objective> OnObjectiveNew;
    /// <summary>
    /// Raised for an objective when setObjectiveDone flips its done flag from false to true; the
    /// flag is set first, so a repeated check does not raise it again.
    /// </summary>
    public UnityEngine.Events.UnityAction<Objective> OnObjectiveCompleted;

    /// <summary>
    /// List order matters, because getCurrentObjective and getPreviousObjective fall back to the
    /// last done entry and objectives[0].
    /// </summary>
    public ObjectiveContent objectiveContent;

    /// <summary>
    /// When true, setObjectiveDone completes the current objective by comparing credits spent
    /// against its price, objectiveIsDone skips re-checking sub-objectives, and
    /// OnObjectiveActivated rewrites the soft currency reward.
    /// </summary>
    public bool freeToPlay; 
    public bool freeToPlayAwardsGiven;

    /// <summary>
    /// Set only by initObjectivesAndListeners and cleared by removeListenersFromObjectives;
    /// autoCheckInvoke does nothing while it is false.
    /// </summary>
    public bool isInited = false;

    /// <summary>
    /// Sum of the sell prices of owned airplanes, recomputed by CheckBankrupty each time currency
    /// is negative while not bankrupt.
    /// </summary>
    public float bankruptcyAmount = 0;

    /// <summary>
    /// Restored in Awake from PlayerPrefs: the presence of bankruptKey alone means bankrupt,
    /// whatever value is stored.
    /// </summary>
    private bool bankrupt = false;
    private string bankruptKey = "Bankrupt";


    /// <summary>
    /// Year of the most recently activated objective, also set from the current objective in
    /// activateStartObjectives.
    /// </summary>
    public int CurrentYear;


	
    /// <summary>
    /// Unhooks from the old content before replacing it, so events from discarded objectives no
    /// longer reach this manager, and clears isInited so the next initObjectivesAndListeners call
    /// hooks the new objectives.
    /// </summary>
    private void resetAllObjectives()
    {
        removeListenersFromObjectives();
        objectiveContent = new ObjectiveContent();
    }

	void Awake () {
        bankrupt = PlayerPrefs.HasKey(bankruptKey);
	}

    void Start() 
    {
        init();
    }

    void OnDestroy()
    { 
        if (AMCore.Instance.inventoryData != null)
        {
            AMCore.Instance.inventoryData.OnSoftCurrencyChanged -= onCreditChanged;
        }
    }

    /// <summary>
    /// The currency listener is attached at once, while objective listeners wait for the world;
    /// with no world populator nothing here attaches them, which leaves that to SetSaveData.
    /// </summary>
    private void init()
    {
        AMCore.Instance.inventoryData.OnSoftCurrencyChanged += onCreditChanged;
        
        resetAllObjectives();

        // wait for the world to be populated
        if (AMCore.Instance.worldPopulator != null)
        {
            if (AMCore.Instance.worldPopulator.IsComplete)
            {
                initObjectivesAndListeners();
            }
            else
            {
                AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
            }
        }
    }

    private void giveFreeToPlayStartRewards()
    {
        AMCore.Instance.inventoryData.AddHardCurrency(GameParameters.INVESTOR_MODE_AWARD_SPECIAL, false);
        AMCore.Instance.inventoryData.ChangeSoftCurrency(GameParameters.INVESTOR_MODE_AWARD,true, ChangeSoftCurrencyType.generic, 2014);
    }

    void OnWorldPopulated(object sender)
    {
        // Unsubscribes first, so a repeated population event does not run setup again.
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;

        initObjectivesAndListeners();
    }

    private void initObjectivesAndListeners()
    {
        // Prevents double subscription, which would make each objective event be handled twice.
        if (isInited)
        {
            return;
        }

        for (int i = 0; i < objectiveContent.objectives.Count; i++)
        {
            objectiveContent.objectives[i].OnObjectiveActivated += OnObjectiveActivated;
            objectiveContent.objectives[i].OnObjectiveDone += OnObjectiveDone;
        }
        
        AMCore.Instance.gameLayerManager.OnEnterGameLayer += OnEnterGameLayer;

        isInited = true; 
    }

    private void removeListenersFromObjectives()
    {
        if (objectiveContent != null)
        {
            for (int i = 0; i < objectiveContent.objectives.Count; i++)
            {   
                objectiveContent.objectives[i].OnObjectiveActivated -= OnObjectiveActivated;
                objectiveContent.objectives[i].OnObjectiveDone -= OnObjectiveDone;
            }
        }

        AMCore.Instance.gameLayerManager.OnEnterGameLayer -= OnEnterGameLayer;
        isInited = false;
    }

    /// <summary>
    /// Packs the two mode flags and the current objectives list for persistence.
    /// </summary>
    public ObjectiveSaveData GetSaveData()
    {
        ObjectiveSaveData saveData = new ObjectiveSaveData();
        saveData.freeToPlay = freeToPlay;
        saveData.freeToPlayAwardsGiven = freeToPlayAwardsGiven;
        saveData.objectives = objectiveContent.objectives;

        return saveData;
    }

    /// <summary>
    /// errorString comes only from field migration; the method returns true even when migration
    /// reports an error.
    /// </summary>
    public bool SetSaveData(ObjectiveSaveData savedData, out string errorString)
    {
        freeToPlay = savedData.freeToPlay;
        freeToPlayAwardsGiven = savedData.freeToPlayAwardsGiven;
        // Order matters: a reset gives fresh objectives, the saved savable fields are copied onto
        // them, and only then are listeners attached to the rebuilt objectives.
        resetAllObjectives();
        PersistenceHelper.MigrateSavableFields(savedData.objectives, objectiveContent.objectives, true, out errorString);

        initObjectivesAndListeners();

        // Marks the current objective active again, which can be the last done one or the first
        // objective when none is active, then rechecks bankruptcy against the loaded currency.
        Objective activeObjective = getCurrentObjective();
        if (activeObjective != null)
        {
            activeObjective.active = true;
        }
        CheckBankrupty();
        if (OnObjectiveNew != null)
        {
            OnObjectiveNew(activeObjective);
        }
        BRAROZA.Log.DoWarning(DebugPriority.HIGH, "[Done SetSaveData]");

        return true;
    }

    /// <summary>
    /// Entering the airport or world layer runs a completion check; other layer types are ignored.
    /// </summary>
    private void OnEnterGameLayer(GameLayerType currentGameLayer)
    {
        switch (currentGameLayer)
        {
            case GameLayerType.airport: setObjectiveDone(); break;
            case GameLayerType.world: setObjectiveDone(); break;
        }
    }

    /// <summary>
    /// Resets the award flag, pays the free-to-play start rewards once, then lets each objective
    /// decide whether it starts active; the year is read from the resulting current objective, so
    /// one has to exist.
    /// </summary>
    public void activateStartObjectives(bool freeToPlay)
    {
        this.freeToPlay = freeToPlay;
        freeToPlayAwardsGiven = false;
        
        if (freeToPlay)
        {
            giveFreeToPlayStartRewards();

            freeToPlayAwardsGiven = true;
        }

        foreach (Objective objective in objectiveContent.objectives)
        {
            objective.checkIfActivateAtStart();
        }

        Objective newActiveObjective = getCurrentObjective();

        if (OnObjectiveNew != null)
        {
            OnObjectiveNew(newActiveObjective);
        }
        CurrentYear = newActiveObjective.year;
    }

    public void SwitchGamemode()
    {
        freeToPlay = !freeToPlay;
    }

    /// <summary>
    /// Public entry point for a completion check; it is ignored until listeners are attached.
    /// </summary>
    public void autoCheckInvoke()
    {
		if (!isInited) return;
        setObjectiveDone();
    }

    /// <summary>
    /// Deactivates only objectives with this ID that are already done; an unfinished one stays
    /// active.
    /// </summary>
    public void objectiveIsRead(int objID)
    {
        for (int i = 0; i < objectiveContent.objectives.Count; i++)
        {
            if(objectiveContent.objectives[i].ID == objID && objectiveContent.objectives[i].done)
            {
                objectiveContent.objectives[i].deactivate();
            }
        }
    }

    /// <summary>
    /// There is no early exit, so with duplicate IDs the last match in the list is returned, and
    /// null when none match.
    /// </summary>
    public Objective getObjectiveByID(int objID)
    {
        Objective objective = null;
        for (int i = 0; i < objectiveContent.objectives.Count; i++)

        {
            if (objectiveContent.objectives[i].ID == objID)
            {
                objective = objectiveContent.objectives[i];
            }
        }
        return objective;
    }

    public void closeAdvisorScreen(int objID)
    {
    }

    public void tapChecklistScreen(int objID)
    {
    }

    /// <summary>
    /// Only a single objective, chosen by ID, is targeted; with the default -1 an error is logged
    /// and nothing changes. Sub-objectives of the given type are marked done only while the
    /// objective is active and not done, and a completion check follows only if at least one
    /// changed.
    /// </summary>
    private void forceCompleteSubobjectivesWithType(PlayerObjectiveType playerObjectiveType, int objID = -1)
    {
        List<Objective> targetObjectives = new List<Objective>();
        if(objID > -1)
        {
            var tmp = getObjectiveByID(objID);
            if(tmp != null)
            {
                targetObjectives.Add(tmp);
            }            
        } 
        else
        {
           Utils.LogError("No ID given!", UtilsLogUser.all);
        }
        
        bool bRefresh = false;
        for (int i = 0; i < targetObjectives.Count; i++)
        {
            if (targetObjectives[i].active && !targetObjectives[i].done)
            {
                List<SubObjective> subobjectives = targetObjectives[i].subobjectives;
                for (int j = 0; j < subobjectives.Count; j++)
                {
                    if (subobjectives[j].objective == playerObjectiveType)
                    {
                        subobjectives[j].done = true;
                        bRefresh = true;
                    }
                }
            }
        }

        if (bRefresh)
        {
            autoCheckInvoke();
        }

    }

    /// <summary>
    /// In campaign mode the objective re-evaluates its sub-objectives before completed is read; in
    /// free-to-play completed is read as it stands.
    /// </summary>
    public bool objectiveIsDone(Objective obj)
    {
        if (!freeToPlay) {
            obj.checkSubObjectives(); 
        }
        if (obj.completed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// In free-to-play mode both passes run. The campaign pass runs only for a negative index, the
    /// default, so any index of zero or more skips it.
    /// </summary>
    internal void setObjectiveDone(int index = -1)
    {
        //Free To Play ObjectiveSolver//
        if (freeToPlay)
        { 
            // Example: with priceForThisObjective 5000, CreditsSpend 4999 leaves the objective
            // open and 5000 completes it.
            if(this.getCurrentObjective().CreditsSpend >= this.getCurrentObjective().priceForThisObjective &&
               this.getCurrentObjective().done == false) {
                this.getCurrentObjective().done = true;
                OnObjectiveCompleted(this.getCurrentObjective());
            }
        }  

        //Campaign Mode ObjectiveSolver//
        if (index < 0){
            // FindAll returns a snapshot, so objectives activated by handlers during this loop are
            // not checked in this pass.
            List<Objective> items = objectiveContent.objectives.FindAll(item => item.active == true);          
            for (int i = 0; i < items.Count; i++)
            {   
                if(objectiveIsDone(items[i]) && items[i].done == false)
                {   
                    items[i].done = true;

                    if (OnObjectiveCompleted != null)
                    {
                        OnObjectiveCompleted(items[i]);   
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by an objective when it finishes, with the ID it unlocks. Only a matching objective
    /// that is still inactive gets activated, so a repeat call activates nothing twice. For that
    /// objective, analytics receive each store airplane and building whose YearUnlocked equals its
    /// year, and score is added for years_unlocked.
    /// </summary>
    private void OnObjectiveDone(Objective doneObjective, int unlockedObjective)
    {
        Analytics.DoMissionCompletedEvent(doneObjective);	

        for (int i=0; i<objectiveContent.objectives.Count; i++)
        {
            if (objectiveContent.objectives[i].ID == unlockedObjective && !objectiveContent.objectives[i].active)
            {
                objectiveContent.objectives[i].active = true;

                Analytics.DoMissionStartedEvent(objectiveContent.objectives[i]);	

                List<AEStoreItem> unlockedStoreItems = AMCore.Instance.store.library.Airplanes
                .FindAll(j => j.YearUnlocked == objectiveContent.objectives[i].year);

                unlockedStoreItems.AddRange(AMCore.Instance.store.library.Buildings
                .FindAll(j => j.YearUnlocked == objectiveContent.objectives[i].year));

                foreach(AEStoreItem item in unlockedStoreItems)
                {
                    Analytics.DoItemUnlockedEvent(item.Storeid, item.Itemtype.ToString());	
                }

                ScoreManager.Instance.addPoints("years_unlocked");
            }
        }
    }

    /// <summary>
    /// In free-to-play the soft currency reward is recalculated from the objective's price and year
    /// before OnObjectiveNew announces it.
    /// </summary>
    private void OnObjectiveActivated(Objective activatedObjective)
    {
        CurrentYear = activatedObjective.year;

        if (freeToPlay)
        {
            // The integer year difference is divided by a float, and Mathf.Lerp clamps t to 0..1,
            // so the multiplier runs from 1 down to 0.2. Example: year 1968 gives 49/98 = 0.5, so
            // t = 0.5 and the multiplier is 0.6; years 1919 or earlier give 1, and 2017 or later
            // give 0.2.
            float diffMultiplier = Mathf.Lerp(1f, 0.2f, 1f-((2017 - CurrentYear) / 98f));
            // The cast truncates the product, then integer division rounds down to whole hundreds.
            // Example: price 12345 at 0.6 gives 7407, which becomes 7400.
            int newCredits = (int)((float)activatedObjective.priceForThisObjective * diffMultiplier) / 100 * 100;

            string newValue = newCredits.ToString();

            Reward[] rewards = activatedObjective.rewardData.rewards;
            // An existing soft currency reward gets the new amount in place; otherwise a new one
            // is added, which AddReward puts at the front of the array.
            Reward r = rewards.FirstOrDefault(x => x.type == RewardType.softCurrency);
            if (r == null)
            {
                Reward reward = new Reward(RewardType.softCurrency, newValue);
                activatedObjective.rewardData.AddReward(reward);

            }
            else
            {
                r.identifier = newValue;
            }
        }

        if (OnObjectiveNew != null)
        {
            OnObjectiveNew(activatedObjective);
        }
    }

    /// <summary>
    /// Priority: an active bankruptcy objective, then the first active objective in list order,
    /// then the last done one, then the first objective when none is done. Logs and returns null
    /// when the content is missing or the list is empty.
    /// </summary>
    public Objective getCurrentObjective()
    {
        if (objectiveContent == null)
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.LOW, "getCurrentObjective ERROR: objectiveContent NULL");
            return null;
        }

        if (objectiveContent.bankruptcy != null && objectiveContent.bankruptcy.active)
        {
            return objectiveContent.bankruptcy;
        }

        Objective obj = objectiveContent.objectives.Find(item => item.active == true);
        if (obj == null)
        {
            if (objectiveContent.objectives == null)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.LOW, "getCurrentObjective ERROR: objectiveContent.objectives NULL");
                return null;
            }

            if (objectiveContent.objectives.Count == 0)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.LOW, "getCurrentObjective ERROR: objectiveContent.objectives.Count == 0");
                return null;
            }

            List<Objective> objlist = objectiveContent.objectives.FindAll(item => item.done == true);
            if(objlist == null)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.LOW, "getCurrentObjective ERROR: obj NULL");
                return null;
            }
            if (objlist.Count == 0)
            {
                return objectiveContent.objectives[0];
            }
            else
            {
                obj = objlist[objlist.Count - 1];
            }
        }

        return obj;
    }

    /// <summary>
    /// Returns the first sub-objective not yet done, in list order, or null when all are done.
    /// </summary>
    public SubObjective getCurrentSubObjective()
    {
        SubObjective subObj = null;

        List<SubObjective> subobjs = getCurrentObjective().subobjectives;
        for (int i = 0; i < subobjs.Count; i++)
        {
            if (!subobjs[i].done)
            {
                subObj = subobjs[i];
                break;
            }
        }

        return subObj;
    }

    /// <summary>
    /// Walks backwards and returns the last done objective; with none done it falls back to
    /// getCurrentObjective.
    /// </summary>
    public Objective getPreviousObjective()
    {
        int id = objectiveContent.objectives.Count;
        while ((--id)>-1)
        {
            if (objectiveContent.objectives[id].done)
            {
                return objectiveContent.objectives[id];
            }
        }

        return getCurrentObjective();
    }
    
    /// <summary>
    /// Any soft currency change, whatever its amount or type, rechecks bankruptcy.
    /// </summary>
    private void onCreditChanged(InventoryData inventory, int amount, ChangeSoftCurrencyType type)
    {
        CheckBankrupty();
    }

    /// <summary>
    /// Entering bankruptcy needs a balance below minus a quarter of the fleet's sell value. Leaving
    /// it needs a balance above zero, so a balance of exactly zero keeps the state.
    /// </summary>
    private void CheckBankrupty()
    {
        if (bankrupt == false && AMCore.Instance.inventoryData.SoftCurrency < 0)
        {
            bankruptcyAmount = 0;

            // Counts inventory airplanes, looked up by key in the shared info library (an unknown
            // key adds nothing), and airplanes placed in the world.
            foreach (string planeName in AMCore.Instance.inventoryData.Airplanes)
            {
                AirplaneSharedInfo info = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find(item => item.Key == planeName);
                if (info != null)
                {
                    bankruptcyAmount += PriceHelper.GetSellPrice(AEStoreItemType.Airplanes, info.Price, 1);
                }
            }
            foreach (AirplaneWO plane in AMCore.Instance.worldData.airplanes)
            {
                bankruptcyAmount += PriceHelper.GetSellPrice(AEStoreItemType.Airplanes, plane.mySharedInfo.Price, 1);
            }

            // Example: sell prices totalling 8000 give a threshold of -2000, so a balance of -1500
            // is tolerated and -2500 triggers bankruptcy.
            if (AMCore.Instance.inventoryData.SoftCurrency < -bankruptcyAmount / 4)
            {
                activateBankruptcy();
            }
        }
        else if (bankrupt == true && AMCore.Instance.inventoryData.SoftCurrency > 0)
        {
            disableBankruptcy();
        }
    }

    /// <summary>
    /// Persists the flag so Awake restores it after a restart, then shows the bankruptcy tutorial
    /// step.
    /// </summary>
    public void activateBankruptcy()
    {
        bankrupt = true;
        PlayerPrefs.SetInt(bankruptKey, 1);
        TutorialManager manager = AMCore.Instance.tutorialManager;
        manager.ShowTutorial(new List<ITutorialStep>
        {
            new BankruptStep()
        });
    }

    /// <summary>
    /// Deletes the key, because its presence alone marks bankruptcy.
    /// </summary>
    public void disableBankruptcy()
    {
        bankrupt = false;
        PlayerPrefs.DeleteKey(bankruptKey);
    }

    /// <summary>
    /// Defaults to the current objective. The result is the last reward type in the array that
    /// isn't softCurrency, softCurrency when only such rewards exist, or none. Example:
    /// softCurrency, airport, hardCurrency yields hardCurrency.
    /// </summary>
    internal RewardType checkRewardType(Objective obj = null)
    {
        Objective objective;
        if (obj == null)
        {
            objective = getCurrentObjective();
        }
        else
        {
            objective = obj;
        }
        RewardType retVal = RewardType.none;
        if (objective.rewardData != null)
        {
            foreach (Reward reward in objective.rewardData.rewards)
            {
                if (retVal == RewardType.none && reward.type == RewardType.softCurrency)
                {
                    retVal = RewardType.softCurrency;
                }

                if (reward.type != RewardType.softCurrency)
                {
                    retVal = reward.type;
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// A negative argument, the default, means the player's current soft currency is used; an
    /// amount equal to the current objective's price counts as enough.
    /// </summary>
    internal bool enoughMoneyToUnlockYear(int credits = -1)
    {
        if (credits < 0)
        {
            credits = AMCore.Instance.inventoryData.SoftCurrency;
        }
        if (credits >= getCurrentObjective().priceForThisObjective)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs a completion check first so that completed is up to date; with force, the rewards are
    /// granted and the objective moves on even when it is not completed. Rewards are unlocked
    /// before the next objective is chosen and this one is deactivated.
    /// </summary>
    internal void completeAndGotoNext(bool force = false)
    {
        setObjectiveDone();
        Objective currentObjective = getCurrentObjective();
        if (currentObjective.completed || force)
        {
            RewardManager.Instance.unlockCurrentRewards(currentObjective.rewardData);
            currentObjective.checkNextObjective(force);
            currentObjective.deactivate();
        }
    }
}
