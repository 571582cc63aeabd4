using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Five star buttons; tapping one reports its rating (1 to 5) to the callback, which closes the
/// popup and decides what follows. The minimum rating for the store is the caller's rule, so the
/// popup reports every rating alike. A background tap closes the popup without a rating.
/// </summary>
public class RateAppPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/RateAppPopup";

    [SerializeField]
    private Button star1Button;

    [SerializeField]
    private Button star2Button;

    [SerializeField]
    private Button star3Button;

    [SerializeField]
    private Button star4Button;

    [SerializeField]
    private Button star5Button;

    private Action<int> buttonClickedCallback;

    public static RateAppPopup Create(Action<int> buttonClicked, int minStarsForRating)
    {
        RateAppPopup popup = Instantiate(Resources.Load<RateAppPopup>(PREFAB_PATH));

        popup.buttonClickedCallback = buttonClicked;

        popup.star1Button.onClick.AddListener(() => popup.OnStarClicked(1));
        popup.star2Button.onClick.AddListener(() => popup.OnStarClicked(2));
        popup.star3Button.onClick.AddListener(() => popup.OnStarClicked(3));
        popup.star4Button.onClick.AddListener(() => popup.OnStarClicked(4));
        popup.star5Button.onClick.AddListener(() => popup.OnStarClicked(5));

        return popup;
    }

    public override void OnBackgroundTap()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        Close();
    }

    void OnStarClicked(int rating)
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        buttonClickedCallback(rating);
    }
}
