/*
 * Lets the player resolve a conflict between a local and a cloud save. Create fills both save
 * views, and each view calls back when it is chosen. Choosing one records which save to keep, sets
 * the matching overwrite warning, deselects the other view, and fades in the confirm and cancel
 * buttons. Confirm passes the choice to the caller. Cancel hides the buttons and resets both
 * views.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveConflictPopup : BasePopup
{
	private const string PREFAB_PATH = "Prefabs/Popups/CloudSaveConflictPopup";

	[SerializeField]
	private SaveGameView localSaveGameView;

	[SerializeField]
	private SaveGameView cloudSaveGameView;

	[SerializeField]
	private Button confirmButton;

	[SerializeField]
	private Button cancelButton;

	[SerializeField]
	private Text overwriteWarningLabel;

	[SerializeField]
	private CanvasGroup buttonContainer;

	/// <summary>
	/// Receives true to restore the cloud save, or false to keep the local one.
	/// </summary>
	private Action<bool> confirmCallback;

	/// <summary>
	/// Only meaningful after a view has been chosen; before that the buttons are not interactable,
	/// so confirm cannot send it.
	/// </summary>
	private bool restoreCloudSave;

	public static CloudSaveConflictPopup Create(SaveGameMetaData cloud, SaveGameMetaData local, Action<bool> confirmCallback)
	{
		CloudSaveConflictPopup cloudSaveConflictPopup = UnityEngine.Object.Instantiate(Resources.Load<CloudSaveConflictPopup>("Prefabs/Popups/CloudSaveConflictPopup"));
		cloudSaveConflictPopup.confirmCallback = confirmCallback;
		cloudSaveConflictPopup.cloudSaveGameView.Set(cloud, isCloud: true, cloudSaveConflictPopup.OnChooseCloudButtonClicked);
		cloudSaveConflictPopup.localSaveGameView.Set(local, isCloud: false, cloudSaveConflictPopup.OnChooseLocalButtonClicked);
		return cloudSaveConflictPopup;
	}

	private void Start()
	{
		confirmButton.onClick.AddListener(OnConfirmButtonClicked);
		cancelButton.onClick.AddListener(OnCancelButtonClicked);
		SetButtonTexts();
		// The confirm buttons start invisible and not interactable until a save is chosen.
		buttonContainer.alpha = 0f;
		buttonContainer.interactable = false;
	}

	private void SetButtonTexts()
	{
		cancelButton.GetComponentInChildren<Text>().text = DictionaryDeserializer.GetText("SaveConflictCancel");
		confirmButton.GetComponentInChildren<Text>().text = DictionaryDeserializer.GetText("SaveConflictConfirm");
	}

	private void OnChooseLocalButtonClicked()
	{
		restoreCloudSave = false;
		overwriteWarningLabel.text = DictionaryDeserializer.GetText("OverwriteCloudGame");
		cloudSaveGameView.SetDeselected();
		ShowConfirm();
	}

	private void OnChooseCloudButtonClicked()
	{
		restoreCloudSave = true;
		overwriteWarningLabel.text = DictionaryDeserializer.GetText("OverwriteLocalGame");
		localSaveGameView.SetDeselected();
		ShowConfirm();
	}

	private void OnConfirmButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		// The callback is optional: without one, confirm only plays the sound.
		if (confirmCallback != null)
		{
			confirmCallback(restoreCloudSave);
		}
	}

	private void OnCancelButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		HideConfirm();
		localSaveGameView.SetNormal();
		cloudSaveGameView.SetNormal();
	}

	private void ShowConfirm()
	{
		// Killing any running fade first stops a half-finished hide from fighting this one.
		// Interactability switches at once, while the alpha eases in over half a second.
		buttonContainer.DOKill();
		buttonContainer.interactable = true;
		buttonContainer.DOFade(1f, 0.5f);
	}

	private void HideConfirm()
	{
		buttonContainer.DOKill();
		// The buttons stop responding immediately, even though they are still visible while the
		// fade runs.
		buttonContainer.interactable = false;
		buttonContainer.DOFade(0f, 0.5f);
	}
}
