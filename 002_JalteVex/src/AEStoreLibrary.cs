/*
 * Holds the store catalog in five inspector-set lists and answers lookups by store id. On Start it
 * links each building, airplane, template entry and pack entry to its shared-info record from
 * AMCore's libraries. Buildings and airplanes are matched by key string; template and pack entries
 * are matched by entity type. Lookups search the lists in a fixed order, so an id present in two
 * lists resolves to the earlier one. The context-menu methods are editor tools that fill the lists
 * from world data and shared info, derive template and pack prices from building prices, and log
 * catalog data.
 */
using System.Collections.Generic;
using UnityEngine;

public class AEStoreLibrary : MonoBehaviour {
    [SerializeField]
    public List<AEStoreItem> Airplanes;
    [SerializeField]
    public List<AEStoreItem> Buildings;
    [SerializeField]
    public List<AEStoreItem> Airports;
    [SerializeField]
    public List<AEMiscellaneousItem> Miscellaneous;
    [SerializeField]
    public List<AETemplateItem> Templates;

    /// <summary>
    /// Unity calls this once before the first frame update, so the info links exist only after
    /// Start. AMCore.Instance.libraries.sharedInfo must already be loaded by then.
    /// </summary>
    void Start()
    {
        AddAllSharedInfo();
    }

    /// <summary>
    /// List.Find returns null when nothing matches, so an entry with no matching shared record gets
    /// null info.
    /// </summary>
    void AddAllSharedInfo()
    {
        var buildingsSharedInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;

        for (var x = 0; x < Templates.Count; x++)
        {
            var template = Templates[x];
            var l = template.AirportEntities.Length;

            // The pre-decrement runs before each test, so a length of 3 visits indexes 2, 1 and 0,
            // and a length of 0 never enters the loop.
            while (--l > -1)
            {
                var wrapper = template.AirportEntities[l];
                wrapper.info = buildingsSharedInfo.Find(item => item.EntityType == wrapper.type);
            }
        }

        for (var x = 0; x < Buildings.Count; x++)
        {
            var building = Buildings[x];
            // Buildings match when the entity type's enum name equals Storeid exactly, so a
            // Storeid must be spelled like the enum member.
            building.info = buildingsSharedInfo.Find(item => item.EntityType.ToString() == building.Storeid);
        }

        for (var x = 0; x < Miscellaneous.Count; x++)
        {
            var bundle = Miscellaneous[x];
            var l = bundle.BuildingPack_List.Length;

            while (--l > -1)
            {
                var wrapper = bundle.BuildingPack_List[l];
                wrapper.info = buildingsSharedInfo.Find(item => item.EntityType == wrapper.type);
            }
        }

        var airplanesSharedInfo = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo;

        for (var x = 0; x < Airplanes.Count; x++)
        {
            var airplane = Airplanes[x];
            airplane.info = airplanesSharedInfo.Find(item => item.Key == airplane.Storeid);
        }
    }


    public AEStoreItem this[string Key]
    {
        get { return GetAssetByStoreId(Key); }
    }

    /// <summary>
    /// Searches Airplanes, Buildings, Airports, Miscellaneous and then Templates, and returns the
    /// first entry with this Storeid. It returns null when none matches.
    /// </summary>
    public AEStoreItem GetAssetByStoreId(string id) {
        AEStoreItem asset = Airplanes.Find(item => item.Storeid == id);

        if (asset != null)
            return asset;
        asset = Buildings.Find(item => item.Storeid == id);

        if (asset != null)
            return asset;
        asset = Airports.Find(item => item.Storeid == id);

        if (asset != null)
            return asset;
        asset = Miscellaneous.Find(item => item.Storeid == id);

        if (asset != null)
            return asset;
        asset = Templates.Find(item => item.Storeid == id);

        if (asset != null)
            return asset;
        return null;
    }

    /// <summary>
    /// Each list is read from its last index down, and Templates are left out. Airplanes [A, B] and
    /// Buildings [C] give B, A, C.
    /// </summary>
    public List<string> AllKeys() {
        var result = new List<string>();
        var i = Airplanes.Count;

        while (--i > -1)
            result.Add(Airplanes[i].Storeid);
        i = Buildings.Count;

        while (--i > -1)
            result.Add(Buildings[i].Storeid);
        i = Airports.Count;

        while (--i > -1)
            result.Add(Airports[i].Storeid);
        i = Miscellaneous.Count;

        while (--i > -1)
            result.Add(Miscellaneous[i].Storeid);
        return result;
    }

    /// <summary>
    /// Same reverse order as AllKeys. Template or any other type matches no branch and yields an
    /// empty list.
    /// </summary>
    public List<string> GetKeys(AEStoreItemType Itemtype) {
        var result = new List<string>();

        if (Itemtype == AEStoreItemType.Airplanes) {
            var i = Airplanes.Count;

            while (--i > -1)
                result.Add(Airplanes[i].Storeid);
        }

        if (Itemtype == AEStoreItemType.Airports) {
            var j = Airports.Count;

            while (--j > -1)
                result.Add(Airports[j].Storeid);
        }

        if (Itemtype == AEStoreItemType.Buildings) {
            var k = Buildings.Count;

            while (--k > -1)
                result.Add(Buildings[k].Storeid);
        }

        if (Itemtype == AEStoreItemType.Miscellaneous) {
            var l = Miscellaneous.Count;

            while (--l > -1)
                result.Add(Miscellaneous[l].Storeid);
        }
        return result;
    }

    /// <summary>
    /// For Airplanes, Airports and Buildings this returns the library's own list, so a caller's
    /// changes to it change the catalog. Miscellaneous gets a new list holding the same items,
    /// because a List&lt;AEMiscellaneousItem&gt; cannot be returned as a List&lt;AEStoreItem&gt;.
    /// Any other type gets a new empty list.
    /// </summary>
    public List<AEStoreItem> GetStoreItems(AEStoreItemType itemType) {
        if (itemType == AEStoreItemType.Airplanes)
            return Airplanes;
        if (itemType == AEStoreItemType.Airports)
            return Airports;
        if (itemType == AEStoreItemType.Buildings)
            return Buildings;
        if (itemType == AEStoreItemType.Miscellaneous) {
            var misc = new List<AEStoreItem>();

            for (var i = 0; i < Miscellaneous.Count; i++)
                misc.Add(Miscellaneous[i]);
            return misc;
        }
        return new List<AEStoreItem>();
    }

    /// <summary>
    /// Returns null both when Templates is null or empty and when no template has this id.
    /// </summary>
    public AETemplateItem GetAiportTemplateByID(string localId) {
        if (Templates == null || Templates.Count == 0)
            return null;
        return Templates.Find(item => item.Storeid == localId);
    }

    /// <summary>
    /// Run from the component's context menu in the inspector. For each world airport it upserts a
    /// StoreItem in the store manager by localId and an AEStoreItem in Airports by Storeid.
    /// Existing records are overwritten in place and missing ones are appended, so a second run
    /// adds no duplicates.
    /// </summary>
    [ContextMenu("Add all Airports")]
    void addAirports() {
        AMCore.SetDirty();
        var worldData = AMCore.Instance.worldData;

        if (worldData == null) {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.high, "Sorry: worldData == null");

            return;
        }

        foreach (var airport in worldData.airports) {
            var currentItem = AMCore.Instance.store.manager.StoreItems.Find(item => item.localId == airport.Key);
            var currentIndex = currentItem == null ? new StoreItem() : currentItem;

            currentIndex.localId = airport.Key;

            if (currentItem == null)
                AMCore.Instance.store.manager.StoreItems.Add(currentIndex);

            // The match also requires Itemtype Airports, so an entry with the same id but another
            // type is not reused, and a new one is added.
            var currentAirport = Airports.Find(item => item.Itemtype == AEStoreItemType.Airports && item.Storeid == airport.Key);
            var currentAEIndex = currentAirport == null ? new AEStoreItem() : currentAirport;

            currentAEIndex.Amount = 1;
            currentAEIndex.Itemtype = AEStoreItemType.Airports;
            currentAEIndex.SoftCurrencyPrice = (int)airport.Price;
            currentAEIndex.Storeid = airport.Key;
            currentAEIndex.Title = airport.FullName;
            currentAEIndex.Description = airport.Description;
            currentAEIndex.YearUnlocked = GameParameters.YEAR_START;
            currentAEIndex.VisualIdentifier = airport.Key;
            currentAEIndex.VisualType = AEStoreVisualType.GameObject;

            if (currentAirport == null)
                Airports.Add(currentAEIndex);
        }
    }

    /// <summary>
    /// Same upsert as addAirports, over shared airplane info. YearUnlocked is not set here, so
    /// existing entries keep their year and new ones keep AEStoreItem's default.
    /// </summary>
    [ContextMenu("Add all Airplanes")]
    void addAirplanes() {
        AMCore.SetDirty();

        if (AMCore.Instance.libraries.sharedInfo == null) {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.high, "sharedInfo not found!");

            return;
        }

        foreach (var airplane in AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo) {
            var currentItem = AMCore.Instance.store.manager.StoreItems.Find(item => item.localId == airplane.Key);
            var currentIndex = currentItem == null ? new StoreItem() : currentItem;

            currentIndex.localId = airplane.Key;

            if (currentItem == null)
                AMCore.Instance.store.manager.StoreItems.Add(currentIndex);

            var currentAirplane = Airplanes.Find(item => item.Itemtype == AEStoreItemType.Airplanes && item.Storeid == airplane.Key);
            var currentAEIndex = currentAirplane == null ? new AEStoreItem() : currentAirplane;

            currentAEIndex.Amount = 1;
            currentAEIndex.Itemtype = AEStoreItemType.Airplanes;
            currentAEIndex.SoftCurrencyPrice = (int)airplane.Price;
            currentAEIndex.Storeid = airplane.Key;
            currentAEIndex.Description = airplane.SummarizedDescription;
            currentAEIndex.Title = airplane.FullName;
            currentAEIndex.VisualIdentifier = airplane.Key;
            currentAEIndex.VisualType = AEStoreVisualType.GameObject;

            if (currentAirplane == null)
                Airplanes.Add(currentAEIndex);
        }
    }

    /// <summary>
    /// Adds one year to every airplane each time it is run.
    /// </summary>
    [ContextMenu("Increment Airplane unlock years by 1")]
    void IncrementAirplaneYears() {
        foreach (var airplane in Airplanes)
            ++airplane.YearUnlocked;
    }

    /// <summary>
    /// Same upsert, keyed by the entity type's enum name. VisualIdentifier is that name with the
    /// "l2_building_" prefix.
    /// </summary>
    [ContextMenu("Add all Buildings")]
    void addBuildings() {
        AMCore.SetDirty();

        if (AMCore.Instance.libraries.sharedInfo == null) {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.high, "sharedInfo not found!");

            return;
        }

        foreach (var building in AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo) {
            var currentItem = AMCore.Instance.store.manager.StoreItems.Find(item => item.localId == building.EntityType.ToString());
            var currentIndex = currentItem == null ? new StoreItem() : currentItem;

            currentIndex.localId = building.EntityType.ToString();

            if (currentItem == null)
                AMCore.Instance.store.manager.StoreItems.Add(currentIndex);

            var currentBuilding = Buildings.Find(item => item.Itemtype == AEStoreItemType.Buildings && item.Storeid == building.EntityType.ToString());
            var currentAEIndex = currentBuilding == null ? new AEStoreItem() : currentBuilding;

            currentAEIndex.Amount = 1;
            currentAEIndex.Itemtype = AEStoreItemType.Buildings;
            currentAEIndex.SoftCurrencyPrice = (int)building.Price;
            currentAEIndex.Storeid = building.EntityType.ToString();
            currentAEIndex.Description = building.SummarizedDescription;
            currentAEIndex.Title = building.FullName;
            currentAEIndex.VisualIdentifier = "l2_building_" + building.EntityType.ToString();
            currentAEIndex.VisualType = AEStoreVisualType.GameObject;

            // The unlock year follows the building's era. An era outside these four cases leaves
            // YearUnlocked as it was, which for a new entry is its default.
            switch (building.EraClass) {
                case Era.Pioneers:
                    currentAEIndex.YearUnlocked = GameParameters.ERA_START_PIONEER;

                    break;
                case Era.Global:
                    currentAEIndex.YearUnlocked = GameParameters.ERA_START_GLOBAL;

                    break;
                case Era.Jet:
                    currentAEIndex.YearUnlocked = GameParameters.ERA_START_JET;

                    break;
                case Era.Modern:
                    currentAEIndex.YearUnlocked = GameParameters.ERA_START_MODERN;

                    break;
            }

            if (currentBuilding == null)
                Buildings.Add(currentAEIndex);
        }
    }

    /// <summary>
    /// A template's soft price is the sum of building price times amount over its entities. Its
    /// hard price is that sum divided by 1000 and rounded. Example: three buildings at 4200 give
    /// 12600 soft, 12.6 and so 13 hard.
    /// </summary>
    [ContextMenu("Calculate Template prices")]
    void CalculatePricesTemplates() {
        Debug.Log("CalculatePricesTemplates - MAKE SURE TO SET THE CORRECT SOFT TO HARD CURRENCY RATIO");

        var totalCost = 0;
        var softToHardCurrency = 1000f;

        foreach (var template in Templates) {
            totalCost = 0;
            foreach (var entityObject in template.AirportEntities) {
                // Each entity's price comes from the Buildings entry whose Storeid equals the
                // entity type's enum name.
                var store = Buildings.Find(item => entityObject.type.ToString() == item.Storeid);

                totalCost += store.SoftCurrencyPrice * entityObject.amount;
            }
            template.SoftCurrencyPrice = totalCost;
            // softToHardCurrency is a float, so the division keeps the fraction until
            // Mathf.RoundToInt rounds it.
            var hardPrice = Mathf.RoundToInt(totalCost / softToHardCurrency);

            template.HardCurrencyPrice = hardPrice;
        }
    }

    /// <summary>
    /// Same calculation as for templates, applied only to Miscellaneous entries whose PackageType
    /// is BuildingPack. Other packages keep their prices.
    /// </summary>
    [ContextMenu("Calculate BuildingPack prices")]
    void CalculatePriceBuildingPacks() {
        Debug.Log("CalculatePriceBuildingPacks - MAKE SURE TO SET THE CORRECT SOFT TO HARD CURRENCY RATIO");

        var totalCost = 0;
        var softToHardCurrency = 1000f;

        // Inside this loop the loop variable shadows the Miscellaneous field, so Miscellaneous
        // means the current entry.
        foreach (var Miscellaneous in Miscellaneous) {
            if (Miscellaneous.PackageType == PackageType.BuildingPack) {
                totalCost = 0;
                foreach (var entityObject in Miscellaneous.BuildingPack_List) {
                    var store = Buildings.Find(item => entityObject.type.ToString() == item.Storeid);

                    totalCost += store.SoftCurrencyPrice * entityObject.amount;
                }
                Miscellaneous.SoftCurrencyPrice = totalCost;
                var hardPrice = Mathf.RoundToInt(totalCost / softToHardCurrency);

                Miscellaneous.HardCurrencyPrice = hardPrice;
            }
        }
    }

    /// <summary>
    /// Gathers one log text in the airplanes variable, giving title and soft price for Airplanes,
    /// Airports and Buildings. Entries sold only for hard currency are skipped, and Miscellaneous
    /// and Templates are not listed.
    /// </summary>
    [ContextMenu("Print all store items + price")]
    void printStoreData() {
        var airplanes = "Airplanes: \n";

        for (var i = 0; i < Airplanes.Count; i++)
            if (!Airplanes[i].OnlyAvailableForHardCurrency)
                airplanes += Airplanes[i].Title + " - " + Airplanes[i].SoftCurrencyPrice + "\n";
        airplanes += "\n\n";
        airplanes += "Airports: \n";
        for (var j = 0; j < Airports.Count; j++)
            if (!Airports[j].OnlyAvailableForHardCurrency)
                airplanes += Airports[j].Title + " - " + Airports[j].SoftCurrencyPrice + "\n";
        airplanes += "\n\n";
        airplanes += "Buildings: \n";
        for (var k = 0; k < Buildings.Count; k++)
            if (!Buildings[k].OnlyAvailableForHardCurrency)
                airplanes += Buildings[k].Title + " - " + Buildings[k].SoftCurrencyPrice + "\n";
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, airplanes);
    }

    /// <summary>
    /// Counts the current airport's entities by type and sums their shared-info prices. It then
    /// builds an AETemplateItem from the counts and logs the composition and the total. Type A
    /// twice and type B once log "2x A" and "1x B".
    /// </summary>
    [ContextMenu("Load templates from file")]
    void loadTemplates() {
        var buildingsInAirport = AMCore.Instance.gameLayerManager.currentAirportWorldObject.GetAllAirportEntities(true);
        var buildingsInAirportDic = new Dictionary<AirportEntityType, int>();
        var buildingInfo = "";
        float totalPrice = 0;

        for (var x = 0; x < buildingsInAirport.Count; x++) {
            var airportEntityType = buildingsInAirport[x].myData.airportEntityType;

            // The first entity of a type adds the type with count 1, and each later one adds one
            // to it.
            if (buildingsInAirportDic.ContainsKey(airportEntityType))
                buildingsInAirportDic[airportEntityType]++;
            else
                buildingsInAirportDic.Add(airportEntityType, 1);
            totalPrice += buildingsInAirport[x].mySharedInfo.Price;
        }

        var template = new AETemplateItem();
        var airportEntity = new List<EntityTemplateWrapper>();

        foreach (var buildingType in buildingsInAirportDic) {
            var entity = new EntityTemplateWrapper();

            entity.amount = buildingType.Value;
            entity.type = buildingType.Key;
            airportEntity.Add(entity);
            buildingInfo += string.Format("{0}x {1}\n", buildingType.Value, buildingType.Key);
        }
        template.AirportEntities = airportEntity.ToArray();
        template.Amount = 1;
        template.Itemtype = AEStoreItemType.Template;
        template.YearUnlocked = GameParameters.YEAR_START;
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, buildingInfo);
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, $@"total price : {totalPrice}");
    }

    /// <summary>
    /// The strict greater-than keeps the first of several equally long titles. An empty Buildings
    /// list logs an empty name.
    /// </summary>
    [ContextMenu("Find entity with longest name")]
    void CheckForLongestName() {
        var longestName = string.Empty;

        for (var i = 0; i < Buildings.Count; i++)
            if (Buildings[i].Title.Length > longestName.Length)
                longestName = Buildings[i].Title;
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, "longestName:\n" + longestName);
    }
}
