/*
 * Slides an inventory panel in from the right over a fading dim background, and slides it back out
 * and deactivates it on close, while subclasses fill the panel through OnOpen, OnClose and the
 * shop button. IsOpen guards the open-only work, so the back-button subscription, the hook and the
 * sound run once per open, and each is paired with one unsubscribe on close. The close button, the
 * Android back button and a press on the background itself all go through Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base inventory view. Contains Shop button, background, shows/hides animation and Close button functionality.
/// </summary>
public abstract class BaseInventoryView : BaseView, IPointerDownHandler
{
	[SerializeField] private Button closeButton;
	[SerializeField] protected Button shopButton;
	[SerializeField] private RectTransform rectTransform;
	public bool IsOpen { get; private set; }

	private Image backgroundButton;

	protected virtual void Start()
	{
		backgroundButton = GetComponent<Image>();
		closeButton.onClick.AddListener(OnCloseClicked);
		shopButton.onClick.AddListener(OnShopButtonClicked);
		
        IsOpen = false;
		// Parks the panel off screen at 1.2 times its width, the same spot that Hide slides back
		// to.
		rectTransform.anchoredPosition = new Vector3(rectTransform.rect.width * 1.2f, 0);
		
        gameObject.SetActive(false);
	}
	
    // Shows the inventory and animation sequence
	public override void Show()
	{
		base.Show();
		gameObject.SetActive(true);
		if (IsOpen) return;
		AMCore.Instance.UI.OnAndroidBackButtonPressed += OnBackButtonPressed;
		OnOpen();
        

        DalneRix.Instance.simpleAudioManager.Play (AudioType.SFX, "FastWhoosh");

        
		IsOpen = true;
		
		// Killing without completing stops a running close tween, so its OnComplete cannot
		// deactivate the panel just after it reopens.
		backgroundButton.DOKill(false);
		backgroundButton.color = new Color(0,0,0,0);
		backgroundButton.DOFade(0.45f,0.18f);
		
        rectTransform.DOKill(false);
		rectTransform.DOAnchorPosX(0f,0.18f);
	}

	// Hides the Inventory and animation for exiting
	public override void Hide()
	{
		base.Hide();
		if (!IsOpen) return;
		AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnBackButtonPressed;
		OnClose();

        DalneRix.Instance.simpleAudioManager.Play (AudioType.SFX, "FastWhoosh");

        
		IsOpen = false;
        backgroundButton.DOKill(false);
		backgroundButton.DOFade(0f,0.18f);

        rectTransform.DOKill(false);
		rectTransform.DOAnchorPosX(rectTransform.rect.width * 1.2f,0.18f).OnComplete(()=>
            {
               gameObject.SetActive(false);
            }
		);
	}

	private void OnBackButtonPressed()
	{
		Hide();
	}
	
	private void OnCloseClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play (AudioType.SFX,"GenericButton");
		Hide();
	}
	
	/// <summary>
	/// Set button action for Unity UI elements 
	/// </summary>
	protected abstract void OnShopButtonClicked();
	protected abstract void OnOpen();
	protected abstract void OnClose();

	public void OnPointerDown(PointerEventData eventData)
	{
		// Only a press that lands on this object's own background closes the view; presses on
		// child controls do not.
		if (eventData.pointerPressRaycast.gameObject == gameObject){
			DalneRix.Instance.simpleAudioManager.Play (AudioType.SFX,"GenericButton");
            Hide();
         }
	}
}
