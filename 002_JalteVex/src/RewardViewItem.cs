/*
 * Animates one reward label. It flashes in, can tween to a target while its flash and sound mark
 * the arrival, then flashes out and destroys itself. Awake makes it invisible. Show reveals it
 * behind a short flash, and Move or HideAndDestroy end its life. The canvas group alpha switches
 * instantly at the peak of each flash, so the flash hides the jump.
 */
using UnityEngine.UI;
using System;
using DG.Tweening;

public class RewardViewItem : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private Text rewardText;
    [UnityEngine.SerializeField]
    private Image rewardImage;
    [UnityEngine.SerializeField]
    private Image flashImage;
    [UnityEngine.SerializeField]
    private UnityEngine.CanvasGroup canvasGroup;

    private float flashInDuration = .1f;
    private float flashOutDuration = .3f;
    private float moveDuration = 1.25f;

    private void Awake()
    {
        canvasGroup.alpha = 0;
        flashImage.DOFade(0, 0f);
    }

    public void Set(string text, UnityEngine.Material material)
    {
        rewardText.text = text;
        rewardImage.material = material;
    }

    public void Show(float delay)
    {
        // Fades the flash in over 0.1 s after the delay, makes the content visible at full flash,
        // then fades the flash out over 0.3 s. Show(0.5) peaks at 0.6 s and is clear by 0.9 s.
        flashImage.DOFade(1, flashInDuration).SetDelay(delay).OnComplete(() => { canvasGroup.alpha = 1; DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "Whoosh"); });
        flashImage.DOFade(0, flashOutDuration).SetDelay(flashInDuration + delay);
    }
    public void Move(float delay, UnityEngine.Vector2 targetPos, Action onMoveComplete)
    {
        UnityEngine.RectTransform rectTransform = gameObject.GetComponent<UnityEngine.RectTransform>();
        // X eases with InSine and Y with InBack over the same 1.25 s, so the item travels on a
        // curve and overshoots slightly on Y before landing.
        rectTransform.DOAnchorPosX(targetPos.x, moveDuration).SetEase(Ease.InSine).SetDelay(delay);
        rectTransform.DOAnchorPosY(targetPos.y, moveDuration).SetEase(Ease.InBack).SetDelay(delay).OnComplete(delegate {
            // The callback runs before the exit flash begins, so the reward is granted the moment
            // the item lands.
            if (onMoveComplete != null)
            {
                onMoveComplete();
            }
            flashImage.DOFade(1, flashInDuration).OnComplete(delegate { canvasGroup.alpha = 0; });
            // The object is destroyed 0.4 s after arrival, once the flash-out ends.
            flashImage.DOFade(0, flashOutDuration).SetDelay(flashInDuration).OnComplete(delegate { UnityEngine.Object.Destroy(gameObject); });

            DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FilledBarInstantly", .8f);
        });
    }

    /// <summary>
    /// Same exit as the end of Move, without the movement, sound or callback: the content
    /// disappears at the flash peak and the object is destroyed 0.4 s after the delay.
    /// </summary>
    public void HideAndDestroy(float delay)
    {
        flashImage.DOFade(1, flashInDuration).SetDelay(delay).OnComplete(() => { canvasGroup.alpha = 0; });
        flashImage.DOFade(0, flashOutDuration).SetDelay(flashInDuration + delay).OnComplete(() => UnityEngine.Object.Destroy(gameObject));
    }
}
