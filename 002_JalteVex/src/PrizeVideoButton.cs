/*
 * Drives one prize button. The Interactable setter starts a flash and an endless bob, or stops the
 * flash. Clicks reach OnClick only while the button is interactable. RevealPrize plays one of two
 * sequences: a win that spins, enlarges and flies the reward view to its target, or a loss that
 * shrinks the item and destroys the reward view. Awake records the shake item's rest scale and
 * position, and later animations build on those values.
 */
using System;
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PrizeVideoButton : MonoBehaviour
{
    public Action OnClick;

    [SerializeField]
    private CanvasGroup cover;

    [SerializeField]
    private RectTransform shakeItem;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image flash;

    private bool interactable;

    public Reward myReward;
    public RewardViewItem rewardViewItem;

    private Vector3 identityScale = Vector3.one;
    private Vector3 identityPos = Vector3.one;

    public bool Interactable
    {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;

            if (interactable)
            {
                cover.alpha = 1f;

                flash.DOKill();
                flash.DOFade(0f, 0f);

                // Staggers the flash by sibling order: index 0 starts after 0.5 s and index 2
                // after 1.5 s, so buttons in a row flash one after another.
                float delay = 0.5f + transform.GetSiblingIndex() * 0.5f;
                flash.DOFade(0.6f, 0.25f).SetDelay(delay);
                flash.DOFade(0f, 0.5f).SetDelay(delay + 0.25f);

                // Kills running tweens and snaps back to the rest pose from Awake, then starts an
                // endless yoyo bob of 20 units with a random 1–2 s period.
                shakeItem.DOKill();
                shakeItem.transform.localScale = identityScale;
                shakeItem.transform.rotation = Quaternion.identity;
                shakeItem.transform.localPosition = identityPos;
                shakeItem.DOLocalMoveY(identityPos.y + 20f, UnityEngine.Random.Range(1f, 2f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                flash.DOKill();
                flash.DOFade(0f, 0f);
            }
        }
    }

    public void RevealPrize(bool hasWon, Action OnRevealComplete)
    {
        if (hasWon)
        {
            DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "FillingUpBar");
            shakeItem.DOScale(identityScale * 1.2f, 1.5f);
            shakeItem.DORotate(new Vector3(0, 0, 360 * 6), 2.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCirc);
            rewardViewItem.Show(1.5f);
            cover.DOFade(0f, 0.5f).SetDelay(1.5f);
            shakeItem.DOScale(identityScale * 2f, 1f).SetEase(Ease.OutCirc).SetDelay(1.5f);

            // The reward is unlocked and OnRevealComplete runs only in the winning branch, after
            // the 5 s move finishes; the losing branch never calls OnRevealComplete.
            rewardViewItem.Move(5f, AMCore.Instance.UI.RewardView.GetTargetPos(myReward.type), delegate { 

                myReward.unlock();
                OnRevealComplete(); 
            });
        }
        else
        {
            shakeItem.DOScale(shakeItem.transform.localScale * 0.8f, 1.5f);

            cover.DOFade(0.3f, 1.5f);
            rewardViewItem.Show(2.5f);
            cover.DOFade(0f, 0.5f).SetDelay(2.5f);
            rewardViewItem.HideAndDestroy(5f);
        }
    }

    void Awake()
    {
        button.onClick.AddListener(OnButtonClicked);

        identityScale = shakeItem.transform.localScale;
        identityPos = shakeItem.transform.localPosition;

    }

    void OnButtonClicked()
    {
        if (!Interactable)
            return;

        if (OnClick != null)
            OnClick();
    }
}
