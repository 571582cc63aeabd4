/*
 * Animates a two-state toggle on pointer down. Each press stops running fades, flips toggleState,
 * slides both images between the stored on and off anchor positions, and cross-fades the canvas
 * groups and texts with DOTween. It then reports the new state through OnPointerDownCallback.
 * SetButtonState must run first, because it records the positions the slides use and snaps the
 * alphas to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;


public class TouchDownButton : MonoBehaviour, IPointerDownHandler {

	[SerializeField]
	private Image offImage;
	[SerializeField]
	private Text offText;
	[SerializeField]
	private CanvasGroup offCanvasGroup;

	[SerializeField]
	private Image onImage;
	[SerializeField]
	private Text onText;
	[SerializeField]
	private CanvasGroup onCanvasGroup;

	/// <summary>
	/// Captured in SetButtonState and Vector3.zero until then.
	/// </summary>
	private Vector3 offImageIdentityPos;
	private Vector3 onImageIdentityPos;

	public Action<bool> OnPointerDownCallback;

	// True = ON, False = OFF
	private bool toggleState = true;

	/// <summary>
	/// Total toggle length in seconds, with the fades set as fractions of it; at 0.3 the text
	/// fade-in lasts 0.06 s and starts 0.24 s in.
	/// </summary>
	private float toggleDuration = 0.3f;

	private Ease toggleEase = Ease.OutCirc;

	public void OnPointerDown(PointerEventData eventData){
		// Stops the canvas group and text fades so new tweens don't compete with ones still
		// running.
		StopAllTweens();

		if( toggleState ){
			SetButtonOff();
		} else {
			SetButtonOn();
		}

		if(OnPointerDownCallback != null){
			// Receives the state after flipping, so it gets false right after SetButtonOff.
			OnPointerDownCallback(toggleState);
		}
	}

	public void SetButtonState(bool on){
		onImageIdentityPos = onImage.rectTransform.anchoredPosition;
		offImageIdentityPos = offImage.rectTransform.anchoredPosition;

		if( on ){
			// A zero-duration DOFade sets the alpha immediately.
			onCanvasGroup.DOFade(1f, 0f);
			offCanvasGroup.DOFade(0f, 0f);

            onText.DOFade(1f, 0f);
            offText.DOFade(0f, 0f);

        } else {
			onCanvasGroup.DOFade(0f, 0f);
			offCanvasGroup.DOFade(1f, 0f);

            onText.DOFade(0f, 0f);
            offText.DOFade(1f, 0f);
        }

		toggleState = on;
	}

	private void SetButtonOff(){
		toggleState = false;
		
		//Text fade
		onCanvasGroup.DOFade(1f, 0f);
		offCanvasGroup.DOFade(0f, 0f);
		
		//Text fade
		onText.DOFade(0f, toggleDuration * 0.2f);
		offText.DOFade(0f, toggleDuration * 0.2f);
		
		// Both images start at the on position and slide to the off position; on completion each
		// snaps back to its own stored position.
		onImage.rectTransform.anchoredPosition = onImageIdentityPos;
		offImage.rectTransform.anchoredPosition = onImageIdentityPos;
		onImage.rectTransform.DOAnchorPos(offImageIdentityPos, toggleDuration).OnComplete(() => { onImage.rectTransform.anchoredPosition = onImageIdentityPos; }).SetEase(toggleEase);
		offImage.rectTransform.DOAnchorPos(offImageIdentityPos, toggleDuration).OnComplete(() => { offImage.rectTransform.anchoredPosition = offImageIdentityPos; }).SetEase(toggleEase);

		// The on group fades out during the first half of toggleDuration, and the off group waits
		// that half and then fades in, so they hand over without overlapping.
		onCanvasGroup.DOFade(0f, toggleDuration * 0.5f).SetEase(toggleEase);
		offCanvasGroup.DOFade(1f, toggleDuration * 0.5f).SetDelay(toggleDuration * 0.5f).SetEase(toggleEase);
		
		offText.DOFade(1f, toggleDuration * 0.2f).SetDelay(toggleDuration * 0.8f);
	}

	private void SetButtonOn(){
		toggleState = true;

		//Text fade
		onCanvasGroup.DOFade(0f, 0f);
		offCanvasGroup.DOFade(1f, 0f);

		//Text fade
		onText.DOFade(0f, toggleDuration * 0.2f);
		offText.DOFade(0f, toggleDuration * 0.2f);

		onImage.rectTransform.anchoredPosition = offImageIdentityPos;
		offImage.rectTransform.anchoredPosition = offImageIdentityPos;
		onImage.rectTransform.DOAnchorPos(onImageIdentityPos, toggleDuration).OnComplete(() => { onImage.rectTransform.anchoredPosition = onImageIdentityPos; }).SetEase(toggleEase);
		offImage.rectTransform.DOAnchorPos(onImageIdentityPos, toggleDuration).OnComplete(() => { offImage.rectTransform.anchoredPosition = offImageIdentityPos; }).SetEase(toggleEase);

		onCanvasGroup.DOFade(1f, toggleDuration * 0.5f).SetDelay(toggleDuration * 0.5f).SetEase(toggleEase);
		offCanvasGroup.DOFade(0f, toggleDuration * 0.5f).SetEase(toggleEase);

		
		// Only the on text fades back in; the off text stays at alpha 0.
		onText.DOFade(1f, toggleDuration * 0.2f).SetDelay(toggleDuration * 0.8f);
	}

	private void StopAllTweens(){
		onCanvasGroup.DOKill();
		offCanvasGroup.DOKill();
        onImage.DOKill();
        offImage.DOKill();
        offText.DOKill();
        onText.DOKill();
	}
}
