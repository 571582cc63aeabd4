/*
 * Spawns floating reward labels and sends them to the HUD element for their reward type. GetItem
 * builds the label text and material for a reward and creates a RewardViewItem near the centre.
 * Show uses GetItem, plays the item's flash, and moves it to the point from GetTargetPos,
 * unlocking the reward when it arrives. The rewardItemData table is searched by type, and the
 * first matching entry is used.
 */
using BRAROZA;

public class RewardView : UnityEngine.MonoBehaviour
{
    #region serializable classes
    [System.Serializable]
    public class RewardItemData
    {
        public UnityEngine.RectTransform target;
        public UnityEngine.Material material;
        public RewardType type;
        public Reward rewardData;
    }
    #endregion

    #region serialized fields
    [UnityEngine.SerializeField]
    private RewardItemData[] rewardItemData;
    [UnityEngine.SerializeField]
    private RewardViewItem rewardItemTemplate;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform container;
    #endregion

    #region public methods
    public void Show(Reward reward, float showDelay = 0f, float moveDelay = 0f)
    {
        Reward unlockThisReward = reward; // For some reason the reward var needs to be held like this in order to be properly unlocked in the delegate below
        RewardViewItem rewardView = GetItem(reward);
        rewardView.Show(showDelay);
        // The move is delayed by showDelay plus moveDelay so it starts after the item's appear
        // flash. The reward unlocks only in the completion callback, when the item reaches its
        // target.
        rewardView.Move(showDelay + moveDelay, GetTargetPos(reward.type), delegate { unlockThisReward.unlock(); });
    }

    public UnityEngine.Vector3 GetTargetPos(RewardType type)
    {
        // Expects an entry for the reward type. The first matching entry wins if the type appears
        // more than once.
        RewardItemData rewardItemData = System.Array.Find(this.rewardItemData, delegate (RewardItemData element) { return element.type == type; });

        UnityEngine.Vector2 localPos = UnityEngine.Vector2.zero;
        if (rewardItemData.target != null)
        {
            // Converts the target's world position to a screen point with no camera, then to a
            // local point in container, so the item can tween its anchored position there.
            UnityEngine.Vector2 position = UnityEngine.RectTransformUtility.WorldToScreenPoint(null, rewardItemData.target.position);
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(container, position, null, out localPos);
        }
        else
        {
            BRAROZA.Log.Do(BRAROZA.DebugPriority.high, "RewardView - Reward UI target is null!");
        }
        // Returns the zero vector, the container's pivot, when the target is missing.
        return localPos;
    }

    public RewardViewItem GetItem(Reward reward)
    {
        string text = string.Empty;
        // Currency rewards show their amount with a plus sign, airports show the raw identifier,
        // and planes show the localized name looked up by identifier. Any other type leaves the
        // text empty.
        switch (reward.type)
        {
            case RewardType.softCurrency:
                text = "+" + reward.identifier;
                break;
            case RewardType.softCurrencyAdReward:
                text = "+" + reward.identifier;
                break;
            case RewardType.hardCurrency:
                text = "+" + reward.identifier;
                break;
            case RewardType.airport:
                text = reward.identifier;
                break;
            case RewardType.airplaneUnlock:
                text = DictionaryDeserializer.GetText("AirplaneName_" + reward.identifier);
                break;
            case RewardType.airplaneInventory:
                text = DictionaryDeserializer.GetText("AirplaneName_" + reward.identifier);
                break;
        }


        // The matching entry supplies only the icon material here; the target is not used by
        // GetItem.
        RewardItemData rewardItemData = System.Array.Find(this.rewardItemData, delegate (RewardItemData element) { return element.type == reward.type; });

        RewardViewItem item = NewRewardItem();
        item.Set(text, rewardItemData.material);

        return item;
    }

    private RewardViewItem NewRewardItem()
    {
        RewardViewItem item = UnityEngine.Object.Instantiate(rewardItemTemplate);
        item.transform.SetParent(transform);
        item.transform.localScale = UnityEngine.Vector3.one;
        // Offsets each new item by up to 100 units in a random direction so several rewards
        // spawned together do not stack exactly.
        item.GetComponent<UnityEngine.RectTransform>().anchoredPosition = UnityEngine.Random.insideUnitCircle * 100f;
        item.gameObject.SetActive(true);
        return item;
    }
    #endregion
}
