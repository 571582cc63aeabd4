/*
 * Fills a stats panel with one airport's maintenance, capacity, luxury, happiness, gate and
 * weather values, and slides it in from the left or right edge. Start records the panel's authored
 * x offset, then hides it and parks it off-screen. ShowLeft and ShowRight re-anchor the panel to a
 * bottom corner and tween it inward by that offset. Hide tweens it back out and deactivates it.
 * UpdateValues refreshes the bars and labels.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AirportInspectorStatsView : MonoBehaviour
{
	[SerializeField]
	private InventoryStatusBarView maintenanceBar;
	[SerializeField]
	private InventoryStatusBarView capacityBar;
	[SerializeField]
	private InventoryStatusBarView luxuryBar;
	[SerializeField]
	private Text connectionsLabel;
	[SerializeField]
	private RectTransform connectionsContainer;
	[SerializeField]
	private Text happinessLabel;
	[SerializeField]
	private RectTransform happinessContainer;
	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private Text weatherLabel;
	[SerializeField]
	private GameObject weatherIconContainer;
	/// <summary>
	/// Authored anchored x captured in Start. Only its absolute value is used: positive when shown
	/// on the left, negative on the right, so the panel ends up the same distance in from either
	/// edge.
	/// </summary>
	private float identityX;

	private void Start()
	{
		this.identityX = this.rectTransform.anchoredPosition.x;
		base.gameObject.SetActive(false);
		// Parks the panel one width to the right of its anchor, the same spot Hide tweens to.
		this.rectTransform.anchoredPosition = new Vector2(this.rectTransform.sizeDelta.x, 0f);
	}

	public void ShowLeft()
	{
		this.rectTransform.anchorMax = new Vector2(0f, 0f);
		this.rectTransform.anchorMin = new Vector2(0f, 0f);
		this.rectTransform.pivot = new Vector2(0f, 0f);
		// Killing running tweens without completing them keeps a pending Hide's OnComplete from
		// deactivating the panel just after it is shown again.
		this.rectTransform.DOKill(false);
		this.rectTransform.gameObject.SetActive(true);
		this.rectTransform.DOAnchorPosX(Mathf.Abs(this.identityX), 0.5f, false).SetEase(Ease.OutCirc);
	}

	public void ShowRight()
	{
		this.rectTransform.anchorMax = new Vector2(1f, 0f);
		this.rectTransform.anchorMin = new Vector2(1f, 0f);
		this.rectTransform.pivot = new Vector2(1f, 0f);
		this.rectTransform.DOKill(false);
		this.rectTransform.gameObject.SetActive(true);
		// Negated because with a right-side anchor and pivot, moving inward means a smaller x; an
		// identityX of 20 ends at x = -20.
		this.rectTransform.DOAnchorPosX(-Mathf.Abs(this.identityX), 0.5f, false).SetEase(Ease.OutCirc);
	}

	public void Hide()
	{
		this.rectTransform.DOKill(false);
		this.rectTransform.DOAnchorPosX(this.rectTransform.sizeDelta.x, 0.25f, false).SetEase(Ease.OutCirc).OnComplete(delegate
		{
			base.gameObject.SetActive(false);
		});
	}

	public void UpdateValues(AirportWO AirportWO)
	{
		this.maintenanceBar.Index = (int)GameStatsHelper.GetCurrent_AirportMaintenance(AirportWO);
		this.capacityBar.Index = (int)GameStatsHelper.GetCurrent_AirportLandingCapacity(AirportWO);
		this.luxuryBar.Index = (int)GameStatsHelper.GetCurrent_AirportLuxuryBuff(AirportWO);

		// The helper's percentage on a 100 scale is rounded to two decimals, and a negative result
		// is shown as a dash instead of a number.
		double num = Math.Round((double)GameStatsHelper.GetCurrent_AirportHappinessPercentage(AirportWO, 100f), 2);
		if (num < 0.0)
		{
			this.happinessLabel.text = "-";
		}
		else
		{
			this.happinessLabel.text = num + "%";
		}
		this.happinessContainer.gameObject.SetActive(AirportWO.Owned);

		int num3;
		int num4;
		// Fills two counts that are shown as "first/second"; for example, 3 and 5 render as 3/5.
		GameStatsHelper.GetCurrent_AirportAvailableGates(AirportWO, out num3, out num4);
		this.connectionsLabel.text = num3 + "/" + num4;
		this.connectionsContainer.gameObject.SetActive(AirportWO.Owned);

		WeatherCondition weatherCondition = AirportWO.weatherCondition;
		// An unknown condition falls back to good, so the icon and the localized label use the
		// good entries.
		if (weatherCondition == WeatherCondition.unknown)
		{
			weatherCondition = WeatherCondition.good;
		}

		EnableWeatherIcon(this.weatherIconContainer.transform, weatherCondition.ToString());
		this.weatherLabel.text = DictionaryDeserializer.GetText("Weather_" + weatherCondition.ToString(), true);
	}

	private void EnableWeatherIcon(Transform t, string name)
	{
		foreach (Transform child in t.transform)
		{
			// Matches by substring on the child's name: every child whose name contains the
			// condition name is enabled, and the rest are disabled.
			child.gameObject.SetActive(child.name.Contains(name));
		}
	}
}
