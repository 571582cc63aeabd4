/*
 * Shows one airport template in the upgrade shop list. Setup fills in the title, price and
 * picture, and stores a buy callback. The buy button hands the template to that callback. The info
 * button opens a photo view with a text list of the template's buildings. Setup must run before
 * either button is used, since both read the stored template.
 */
using UnityEngine;
using UnityEngine.UI;
public class AirportTemplatePopupItem : MonoBehaviour
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private RawImage image;
	[SerializeField]
	private BuyButton button;
	[SerializeField]
	private Button infoButton;
	[SerializeField]
	private BuildingItemPhotoView photoView;

	private AETemplateItem item;
	private System.Action<AETemplateItem> buyButtonClickedCallback;

	private void Start()
	{
		button.OnClick.AddListener(OnBuyClicked);
		infoButton.onClick.AddListener(OnInfoButtonClicked);
	}

	private void OnInfoButtonClicked()
	{
		photoView.Open(item, titleText.text, string.Empty, CreateBuildingPackList());
	}

	public void UpdateState()
	{
		// Assigning the price to itself reruns the BuyButton setter, which re-checks the price
		// against the current hard currency balance and updates the button's look.
		button.HardCurrencyPrice = button.HardCurrencyPrice;
	}

	public void Setup (AETemplateItem item, System.Action<AETemplateItem> buyButtonClickedCallback)
	{
		this.item = item;	
		
		this.buyButtonClickedCallback = buyButtonClickedCallback;
		
		titleText.text = DictionaryDeserializer.GetText("AirportPack_" + item.Storeid);
		
		button.HardCurrencyPrice = item.HardCurrencyPrice;
				
		image.texture = DalneRix.Instance.textureLoader[item.VisualIdentifier];
	}

	private string CreateBuildingPackList()
	{
		string buildingListText = string.Empty;
		
		// Builds one line per entity, e.g. amounts 2 and 1 give "2x <title>\n1x <title>" with no
		// trailing newline; an empty array gives an empty string.
		for (int i = 0; i < item.AirportEntities.Length; i++) {
			
			string buildingType = DictionaryDeserializer.GetText("BuildingTitle_" + item.AirportEntities[i].info.EntityType);
			
			buildingListText += item.AirportEntities[i].amount +"x " + buildingType;
			
			if (i < item.AirportEntities.Length -1) {
				buildingListText += "\n";
			}
		}

		return buildingListText;
	}
	
	private void OnBuyClicked()
	{
		buyButtonClickedCallback.Invoke(item);
	}
}
