/*
 * Slides a bottom control panel in and out for the inspected airplane and handles its two
 * controls: toggling boarding behaviour and sending the plane to the hangar. Show must run before
 * either control is used, because both handlers read the stored inspector view. Each change is
 * also reported to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AirplaneInspectorControlsView : MonoBehaviour {
	[SerializeField] private Text airplaneName;
	[SerializeField] private RectTransform rectTransform;
	[SerializeField] private TouchDownButton ToggleAirplaneBehaviourButton;
	[SerializeField] private Button RemovePlaneButton;

	private BasePopup popup;

	private AirplaneInspectorView view;
	
	public void Show(AirplaneInspectorView view){
		this.view = view;
		airplaneName.text = DictionaryDeserializer.GetText("AirplaneName_" + view.AirplaneWO.Key);
		// Stops any slide still running so the new tween does not fight an unfinished hide.
		rectTransform.DOKill();
		rectTransform.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutCirc);
		// The toggle shows as on exactly when the plane boards at maximum capacity.
		ToggleAirplaneBehaviourButton.SetButtonState(view.AirplaneWO.BordingPriority == AirplaneBordingPriority.maxCapacity);
	}

	public void Hide(bool instant){
		rectTransform.DOKill();
		if(instant){
			// Parks the panel fully below its anchor, one panel height down, without animating.
			rectTransform.anchoredPosition = new Vector3(0, - rectTransform.sizeDelta.y);
		} else {
			rectTransform.DOKill();
			rectTransform.DOAnchorPosY(-rectTransform.sizeDelta.y, 0.25f).SetEase(Ease.OutCirc);
		}
	}

	void Awake(){
		ToggleAirplaneBehaviourButton.OnPointerDownCallback += OnToggleAirplaneBehaviourButton;
		RemovePlaneButton.onClick.AddListener(OnRemovePlaneButton);
	}

	private void OnToggleAirplaneBehaviourButton(bool toggleState){
		DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.AudioTypes.SoundEffect, "FastWhoosh");

		bool periodic = true;

		// Toggle on selects maximum capacity, reported as non-periodic; toggle off selects
		// fixed-time departures, reported as periodic.
		if (toggleState) {
			view.AirplaneWO.BordingPriority = AirplaneBordingPriority.maxCapacity;
			periodic = false;
		} else {
			view.AirplaneWO.BordingPriority = AirplaneBordingPriority.fixedTime;
		}

		Analytics.DoFlightSettingEvent(view.AirplaneWO.Key, view.AirplaneWO.CurrentAirportKey, view.AirplaneWO.DepartedFromAirportKey, false, periodic);
	}

	private void OnRemovePlaneButton() {
		DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.AudioTypes.SoundEffect, "GenericButton");

		string text = DictionaryDeserializer.GetText("ConfirmAction_sendPlaneToHangar");
		string okButtonText = DictionaryDeserializer.GetText("ConfirmAction_sendPlaneToHangar_OkButton");

		popup = ConfirmActionPopup.Create(text, okButtonText, OnConfirmSendPlaneToHangar, OnCancelSendPlaneToHangar);
		Popup.Show(popup);
	}

	private void OnConfirmSendPlaneToHangar() {
		popup.Close(true);

		// This periodic flag is true when the plane boards at maximum capacity.
		bool periodic = view.AirplaneWO.BordingPriority == AirplaneBordingPriority.maxCapacity;
		Analytics.DoFlightSettingEvent(view.AirplaneWO.Key, view.AirplaneWO.CurrentAirportKey, view.AirplaneWO.DepartedFromAirportKey, true, periodic);

		AMCore.Instance.controllers.airplanes.SendAirplaneToInventory(view.AirplaneWO, true);

		// The plane has left the field, so the whole inspector closes.
		view.Hide(false);
	}

	private void OnCancelSendPlaneToHangar() {
		popup.Close(true);
	}

}
