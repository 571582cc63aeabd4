/*
 * Fills one inventory row from a building's shared info and handles its use, sell and
 * required-building buttons. Setting Building pushes the name, picture, four stat bars and the
 * dependency state into the UI, and Amount is set afterward to show the owned count. Use asks the
 * Airport to place the building and hides the inventory. Sell opens an amount popup whose callback
 * sells through the store and lowers the count. The required button reopens the inventory focused
 * on the dependency.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Managers each entry in the List, keeping track of the UI elements and what happens when the buttons inside are pressed
/// </summary>
public class BuildingInventoryListItem : MonoBehaviour
{
	[SerializeField] private Image backgroundImage;
	[SerializeField] private Text nameText;

    [SerializeField] private Button  useButton;
    [SerializeField] private Button  sellButton;
	

    [SerializeField] private Button buildingRequiredButton;
	[SerializeField] private Text buildingRequiredText;
	
    [SerializeField] private RawImage buildingImage;

    [SerializeField] private InventoryStatusBarView popularityBar;
	[SerializeField] private InventoryStatusBarView maintenanceBar;
	[SerializeField] private InventoryStatusBarView capacityBar;
	[SerializeField] private InventoryStatusBarView luxuryBar;
	
	[SerializeField] private Text amountText;
    [SerializeField] private Material highlightMaterial;

	[SerializeField] private Image buildingRequiredBackgroundImage;
	[SerializeField] private Color depedencyAvailableColor;
	[SerializeField] private Color depedencyUnavailableColor;

	private AirportEntitySharedInfo building;
	public AirportEntitySharedInfo Building
	{
		get{ return building; }
		set{
			building = value;
			nameText.text = DictionaryDeserializer.GetText("BuildingTitle_" + building.EntityType.ToString());

            buildingImage.texture = DalneRix.Instance.textureLoader["Graphic_Building_" + building.EntityType.ToString()];

            // Each stat is scaled into a bar fraction by a fixed divisor; for example, 3
            // popularity slots gives 3/6 = 0.5.
            popularityBar.Value = ((float)building.PopularitySlotsInc)/6.0f;
			maintenanceBar.Value = ((float)building.MaintenancePercentageInc)/30.0f;
			capacityBar.Value = ((float)building.LandingSlotsInc)/30.0f;
			luxuryBar.Value = ((float)building.HappinessPercentageInc)/15f;
			
			// Buildings without a dependency leave the required text and button as they were in
			// the template.
			if (HasDependency())
			{	
                buildingRequiredText.gameObject.SetActive (HasDependency());
				// NeedsDependency asks the Airport for slots compatible with this type; if none
				// are found, the dependency is still missing, so the button that leads to it is
				// shown.
				if(NeedsDependency ()){
					buildingRequiredButton.gameObject.SetActive (true);
					buildingRequiredText.text = FindDependencyBuilding ().FullName + " required";
					buildingRequiredBackgroundImage.color = depedencyUnavailableColor;
					buildingRequiredText.color = new Color (1f, 1f, 1f, 1f);
                }
                else{
					buildingRequiredButton.gameObject.SetActive (false);
					buildingRequiredText.text = FindDependencyBuilding ().FullName + " available";
					buildingRequiredBackgroundImage.color = depedencyAvailableColor;
                    buildingRequiredText.color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
        }
	}


    private SellConfirmPopup popup;
    private SellAmountPopup amountPopup;

	private int amount;

	public int Amount
	{
		set
		{
			amount = value;
			// Shown as the count followed by x, so 3 displays as 3x.
			amountText.text = amount + "x";
		}
	}
	

    private void Start()
    {
        useButton.onClick.AddListener(OnUseButton);
        sellButton.onClick.AddListener (OnSellButton);
		buildingRequiredButton.onClick.AddListener(OnRequiredBuildingClicked);
	}
	
	private bool HasDependency()
	{
		// Main buildings never show a dependency, even when their dependency list is not empty.
		return !building.isMainBuilding && building.dependencies.Count > 0;
	}

    private bool NeedsDependency()
    {
		bool dependencyFilled = UnityEngine.Object.FindObjectOfType<Airport> ().GetCompatibleSlots (building.EntityType).Count > 0;
		return !dependencyFilled && HasDependency ();
    }

    private AirportEntitySharedInfo FindDependencyBuilding()
    {
		// Only the first listed dependency is used, and First throws if no shared info has that
		// type.
		AirportEntityType dependencyEntityType = building.dependencies[0];
		
		AirportEntitySharedInfo dependencyBuilding = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.First(a => a.EntityType == dependencyEntityType );

        return dependencyBuilding;
    }
	
	private void OnUseButton()
	{
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");
        AirportEntityType type = building.EntityType;

        UnityEngine.Object.FindObjectOfType<Airport> ().RequestBuildingPlacement (type);

        AMCore.Instance.UI.BuildingInventoryView.Hide ();
	}

	private void OnRequiredBuildingClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX,"GenericButton");
		// Open shows the inventory and then either highlights the dependency's row, if it is
		// owned, or opens the shop on it.
		AMCore.Instance.UI.BuildingInventoryView.Open(FindDependencyBuilding());
	}

    private void OnSellButton()
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");

        // The store entry is matched by reference to this row's shared info.
        var sellableBuilding = AMCore.Instance.store.library.Buildings.Find(a => a.info == building);
        amountPopup = SellAmountPopup.Create(sellableBuilding, OnPopupSellButtonClicked, OnPopupCancelButtonClicked);
        Popup.Show(amountPopup);
    }

    private void OnPopupCancelButtonClicked()
    {
        amountPopup.Close();
    }

    private void OnPopupSellButtonClicked(int sellAmount)
    {
        amountPopup.Close();
        AMCore.Instance.store.manager.Sell(building.EntityType.ToString(), sellAmount);
        // The count drops by the amount sold; selling 3 of 3 reaches 0, and the row is
        // deactivated.
        Amount = amount - sellAmount;
        if(amount == 0) gameObject.SetActive(false);
    }
}
