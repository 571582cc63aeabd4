/*
 * Wraps a Unity Button so it shows a price in hard or soft currency, shows whether the balance
 * covers it, and re-raises its clicks through the public OnClick event. Each price setter reads
 * the balance only when assigned, so callers must set the price again after the balance changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BuyButton : MonoBehaviour
{		
	[SerializeField]
	private Text buttonText; 
	[SerializeField]
	private Image softCurrencyImage;
	[SerializeField]
	private Image hardCurrencyImage;
	[SerializeField]
	private Sprite disabledButtonImage;
	[SerializeField]
	private Sprite enabledButtonImage;
	public Button.ButtonClickedEvent OnClick;

	private Text currencyText;
	private Image currencyIcon;
	private Button button;
	private float hardCurrencyPrice;
	private float softCurrencyPrice;
	public bool AllowHardCurrencyForSoftCurrency = true;

	public float HardCurrencyPrice
	{
		get { return hardCurrencyPrice; }
		set 
		{
			hardCurrencyPrice = value;
						
			// Formats with group separators and no decimals, e.g. 12500 shows as "12,500" under a
			// culture that groups with commas; fractions are rounded.
			buttonText.text = string.Format("{0:#,##0}", hardCurrencyPrice);
			
			hardCurrencyImage.gameObject.SetActive(true);
			softCurrencyImage.gameObject.SetActive(false);
			
			// An exact match counts as affordable. Otherwise the disabled sprite and the warning
			// text color are used and IsInteractable becomes false.
			if (AMCore.Instance.inventoryData.HardCurrency >= hardCurrencyPrice) {
				GetComponent<Button>().image.sprite = enabledButtonImage;
				buttonText.color = Color.white;
				IsInteractable = true;
			}
			else {
				GetComponent<Button>().image.sprite = disabledButtonImage;
				buttonText.color = new Color(238/255F,19/255F,19/255F,255/255F);
				IsInteractable = false;
			}
		} 
	}
	
	public float SoftCurrencyPrice
	{
		get { return softCurrencyPrice; }
		set 
		{			
			softCurrencyPrice = value;
			
			buttonText.text = string.Format("{0:#,##0}", softCurrencyPrice);
			
			softCurrencyImage.gameObject.SetActive(true);
			hardCurrencyImage.gameObject.SetActive(false);
			
			if (AMCore.Instance.inventoryData.SoftCurrency >= softCurrencyPrice) {
				GetComponent<Button>().image.sprite = enabledButtonImage;
				buttonText.color = Color.white;
				IsInteractable = true;
			}
			else {
				
				GetComponent<Button>().image.sprite = disabledButtonImage;
				
				// When hard currency may not stand in for soft currency, the text stays white even
				// though the button shows the disabled sprite.
				if(AllowHardCurrencyForSoftCurrency)
					buttonText.color = new Color(238/255F,19/255F,19/255F,255/255F);
				else
					buttonText.color = Color.white;

				IsInteractable = false;
			}
		} 
	}
	
	public Button Button 
	{
		get {
			// Looks up the Button component once and caches it.
			if (button == null) {
				button = GetComponent<Button>();
			}
			return button;
		}
	}
	
	public bool IsInteractable { get; private set; }

	private void Awake()
	{
		// Forwarding the Button's click lets other scripts subscribe to OnClick, which fires once
		// Awake has wired this listener.
		Button.onClick.AddListener(OnClicked);
	}

	private void OnClicked()
	{
		OnClick.Invoke();
	}	
}
