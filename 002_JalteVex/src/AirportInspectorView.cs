/*
 * Drives the airport inspector panel, which shows an airport's name, description, flag, popularity
 * stars, warnings, stats and connections. It switches between a world-layer mode and an
 * airport-layer mode by enabling one of two sibling behaviour components. Show stores the airport,
 * picks the mode, offers a one-time tutorial, refreshes values and slides the controls in. Hide
 * kills and reverses the tweens and unsubscribes from weather changes. Completed layer changes
 * call Show again in the matching mode, and while showing, the view polls warning states every
 * frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AirportInspectorView : BaseView
{
	[SerializeField]
	private Image vignetteImage;
	[SerializeField]
	private Image flagImage;
	[SerializeField]
	private GameObject warningsContainer;
	[SerializeField]
	private GameObject happinessWarning;
	[SerializeField]
	private GameObject airqueueWarning;
	[SerializeField]
	private GameObject maintenanceWarning;
	[SerializeField]
	private GameObject deicingWarning;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private RectTransform connectionsContainer;
	[SerializeField]
	private AirportInspectorConnectionView connectionView;
	[SerializeField]
	private Text airportName;
	[SerializeField]
	private Text airportDescription;
	[SerializeField]
	public Button NextButton;
	[SerializeField]
	public Button PreviousButton;
	[SerializeField]
	public Button ZoomButton;
	[SerializeField]
	public Button BackButton;
	[SerializeField]
	public Button SellButton;
	[SerializeField]
	public BuyButton BuyButton;
	[SerializeField]
	public Button WorldLayerUpgradeButton;
	[SerializeField]
	public Button AirportLayerUpgradeButton;
	[SerializeField]
	private AirportInspectorStatsView statsView;
	[SerializeField]
	private InventoryStatusBarView popularityStars;

	[SerializeField]
	private Button helpButton;

	/// <summary>
	/// The inspected airport. Show sets it, and the next/previous navigation also reassigns it
	/// directly before its transition finishes.
	/// </summary>
	public AirportWO AirportWO;

	/// <summary>
	/// Whichever of the world or airport behaviour is currently enabled. Hide calls its OnHide, so
	/// it must be assigned before any Hide.
	/// </summary>
	private BaseAirportInspectorBehaviour currentBehaviour;

	private void Start()
	{
		// Assigned before the Hide call below because Hide calls currentBehaviour.OnHide.
		this.currentBehaviour = base.GetComponent<WorldLevelBehaviour>();
		this.currentBehaviour.enabled = true;
		// The instant hide parks the content, connections and stats off-screen at startup.
		this.Hide(true);
		this.helpButton.onClick.AddListener(new UnityAction(this.OnHelpButtonClicked));
		// Each completed layer change re-shows the inspector in the mode for the new layer.
		AMCore.Instance.gameLayerManager.OnChangeLayerComplete += this.OnGameLayeredChanged;
	}

	private void OnHelpButtonClicked() {
		// Help is offered only for owned airports. The steps chosen depend on the current layer
		// and match the ones Show offers once.
		if (!this.AirportWO.Owned) {
			return;
		}

		if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world) {
			AMCore.Instance.tutorialManager.ShowTutorial(new List<ITutorialStep> {
				new AirportInspectorControlsStep(),
				new AirportInspectorStatsStep()
			}, null);
		} else {
			AMCore.Instance.tutorialManager.ShowTutorial(new List<ITutorialStep> {
				new AirportLayerOpenStep(),
				new AirportLayerBuildingStep()
			}, null);
		}
	}

	private void OnGameLayeredChanged(GameLayerType currentGameLayer)
	{
		// The airport layer maps to isInWorld false; any other layer reopens in world mode.
		if (currentGameLayer == GameLayerType.airport)
		{
			this.Show(this.AirportWO, false);
		}
		else
		{
			this.Show(this.AirportWO, true);
		}
	}

	private void SwitchToAirportMode()
	{
		// The old behaviour is disabled before the swap, so the two behaviours are not enabled
		// together and their OnEnable/OnDisable listener wiring stays paired.
		this.currentBehaviour.enabled = false;
		this.currentBehaviour = base.GetComponent<AirportLevelBehaviour>();
		this.currentBehaviour.enabled = true;
		this.currentBehaviour.OnShow();
		this.vignetteImage.gameObject.SetActive(false);
		// In airport mode the stats panel slides in from the left edge and the connection list is
		// hidden; world mode uses the right edge.
		this.statsView.ShowLeft();
		this.connectionView.gameObject.SetActive(false);
	}

	private void SwitchToWorldMode()
	{
		this.currentBehaviour.enabled = false;
		this.currentBehaviour = base.GetComponent<WorldLevelBehaviour>();
		this.currentBehaviour.enabled = true;
		this.currentBehaviour.OnShow();
		this.vignetteImage.gameObject.SetActive(true);
		this.vignetteImage.DOKill(false);
		this.vignetteImage.DOFade(0.65f, 0.2f);
		this.statsView.ShowRight();
		// The connection list is activated and slid in only for owned airports.
		if (this.AirportWO.Owned)
		{
			this.connectionView.gameObject.SetActive(true);
			this.connectionsContainer.DOKill(false);
			this.connectionsContainer.DOAnchorPosX(0f, 0.5f, false).SetEase(Ease.OutCirc);
		}
	}

	private void Update()
	{
		// Warnings are recomputed every frame while the view is showing, not only when
		// UpdateValues runs.
		if (base.IsShowing)
		{
			this.UpdateWarningStates();
		}
	}

	public void Show(AirportWO airport, bool isInWorld)
	{
		base.Show();
		// Assigned before the mode switch because SwitchToWorldMode and the enabled behaviour's
		// refresh both read it.
		this.AirportWO = airport;

		if (isInWorld) {
			this.SwitchToWorldMode();
			if (airport.Owned) {
				AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep> {
					new AirportInspectorControlsStep(),
					new AirportInspectorStatsStep()
				});
			}
		} else {
			this.SwitchToAirportMode();
			AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep> {
				new AirportLayerOpenStep(),
				new AirportLayerBuildingStep()
			});
		}

		this.content.gameObject.SetActive(true);
		this.warningsContainer.gameObject.SetActive(true);

		this.UpdateValues();
		this.ShowControls();
		DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "FastWhoosh", 1f, false, 0f, 1f, false);
		// Weather changes refresh only the stats panel, until Hide unsubscribes.
		AMCore.Instance.weatherManager.OnWeatherChanged += OnWeatherChanged;
	}

	public void Hide(bool instant)
	{
		base.Hide();

		// The active behaviour gets OnHide before the controls are moved away.
		this.currentBehaviour.OnHide();
		this.HideControls(instant);
		// Running tweens are killed so the fades and slides below start from the current state
		// rather than competing with a Show animation.
		this.vignetteImage.DOKill(false);
		this.connectionsContainer.DOKill(false);
		this.connectionView.StopUpdatingValues();
		if (instant)
		{
			// A zero-duration fade and a direct position set hide these at once, with the
			// connections one width left of their anchor. statsView.Hide still animates over 0.25
			// s in both branches.
			this.vignetteImage.DOFade(0f, 0f);
			this.connectionsContainer.anchoredPosition = new Vector3(-this.connectionsContainer.sizeDelta.x, 0f, 0f);
			this.statsView.Hide();
		}
		else
		{
			DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "FastWhoosh", 1f, false, 0f, 1f, false);
			this.vignetteImage.DOFade(0f, 0.2f);
			this.connectionsContainer.DOAnchorPosX(-this.connectionsContainer.sizeDelta.x, 0.25f, false).SetEase(Ease.OutCirc);
			this.statsView.Hide();
		}
		AMCore.Instance.weatherManager.OnWeatherChanged -= OnWeatherChanged;
		this.warningsContainer.gameObject.SetActive(false);
	}

	private void OnWeatherChanged() {
		this.statsView.UpdateValues(this.AirportWO);
	}

	public void UpdateValues() {
		this.UpdateText();
		this.statsView.UpdateValues(this.AirportWO);
		this.connectionView.UpdateValues(this.AirportWO);

		this.ShowFlagIcon();
	}

	private void ShowFlagIcon()
	{
		// Returns if the image reference is missing or destroyed.
		if (!this.flagImage || this.flagImage == null) {
			return;
		}

		// Skips reloading when the image is inactive and already holds a sprite whose name
		// contains the country. Otherwise it loads Textures/UI/Flags/<Country>, and a path with no
		// sprite makes Resources.Load return null, which clears the image.
		if (!this.flagImage.gameObject.activeSelf && this.flagImage.sprite.name.Contains(AirportWO.Country)) {
			return;
		}

		string spritePath = "Textures/UI/Flags/" + AirportWO.Country;
		Sprite sprite = Resources.Load<Sprite>(spritePath);

		this.flagImage.sprite = sprite;
	}

	private void UpdateText()
	{
		// The name and description are localized by airport key, with the raw key appended in
		// parentheses after the name.
		this.airportName.text = DictionaryDeserializer.GetText("AirportFullName_" + this.AirportWO.Key, true) + " (" + this.AirportWO.Key + ")";
		this.airportDescription.text = DictionaryDeserializer.GetText("AirportDescr_" + this.AirportWO.Key, true);

		// The popularity slot count is truncated to an int star index.
		this.popularityStars.Index = (int)GameStatsHelper.GetCurrent_AirportPopularitySlots(this.AirportWO);
	}

	public void ShowControls()
	{
		this.content.DOKill(false);
		this.content.DOAnchorPosY(0f, 0.5f, false).SetEase(Ease.OutCirc);
		// The help button appears only for owned airports, matching the check in
		// OnHelpButtonClicked.
		this.helpButton.gameObject.SetActive(this.AirportWO.Owned);
	}

	public void HideControls(bool instant)
	{
		if (instant)
		{
			// Parks the content one height below its anchor, the off-screen spot ShowControls
			// tweens up from.
			this.content.anchoredPosition = new Vector3(0f, -this.content.sizeDelta.y);
		}
		else
		{
			this.content.DOKill(false);
			this.content.DOAnchorPosY(-this.content.sizeDelta.y, 0.25f, false).SetEase(Ease.OutCirc);
		}
	}

	public void EnableNextPreviousButtons()
	{
		this.NextButton.interactable = true;
		this.PreviousButton.interactable = true;
	}

	public void DisableNextPreviousButtons()
	{
		this.NextButton.interactable = false;
		this.PreviousButton.interactable = false;
	}

	public void EnableBuyButtonHightlight()
	{
		this.BuyButton.Button.targetGraphic.material = AMCore.Instance.UI.ButtonHighlightMaterial;
		// Pairs with DisableBuyButtonHightlight, which clears the material and destroys the
		// ShaderCustomTime component added here.
		this.BuyButton.Button.targetGraphic.gameObject.AddComponent<ShaderCustomTime>();
	}

	public void DisableBuyButtonHightlight()
	{
		this.BuyButton.Button.targetGraphic.material = null;
		UnityEngine.Object.Destroy(this.BuyButton.Button.targetGraphic.gameObject.GetComponent<ShaderCustomTime>());
	}

	private void UpdateWarningStates()
	{
		// Each of these three warnings mirrors one helper check for the current airport.
		this.airqueueWarning.gameObject.SetActive(GameStatsHelper.DoesAirportHasAirqueues(AirportWO));
		this.maintenanceWarning.gameObject.SetActive(GameStatsHelper.DoesAirportRequireMaintenanceBuilding(AirportWO));
		this.deicingWarning.gameObject.SetActive(GameStatsHelper.DoesAirportRequireDeicingBuilding(AirportWO));
	}

	/// <summary>
	/// An airport counts as unhappy when any connection's gate has zero happiness or is classified
	/// as crowded. The loop returns at the first such gate and returns false when there are no
	/// connections.
	/// </summary>
	private bool IsAirportUnhappy()
	{
		foreach (ConnectionData connectionData in this.AirportWO.Connections)
		{
			if (GameStatsHelper.GetCurrent_GateHappiness(connectionData.Gate) == 0)
			{
				return true;
			}
			if (GameStatsHelper.GetCurrent_GateActivity(connectionData.Gate) == GateActivityClassification.crowded)
			{
				return true;
			}
		}
		return false;
	}
}
