/*
 * Builds and holds the 3D object that shows one store item, together with the animation styles
 * used to present it. The constructor picks idle, transition, buy and sell styles and drag
 * permission from the item type and ownership. It then calls InitGameObjectByType, which takes the
 * object from a pool (misc, template, airplanes) or from Resources (buildings, airports), moves it
 * to the Store2.0 layer and hides it. Finally it records the body transform and the shadow's
 * starting pose. Dispose destroys the object and any rendered airport texture.
 */
using UnityEngine;
using BRAROZA;



public class VisualizedStoreItem
{
    //Paths
    public const string buildingsPrefabFolder = "Prefabs/l2_airport_buildings";
    public const string airportsPrefabPath = "Prefabs/Shop 2.0/AirportVisualPrefab";

    /// <summary>
    /// Starting pose values; ScalePrefabToMaxSizes overwrites stateStartScale with the fitted
    /// building scale.
    /// </summary>
    public Vector3 stateStartPos = Vector3.zero;
    public Vector3 stateStartScale = Vector3.one;
    public Quaternion stateStartRotation = Quaternion.identity;

    public AEStoreItemType itemType;
    public string itemKey;
    public bool unlockedOrOwned;
    public GameObject gameObject;
    public Transform transform;
    public Transform bodyTransform;
    public Transform shadowTransform;
    public Vector3 shadowInitalEuler;
    public Vector3 shadowInitalPos;
    public Vector3 shadowInitalScale;

    public bool dragAllowed = true;

    public IdleStyle idleStyle;
    public TransitionInStyle transitionInStyle;
    public TransitionOutStyle transitionOutStyle;
    public BuyStyle buyStyle;
    public SellStyle sellStyle;
    public DecorType decorType;

    /// <summary>
    /// The constructor sets state to transitionIn for every item.
    /// </summary>
    public VisualizeState state;
    public float stateOffset;
    public float statePosition;
    public bool stateDirty;
    public bool isFirstTimeVisible = true;

    /// <summary>
    /// Holds only the airport counter texture rendered in GetPrefab_Airports.
    /// </summary>
    private Texture2D customTexture;

	public VisualizedStoreItem(AEStoreItemType itemType, string itemKey, bool unlockedOrOwned) {

        this.itemType = itemType;
        this.itemKey = itemKey;
        this.unlockedOrOwned = unlockedOrOwned;
        state = VisualizeState.transitionIn;

        // Types without a case here, such as Rows, keep the enum defaults: none for each style,
        // with dragAllowed left true.
        switch (itemType)
        {
            
            case AEStoreItemType.Airplanes:
                // Owned airplanes sit still and can't be dragged; unowned ones hover and can be
                // dragged.
                idleStyle = unlockedOrOwned ? IdleStyle.none : IdleStyle.hover;
                transitionInStyle = TransitionInStyle.flyIn;
                transitionOutStyle = TransitionOutStyle.flyOut;
                buyStyle = BuyStyle.liftOff;
                sellStyle = SellStyle.flyBack;
                dragAllowed = !unlockedOrOwned;
                break;
            case AEStoreItemType.Miscellaneous:
                idleStyle = IdleStyle.pan;
                transitionInStyle = TransitionInStyle.dropIn;
                transitionOutStyle = TransitionOutStyle.scaleOut;
                buyStyle = BuyStyle.spinn;
                sellStyle = SellStyle.collapse;
                break;
            case AEStoreItemType.Template:
                idleStyle = IdleStyle.pan;
                transitionInStyle = TransitionInStyle.dropIn;
                transitionOutStyle = TransitionOutStyle.scaleOut;
                buyStyle = BuyStyle.spinn;
                sellStyle = SellStyle.collapse;
                break;
            case AEStoreItemType.Buildings:
                idleStyle = unlockedOrOwned ? IdleStyle.none : IdleStyle.slowSpin;
                transitionInStyle = TransitionInStyle.dropIn;
                transitionOutStyle = TransitionOutStyle.scaleOut;
                buyStyle = BuyStyle.spinn;
                sellStyle = SellStyle.collapse;
                dragAllowed = !unlockedOrOwned;
                break;
            case AEStoreItemType.Airports:
                idleStyle = IdleStyle.none;
                transitionInStyle = TransitionInStyle.dropIn;
                transitionOutStyle = TransitionOutStyle.flyOut;
                buyStyle = BuyStyle.spinn;
                sellStyle = SellStyle.collapse;
                dragAllowed = false;
                break;

        }
        

        // Must run before the lookups below, which read gameObject; it stays null for Rows or for
        // a key that isn't found.
        InitGameObjectByType();

        SetDecorType(unlockedOrOwned);

        if (gameObject != null) {
            transform = gameObject.transform;
            // The "Holder" child is the animated body when it exists; otherwise the root is used.
            bodyTransform = GameObjectHelper.FindChild(transform, "Holder");
            if (bodyTransform == null) {
                bodyTransform = transform;
            }
            shadowTransform = GameObjectHelper.FindChild(transform, "shadow");
            if (shadowTransform != null) {
                // With no shadow child, the three saved values stay zero vectors.
                shadowInitalEuler = shadowTransform.localEulerAngles;
                shadowInitalPos = shadowTransform.localPosition;
                shadowInitalScale = shadowTransform.localScale;
            }
        }
        
	}


    /// <summary>
    /// Template and Rows have no case, so decorType keeps its current value (none after
    /// construction). For airports, owned maps to airportsSold.
    /// </summary>
    public void SetDecorType(bool unlockedOrOwned) {

        switch (itemType)
        {
            case AEStoreItemType.Airplanes: decorType = unlockedOrOwned ? DecorType.airplaneUnlocked : DecorType.airplaneDefault; break;
            case AEStoreItemType.Miscellaneous: decorType = DecorType.miscDefault; break;
            case AEStoreItemType.Buildings: decorType = unlockedOrOwned ? DecorType.buildingUnlocked : DecorType.buildingDefault; break;
            case AEStoreItemType.Airports: decorType =  unlockedOrOwned ? DecorType.airportsSold : DecorType.airportsForSale; break;
        }
    }

    /// <summary>
    /// Fills gameObject from the source matching itemType; Rows creates nothing. Any object created
    /// is set to the Store2.0 layer recursively and deactivated, so it stays hidden until activated
    /// elsewhere.
    /// </summary>
    public void InitGameObjectByType()  {

        switch (itemType)
        {
            case AEStoreItemType.Miscellaneous:
                gameObject = GetPrefab_Misc(itemKey);
                break;
            case AEStoreItemType.Rows:
                break;
            case AEStoreItemType.Template:
                gameObject = GetPrefab_Misc(itemKey);
                break;
            case AEStoreItemType.Airplanes:
                gameObject = GetPrefab_Airplanes(itemKey);
                break;
            case AEStoreItemType.Buildings:
                gameObject = GetPrefab_Buildings(itemKey);
                break;
            case AEStoreItemType.Airports:
                gameObject = GetPrefab_Airports(this);
                break;

        }

        if (gameObject != null) {
            PhysicsHelper.SetLayerRecursively(gameObject, PhysicsHelper.NameToLayer("Store2.0"));
            gameObject.SetActive(false);
        }
    }

    private GameObject GetPrefab_Misc(string Key) {

        GameObject item = AMCore.Instance.libraries.prefabs.storeMiscPool.Fetch(Key);

        return item;
    }

    /// <summary>
    /// Base airplane scale, applied uniformly on all axes.
    /// </summary>
    private float scaleAirplanes = 1.35f;

    /// <summary>
    /// Owned airplanes come from the airport pool, lose their shadow child and get double scale
    /// (1.35 * 2 = 2.7). Unowned ones come from the world pool at 1.35.
    /// </summary>
    private GameObject GetPrefab_Airplanes(string Key) {
        GameObject item = null;
        float scaleMult = 1.0f;

        if (unlockedOrOwned)
        {
            item = AMCore.Instance.libraries.prefabs.airportAirplanePool.Fetch(Key);
            // A missing key in either pool logs a warning and returns null.
            if (item == null) {
                Log.DoWarning(DebugPriority.Medium, "Key not found!");
                return null;
            }

			Transform shadow = GameObjectHelper.FindChild(item.transform, "shadow");
			if (shadow != null) {
				GameObject.Destroy (shadow.gameObject);
			}

			scaleMult = 2.0f;

        }
        else
        {
			item = AMCore.Instance.libraries.prefabs.worldAirplanePool.Fetch(Key);
			if (item == null) {
				Log.DoWarning(DebugPriority.Medium, "Key not found!");
				return null;
			}
        }

        float maxScale = scaleAirplanes * scaleMult;
	
		item.transform.localScale = new Vector3 (maxScale, maxScale, maxScale);

		// For the XCOR key only, the body/ThrusterFx child is switched off.
		if ("XCOR" == Key) {
			item.transform.Find ("body/ThrusterFx").gameObject.SetActive(false);
		}

        return item;
    }

    /// <summary>
    /// Loads the building prefab named by Key from the buildings folder; returns null if no such
    /// prefab exists.
    /// </summary>
    private GameObject GetPrefab_Buildings(string Key) {
        GameObject item = null;

        GameObject prefab = (GameObject)Resources.Load(buildingsPrefabFolder + "/" + Key);

        if (prefab != null) {

            Transform[] buildings = GameObjectHelper.FindChildren(prefab.transform, "building");
            // When more than one "building" child is found, only the first is cloned into a new
            // wrapper. The clone is shifted so its bounds' horizontal center sits on the wrapper
            // origin; for example, center (4, 2, -3) gives local position (-4, 0, 3), and the
            // height is kept.
            if (buildings != null && buildings.Length > 1) {
                // There are some buildings with multiple buildings as children
                GameObject building1 = GameObject.Instantiate(buildings[0].gameObject);
                Bounds bounds = GameObjectHelper.GetAABoundingBox(building1);
                item = new GameObject(Key + "_wrapper");
                building1.transform.parent = item.transform;
                building1.transform.localPosition = new Vector3(-bounds.center.x, 0f, -bounds.center.z);
            } else {
                item = GameObject.Instantiate(prefab);
            }

            // Fits the half-extents between 35x25x30 and 155x120x155.
            ScalePrefabToMaxSizes(item, new Vector3(35f, 25f, 30f),
                new Vector3(155f, 120f, 155f), 1f);
        }
        return item;
    }

    /// <summary>
    /// Called with this same instance from InitGameObjectByType, so the texture is stored on this
    /// item.
    /// </summary>
    private GameObject GetPrefab_Airports(VisualizedStoreItem item) {
        GameObject airport = null;

        GameObject prefab = (GameObject)Resources.Load(airportsPrefabPath);

        if (prefab != null) {

            // Render text
            FlattenTextureData flatenTextureData = new FlattenTextureData(64, 30, item.itemKey[0] + " " + item.itemKey[1] + " " + item.itemKey[2] ,
				Color.white, LCFont.Verdana, LCFontSize._48, TextAnchor.MiddleCenter, -1, false);
                    
            // Kept in customTexture so Dispose can destroy it; it is created even when the counter
            // lookup below fails.
            item.customTexture = DalneRix.Instance.textureUtility.FlattenTexture(128, 64, new FlattenTextureData[] { flatenTextureData }, true, false, true);

            airport = (GameObject)GameObject.Instantiate(prefab);
            Transform counter = airport.transform.FindChild("counter_bare");
            // Only a counter with at least two materials gets the label, placed on its second
            // material.
            if (counter != null && counter.GetComponent<Renderer>().materials.Length > 1) {
                counter.GetComponent<Renderer>().materials[1].mainTexture = item.customTexture;
            }
        }
        return airport;
    }


    /// <summary>
    /// Compares the bounds' half-extents with the limits. If any axis is too large, the smallest
    /// ratio shrinks the object until every axis fits. Otherwise, if any axis is too small, the
    /// largest ratio grows it until every axis reaches its minimum, which can push another axis
    /// past its maximum. Example: extents (310, 60, 100) against max (155, 120, 155) give ratios
    /// 0.5, 2 and 1.55, so the factor is 0.5.
    /// </summary>
    private void ScalePrefabToMaxSizes(GameObject prefab, Vector3 minSize, Vector3 maxSize, float scaleMultiplier = 1f) {
        Bounds boundsNew = GameObjectHelper.GetAABoundingBox(prefab);
        Vector3 scale = prefab.transform.localScale;
        float scaleFactor = 1f;
        if (boundsNew.extents.x > maxSize.x || boundsNew.extents.y > maxSize.y || boundsNew.extents.z > maxSize.z) {
            scaleFactor = Mathf.Min(maxSize.x/boundsNew.extents.x, maxSize.y/boundsNew.extents.y, maxSize.z/boundsNew.extents.z);
        } else if (boundsNew.extents.x < minSize.x || boundsNew.extents.y < minSize.y || boundsNew.extents.z < minSize.z){
            scaleFactor = Mathf.Max(minSize.x/boundsNew.extents.x, minSize.y/boundsNew.extents.y, minSize.z/boundsNew.extents.z);
        }

        prefab.transform.localScale = new Vector3(scale.x * scaleFactor * scaleMultiplier, scale.y * scaleFactor * scaleMultiplier, scale.z * scaleFactor * scaleMultiplier);
        // The fitted scale becomes this item's starting scale.
        stateStartScale = prefab.transform.localScale;
    }

	/// <summary>
	/// Only gameObject and bodyTransform are cleared; transform and shadowTransform keep their
	/// references to the destroyed object.
	/// </summary>
	public void Dispose()  {
		if (gameObject != null) {
				GameObject.Destroy (gameObject);
		}

		if (customTexture != null) {
			GameObject.Destroy (customTexture);
		}

		gameObject = null;
		bodyTransform = null;
	}


    public enum VisualizeState
    {
        idle,
        transitionIn,
        transitionOut,
        buyItem,
        sellItem,
    }

    public enum IdleStyle
    {
        none,
        hover,
        slowSpin,
        pan,
    }

	public enum TransitionInStyle
    {
        none,
        flyIn,
        scaleIn,
        dropIn,
    }

    public enum TransitionOutStyle
    {
        none,
        flyOut,
        scaleOut,
    }

    public enum BuyStyle
    {
        none,
        liftOff,
        spinn,
    }

    public enum SellStyle
    {
        none,
        flyBack,
        collapse,
    }

    /// <summary>
    /// SetDecorType chooses among these by type and ownership.
    /// </summary>
    public enum DecorType
    {
        none,
        airplaneDefault,
        airplaneUnlocked,
        buildingDefault,
        buildingUnlocked,
        airportsForSale,
        airportsSold,
        miscDefault,
    }
}
