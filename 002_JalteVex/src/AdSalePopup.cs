/*
 * Shows a store item offered at a discount in exchange for watching an ad. Create instantiates the
 * prefab and renders the item into a texture through the shared render-to-texture viewer. It then
 * fills in the name, both prices, a fixed percentage and the remaining sale time, and Start wires
 * up the buttons afterwards. Every exit path (background tap, cancel, watch) deactivates the
 * viewer's active item and plays the button sound. A background tap closes the popup itself, while
 * cancel and watch hand control to the caller's callbacks.
 */
using System;
using DG.Tweening;
using RALTAVEL.Sim.RenderToTexture;
using UnityEngine;
using UnityEngine.UI;

public class AdSalePopup : BasePopup
{
	private const string PREFAB_PATH = "Prefabs/Popups/AdSalePopup";

	[SerializeField]
	private RawImage rawImage;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text timeLeftText;

	[SerializeField]
	private Text discountText;

	[SerializeField]
	private Text normalPriceText;

	[SerializeField]
	private Text descriptiontext;

	[SerializeField]
	private Text percentageOffText;

	[SerializeField]
	private Button watchButton;

	[SerializeField]
	private GameObject watchButtonLabel;

	[SerializeField]
	private GameObject watchButtonLoader;

	[SerializeField]
	private Button cancelButton;

	private Action buttonClickedCallback;

	private Action cancelButtonClickedCallback;

	/// <summary>
	/// Returns the popup already filled in; the caller is responsible for showing it. The buttons
	/// are wired later, in Start.
	/// </summary>
	public static AdSalePopup Create(AEStoreItem item, Action buttonClicked, Action cancelButtonClickedCallback)
	{
		AdSalePopup adSalePopup = UnityEngine.Object.Instantiate(Resources.Load<AdSalePopup>("Prefabs/Popups/AdSalePopup"));
		adSalePopup.buttonClickedCallback = buttonClicked;
		adSalePopup.cancelButtonClickedCallback = cancelButtonClickedCallback;
		// Both transitions are set to none so the item is put into the viewer without in or out
		// animations; it is shown as neither unlocked nor owned.
		VisualizedStoreItem item2 = new VisualizedStoreItem(item.Itemtype, item.VisualIdentifier, unlockedOrOwned: false)
		{
			transitionInStyle = VisualizedStoreItem.TransitionInStyle.none,
			transitionOutStyle = VisualizedStoreItem.TransitionOutStyle.none
		};
		AMCore.Instance.store.renderToTextureViewer.ActivateStoreItem(item2);
		// The raw image takes the viewer's result texture only after the item has been activated
		// in the viewer.
		adSalePopup.rawImage.texture = AMCore.Instance.store.renderToTextureViewer.GetResult();
		// The percentage is a fixed value, not derived from the two prices: CeilToInt rounds
		// 39.999996 up to 40, which gives the label "-40%" and the value 40 for the description
		// format.
		int num = Mathf.CeilToInt(39.999996f);
		adSalePopup.nameText.text = DictionaryDeserializer.GetText("AirplaneName_" + item.Storeid);
		adSalePopup.percentageOffText.text = $"-{num}%";
		adSalePopup.descriptiontext.text = string.Format(DictionaryDeserializer.GetText("AdSalePopup_Description"), num);
		adSalePopup.discountText.text = $"{item.SoftCurrencySalePrice:#,##0}";
		adSalePopup.normalPriceText.text = $"{item.DefaultSoftCurrencyPrice:#,##0}";
		// With more than one hour left, the plural text gets the Hours component of the span, e.g.
		// 2 h 40 min shows 2. Exactly one hour or less uses the one-hour text.
		if (AMCore.Instance.store.airplaneSaleManager.GetSaleTimeLeft() > new TimeSpan(1, 0, 0))
		{
			int num2 = AMCore.Instance.store.airplaneSaleManager.GetSaleTimeLeft().Hours;
			adSalePopup.timeLeftText.text = string.Format(DictionaryDeserializer.GetText("AdSalePopup_TimeLeftPlural"), num2);
		}
		else
		{
			adSalePopup.timeLeftText.text = DictionaryDeserializer.GetText("AdSalePopup_TimeLeftOneHour");
		}
		return adSalePopup;
	}

	public override void OnBackgroundTap()
	{
		AMCore.Instance.store.renderToTextureViewer.DeactivateActiveItem();
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		Close();
	}

	private void Start()
	{
		// Starts with the label visible and the loader hidden; the watch click reverses this, so
		// the button cannot be pressed again while the caller handles the ad.
		SetWatchButtonInteractable(interactable: true);
		watchButton.onClick.AddListener(OnWatchButtonClicked);
		cancelButton.onClick.AddListener(OnCancelButtonClicked);
	}

	private void OnCancelButtonClicked()
	{
		AMCore.Instance.store.renderToTextureViewer.DeactivateActiveItem();
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		cancelButtonClickedCallback();
	}

	private void OnWatchButtonClicked()
	{
		SetWatchButtonInteractable(interactable: false);
		AMCore.Instance.store.renderToTextureViewer.DeactivateActiveItem();
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		buttonClickedCallback();
	}

	/// <summary>
	/// The label and the loader are always in opposite states: interactable shows the label,
	/// otherwise the loader spins in its place.
	/// </summary>
	private void SetWatchButtonInteractable(bool interactable)
	{
		watchButtonLabel.SetActive(interactable);
		watchButtonLoader.SetActive(!interactable);
		watchButton.interactable = interactable;
	}
}
