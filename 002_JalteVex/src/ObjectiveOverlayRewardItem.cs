using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward item for when the player complies with an Objective.
/// </summary>
public class ObjectiveOverlayRewardItem : MonoBehaviour
{
    [SerializeField] public Image RewardImage;
	[SerializeField] public Text RewardText;
	
	[SerializeField] private Image maskImage;
	[SerializeField] private Image lockImage;
	
	/// <summary>
	/// Both unlock methods currently change nothing.
	/// </summary>
	public void InstantUnlock()
    {
	}
	
	public void Unlock()
	{
	}
}
