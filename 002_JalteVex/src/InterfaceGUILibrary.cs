/*
 * Maps interface element names to texture resources for the in-game HUD, timeline, tutorial,
 * reward and advisor screens. It has two kinds of members: public string fields that only hold
 * resource key names, and Texture2D properties that, on every read, pass a fixed key to the
 * TextureResourceLoader found at construction. Nothing is cached here, so each property read goes
 * back through the loader's indexer and GetAssetByKey. Some keys get
 * DictionaryDeserializer.GetImageSuffix() appended, either once in a field initializer or on every
 * read in a getter.
 */
using UnityEngine;

/// <summary>
/// A plain C# class, not a MonoBehaviour, so it is created with new and has no Unity lifecycle of
/// its own.
/// </summary>
public class InterfaceGUILibrary
{
    /// <summary>
    /// Assigned only in the constructor, so a loader that appears later is not picked up, and a
    /// null here makes every Texture2D property throw NullReferenceException when read.
    /// </summary>
    TextureResourceLoader textureLibrary;

    /// <summary>
    /// Must run after a loader exists in the scene, because this is the only place the lookup
    /// happens.
    /// </summary>
    public InterfaceGUILibrary()
    {
        // Object here is UnityEngine.Object, and FindObjectOfType returns an active loader or
        // null. The loader's Awake destroys its own GameObject when more than one loader is found,
        // and otherwise marks itself DontDestroyOnLoad.
        textureLibrary = (TextureResourceLoader)Object.FindObjectOfType(typeof(TextureResourceLoader));
    }

    /// <summary>
    /// The string fields hold key names only; nothing in this class turns them into textures.
    /// </summary>
    [HideInInspector]
    public string timeline_white_background = "history_text_background";

	/// <summary>
	/// The suffix is read once, when the field initializer runs during construction. If
	/// GetImageSuffix returned "_x", this key would be "missing_photo_x" and would stay that way
	/// for this instance even if the suffix changed later.
	/// </summary>
	[HideInInspector]
	public string timeline_historical_missing_photo = "missing_photo" + DictionaryDeserializer.GetImageSuffix();
	[HideInInspector]
	public string timeline_historical_1919_photo1 = "1919_Queen-Wilhelminia";
	[HideInInspector]
	public string timeline_historical_1920_photo = "1920_mei_-Eerste-RALTAVEL--piloot-bij-de-DH16";
	[HideInInspector]
	public string timeline_historical_1921 = "1921"; 
	[HideInInspector]
	public string timeline_historical_1921_photo = "1921_jan_-opening-ticket-office-leidseplein";
	[HideInInspector]
	public string timeline_historical_1922 = "1922";
	[HideInInspector]
	public string timeline_historical_1923 = "1923";
	[HideInInspector]
	public string timeline_historical_1924 = "1924";
	[HideInInspector]
	public string timeline_historical_1925 = "1925";
	[HideInInspector]
	public string timeline_historical_1926 = "1926";
	[HideInInspector]
	public string timeline_historical_1927 = "1927";
	[HideInInspector]
	public string timeline_historical_1928 = "1928";
	[HideInInspector]
	public string timeline_historical_1929 = "1929";
	[HideInInspector]
	public string timeline_historical_1930 = "1930";
	[HideInInspector]
	public string timeline_historical_1930_photo = "1930_Josephine-Baker-with-Pilots-tamsen-and-OrlandRALTAVEL-520690";
	[HideInInspector]
	public string timeline_historical_1931 = "1931";
	[HideInInspector]
    public string timeline_historical_1931_photo = "1931_jan_Departures-board-at-Schiphol";
	[HideInInspector]
	public string timeline_historical_1932 = "1932";
	[HideInInspector]
	public string timeline_historical_1933 = "1933";
	[HideInInspector]
	public string timeline_historical_1934 = "1934";
	[HideInInspector]
	public string timeline_historical_1934_photo = "1934_vertrek-Snip";
	[HideInInspector]
	public string timeline_historical_1935 = "1935";
	[HideInInspector]
	public string timeline_historical_1936 = "1936";
	/// <summary>
	/// The era keys take no image suffix, unlike missing_photo, so they name the same resource
	/// whatever the suffix is.
	/// </summary>
	[HideInInspector]
    public string timeline_historical_global_age = "global_age";
    [HideInInspector]
    public string timeline_historical_jet_age = "jet_age";
	[HideInInspector]
    public string timeline_historical_modern_age = "modern_age";
	[HideInInspector]
	public string timeline_historical_1937 = "1937";
	[HideInInspector]
	public string timeline_historical_1937_photo = "1937_RALTAVEL-53549_Douglas-DC-3-destination-Jakarta";
	[HideInInspector]
	public string timeline_historical_1938 = "1938";
	[HideInInspector]
	public string timeline_historical_1938_photo = "1938_jan_Platform-construction-Schiphol--concrete-replaced-grass";
	[HideInInspector]
	public string timeline_historical_1939 = "1939";
	[HideInInspector]
	public string timeline_historical_1939_photo = "1939_jan_Air-Traffic-Control-SPL";
	[HideInInspector]
	public string timeline_historical_1940 = "1940";
	[HideInInspector]
	public string timeline_historical_1941 = "1941";
	[HideInInspector]
	public string timeline_historical_1942 = "1942";
	[HideInInspector]
	public string timeline_historical_1943 = "1943";
	[HideInInspector]
	public string timeline_historical_1944 = "1944";
	[HideInInspector]
	public string timeline_historical_1945 = "1945";
	[HideInInspector]
	public string timeline_historical_1946 = "1946";
	[HideInInspector]
	public string timeline_historical_1946_photo = "1946_start-of-scheduled--service-between-AMS-NYC_RALTAVEL-4171-NY-1946";
	[HideInInspector]
	public string timeline_historical_1947 = "1947";
	[HideInInspector]
	public string timeline_historical_1947_photo = "1947_-RALTAVEL-freight-poster-designed-by-Rens-ter-Wolde";
	[HideInInspector]
	public string timeline_historical_1948 = "1948";
	[HideInInspector]
	public string timeline_historical_1949 = "1949";
	[HideInInspector]
	public string timeline_historical_1950 = "1950";
    [HideInInspector]
	public string timeline_historical_1951 = "1951";
	[HideInInspector]
	public string timeline_historical_1951_photo = "1951_arrival-of-Prins-Bernhard-from-South-AmericaRALTAVEL-601840-PRBernhard";
	[HideInInspector]
	public string timeline_historical_1954_photo = "1954-boarding-a-convair-liner513248";
	[HideInInspector]
	public string timeline_historical_1955_photo1 = "1955_RALTAVEL-771-3";
	[HideInInspector]
	public string timeline_historical_1956_photo1 = "1956_RALTAVEL-609627";
	[HideInInspector]
	public string timeline_historical_1956_photo2 = "1956_RALTAVEL-position";
	[HideInInspector]
	public string timeline_historical_1956_photo3 = "1956-RALTAVEL-7110";
	[HideInInspector]
	public string timeline_historical_1958_photo = "1958_-DC&-over-North-PoleRALTAVEL-Noordpool";
	[HideInInspector]
	public string timeline_historical_1960_photo = "1960_RALTAVEL-Ingrid-Bergman-1960";
	[HideInInspector]
	public string timeline_historical_1961_photo = "1961_-a-cow-boarding-a-Douglas-DC-7619351";
	[HideInInspector]
	public string timeline_historical_1965_photo = "1965_RALTAVEL-gina-Lollobrigida";
	[HideInInspector]
	public string timeline_historical_1967_photo2 = "1967-instappen-DC-8";
	[HideInInspector]
	public string timeline_historical_1969_photo1 = "1969_RALTAVEL-New-Look";
	[HideInInspector]
	public string timeline_historical_1970_photo = "1970_RALTAVEL-uniformsRALTAVEL-MAI9481";
	[HideInInspector]
	public string timeline_historical_1975_photo = "1975_SchipholRALTAVEL-632189";
	[HideInInspector]
	public string timeline_historical_1976_photo1 = "1976_-A-flight-Simulator-as-cargo_RALTAVEL-3199-747-c";
	[HideInInspector]
	public string timeline_historical_1989_photo = "1989_arrival-of-747_400RALTAVEL-89214";
		
	/// <summary>
	/// Changing a value changes the key that readers of the field pass on, while renaming a field
	/// breaks those readers at compile time.
	/// </summary>
	[HideInInspector]
	public string timeline_unlock_constellation= "unlock_constellation";
	[HideInInspector]
	public string timeline_unlock_convair = "unlock_convair";
	[HideInInspector]
    public string timeline_unlock_fokker_VII = "unlock_fokker_VII";
	[HideInInspector]
    public string timeline_unlock_fokker_VIII = "unlock_fokker_VIII";
	[HideInInspector]
    public string timeline_unlock_dch9b = "unlock_dch9b";
	/// <summary>
	/// These values join two parts with a plus sign, and this class keeps the string whole without
	/// splitting it.
	/// </summary>
	[HideInInspector]
	public string timeline_unlock_dc2_plus_photo = "1935+unclock_dc2";
	[HideInInspector]
	public string timeline_unlock_dc6_plus_photo = "1946+unlock_dc6";
	[HideInInspector]
	public string timeline_unlock_constellation_plus_photo= "1947+unlock_constellation";
	[HideInInspector]
	public string timeline_unlock_convair_plus_photo = "1948+unlock_convair";
	[HideInInspector]
	public string timeline_unlock_dc8_plus_photo = "1960+unlock_dc8";
	[HideInInspector]
	public string timeline_unlock_dc10_plus_photo = "1970+unlock_dc10";
	[HideInInspector]
	public string timeline_unlock_737 = "unlock_737";
	[HideInInspector]
	public string timeline_unlock_747 = "unlock_747";
	[HideInInspector]
	public string timeline_unlock_767 = "unlock_767";
	[HideInInspector]
	public string timeline_unlock_777 = "unlock_777";
	[HideInInspector]
	public string timeline_unlock_787 = "unlock_787";
	[HideInInspector]
	public string timeline_unlock_789 = "unlock_789";
	[HideInInspector]
	public string timeline_unlock_a310 = "unlock_a310";
	[HideInInspector]
	public string timeline_unlock_a330 = "unlock_a330";
	[HideInInspector]
	public string timeline_unlock_dc2 = "unlock_dc2";
	[HideInInspector]
	public string timeline_unlock_dc6 = "unlock_dc6";
	[HideInInspector]
	public string timeline_unlock_dc8 = "unlock_dc8";
	[HideInInspector]
	public string timeline_unlock_dc10 = "unlock_dc10";
	[HideInInspector]
    public string timeline_unlock_embrear = "unlock_embrear";

	/// <summary>
	/// unlock_new_location holds "unlock_city", so a field's name and its key value can differ.
	/// </summary>
	[HideInInspector]
	public string unlock_new_plane = "unlock_new";
	[HideInInspector]
	public string unlock_new_location = "unlock_city";
	/// <summary>
	/// The four sticker keys end in _sticker, which keeps them apart from the era keys global_age,
	/// jet_age and modern_age held by the timeline fields.
	/// </summary>
	[HideInInspector]
    public string unlock_new_age_global = "global_age_sticker";
    [HideInInspector]
    public string unlock_new_age_jet = "jet_age_sticker";
	[HideInInspector]
    public string unlock_new_age_pioneer = "pioneer_age_sticker";
	[HideInInspector]
	public string unlock_new_age_modern = "modern_age_sticker";

    /// <summary>
    /// As with missing_photo, the suffix is fixed when the instance is built; the about_* getters
    /// below append it on each read instead, so they follow a suffix change and this field does
    /// not.
    /// </summary>
    [HideInInspector]
    public string done_stamp = "mission_completed" + DictionaryDeserializer.GetImageSuffix();
	
	/// <summary>
	/// Get the texture for the timeline border background
	/// </summary>
	public Texture2D timeline_border { 
		// Every getter casts the loader's result to Texture2D. A found asset of another type
		// throws InvalidCastException at that cast, while a null result stays null and reaches the
		// caller.
		get { return textureLibrary["border"]; } 
	}
	
    /// <summary>
    /// Uses its own key, separate from timeline_border, and both are looked up afresh on every
    /// read.
    /// </summary>
    public Texture2D timeline_border_cheat
    {
        get { return textureLibrary["border_cheat"]; }
    }
	
	/// <summary>
	/// Get the texture for the choice background
	/// </summary>
	public Texture2D choice_background { 
		// The key must match the loader's asset key exactly as written; a typo gives whatever
		// GetAssetByKey returns for an unknown key.
		get { return textureLibrary["choice_background"]; } 
	}
	
	/// <summary>
	/// Get the texture for the choice button
	/// </summary>
	public Texture2D choice_btn { 
		get { return textureLibrary["choice_btn"]; } 
	}
	
	/// <summary>
	/// Get the help arrow for the game help system
	/// </summary>
	public Texture2D help_arrow {
		get { return textureLibrary["help_arrow"]; }
	}
	
	//Tutorial images
	public Texture2D tutorial_RALTAVEL_logo { get { return textureLibrary["01"]; } }
	public Texture2D tutorial_advisors { get { return textureLibrary["02"]; } }
	public Texture2D tutorial_1919 { get { return textureLibrary["03"]; } }
	public Texture2D tutorial_RALTAVEL_credits { get { return textureLibrary["04"]; } }
	public Texture2D tutorial_advisors_destination { get { return textureLibrary["05"]; } }
	public Texture2D tutorial_AMS { get { return textureLibrary["06"]; } }
	public Texture2D tutorial_AMS_cursor { get { return textureLibrary["07"]; } }
	public Texture2D tutorial_build_btn { get { return textureLibrary["08"]; } }
	public Texture2D tutorial_gate { get { return textureLibrary["09"]; } }
	public Texture2D tutorial_buildlist { get { return textureLibrary["10"]; } }
	public Texture2D tutorial_London { get { return textureLibrary["11"]; } }

    public Texture2D tutorial_airplane_icons { get { return textureLibrary["13"]; } }
    public Texture2D tutorial_airplane_btn { get { return textureLibrary["14"]; } }
    /// <summary>
    /// Each about_* getter builds its key by concatenation on every read, so it makes a new string
    /// per access and picks up the current suffix. With suffix "_x", about_advisor looks up
    /// "about_advisor_x".
    /// </summary>
    public Texture2D about_advisor { get { return textureLibrary["about_advisor" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_airplane { get { return textureLibrary["about_airplane" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_airplane_list { get { return textureLibrary["about_airplane_list" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_building { get { return textureLibrary["about_building" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_buttons { get { return textureLibrary["about_buttons" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_capacity { get { return textureLibrary["about_capacity" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_flightcard { get { return textureLibrary["about_flightcard" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_income { get { return textureLibrary["about_income" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_interface { get { return textureLibrary["about_interface" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_luxury { get { return textureLibrary["about_luxury" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_maintenance { get { return textureLibrary["about_maintenance" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_popularity { get { return textureLibrary["about_popularity" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_selling { get { return textureLibrary["about_selling" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_shop { get { return textureLibrary["about_shop" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D about_upgrade { get { return textureLibrary["about_upgrade"]; } }
    public Texture2D about_zooming { get { return textureLibrary["About_zooming" + DictionaryDeserializer.GetImageSuffix()]; } }
    /// <summary>
    /// tutorial_connection and the two *_seperate getters use fixed keys with no suffix, unlike the
    /// about_* group.
    /// </summary>
    public Texture2D tutorial_connection { get { return textureLibrary["connection_icons"]; } }

    public Texture2D tutorial_airplane_icons_seperate { get { return textureLibrary["airplane_icons"]; } }
    public Texture2D tutorial_building_icons_seperate { get { return textureLibrary["building_icons"]; } }

    /// <summary>
    /// about_switch reads the switch_help key, so its name and key differ, but it appends the
    /// suffix the same way as the about_* getters.
    /// </summary>
    public Texture2D about_switch { get { return textureLibrary["switch_help" + DictionaryDeserializer.GetImageSuffix()]; } }
    public Texture2D tutorial_terminal_upgrade { get { return textureLibrary["terminal_upgrade"]; } }
    public Texture2D tutorial_exit_airport { get { return textureLibrary["Back_layer_one"]; } }

    public Texture2D rewards_screen_background { get { return textureLibrary["temp_reward_transparent_background"]; } }
    public Texture2D rewards_screen_skip_button { get { return textureLibrary["reward_verder_button"]; } }

    //era image
    public Texture2D era_end_first { get { return textureLibrary["era_end_first"]; } }

    /// <summary>
    /// The four reward card getters share one key prefix, and transparent is among them despite its
    /// general name.
    /// </summary>
    public Texture2D reward_questionmark { get { return textureLibrary["reward_kaart_unknown"]; } }
    public Texture2D reward_shadow { get { return textureLibrary["reward_kaart_schaduw"]; } }
    public Texture2D reward_credits { get { return textureLibrary["reward_kaart_credits"]; } }
    public Texture2D transparent { get { return textureLibrary["reward_kaart_transparent"];  } }

	/* Advisor Button */
	public Texture2D advisor_btn_plane { get { return textureLibrary["advisor_hud_plane"]; } }
	public Texture2D advisor_btn_build { get { return textureLibrary["advisor_hud_build"]; } }
	/// <summary>
	/// advisor_btn_exclamation reads a key without the advisor_hud_ prefix that the other two use.
	/// </summary>
	public Texture2D advisor_btn_exclamation { get { return textureLibrary["advisor_uitroepteken"]; } }

	/* Checkbox for game ui */
	public Texture2D checkbox { get { return textureLibrary["check_background"]; } }
	public Texture2D checkbox_check { get { return textureLibrary["check_vink"]; } }
	
	/* Checklist background for advisor */
	public Texture2D checklist_background_middle { get { return textureLibrary["main_menu_uitklap_body"]; } }
	public Texture2D checklist_background_bottom { get { return textureLibrary["main_menu_uitklap_bottom"]; } }
	/// <summary>
	/// Reads message_top, the same key as both btn_default_bg getters at the end, so all three
	/// request the same asset.
	/// </summary>
	public Texture2D checklist_background_top { get { return textureLibrary["message_top"]; } }
	
	/*
	 * Top bar in game hud
	 */
	public Texture2D top_bg_body { get { return textureLibrary["top_body"]; } }
	public Texture2D top_bg_procent { get { return textureLibrary["top_procent"]; } }
	public Texture2D top_bg_advisor { get { return textureLibrary["top_advisor"]; } }
	/// <summary>
	/// top_bg_geld reads the key top_geld, while the top_geld property below reads a different key,
	/// so a property's name and its key can disagree.
	/// </summary>
	public Texture2D top_bg_geld { get { return textureLibrary["top_geld"]; } }

    /* Top Nav bar */
    public Texture2D top_geld { get { return textureLibrary["RALTAVEL_credits"]; } }
	
	
	// pause
	public Texture2D top_btn_pause_up { get { return textureLibrary["btn_pause_up"]; } }
	/// <summary>
	/// Each button has an up and a down texture read through separate keys; this class returns both
	/// and keeps no pressed state.
	/// </summary>
	public Texture2D top_btn_pause_down { get { return textureLibrary["btn_pause_down"]; } }
	
	// play
	public Texture2D top_btn_play_up { get { return textureLibrary["btn_play_up"]; } }
	public Texture2D top_btn_play_down { get { return textureLibrary["btn_play_down"]; } }
	
	// fastforward
	public Texture2D top_btn_fastforward_up { get { return textureLibrary["btn_fastforward_up"]; } }
	public Texture2D top_btn_fastforward_down { get { return textureLibrary["btn_fastforward_down"]; } }
	
	// shop
	public Texture2D top_btn_shop { get { return textureLibrary["btn_shop"]; } }
	
	// expand
	public Texture2D top_btn_expand { get { return textureLibrary["btn_menu_uitklap"]; } }
	
	// logo seperator
	public Texture2D top_btn_logo_seperator { get { return textureLibrary["raltavel_kroon_icon"]; } }

    // logo dark
    public Texture2D top_btn_logo_dark { get { return textureLibrary["raltavel_kroon_icon_on_dark"]; } }
	
	// left line seperator between elements
	public Texture2D seperator_dot { get { return textureLibrary["seperator_dot"]; } }
	
	// main advisor
	public Texture2D top_btn_main_advisor { get { return textureLibrary["main_advisor"]; } }
	
	// money indicator background negative
	public Texture2D money_indicator_bg_negative { get { return textureLibrary["money_lable_red"]; } }
	// money indicator background positive
	public Texture2D money_indicator_bg_positive { get { return textureLibrary["money_lable_green"]; } }
	
	/*
	 * Buttons
	 */
	public Texture2D btn_default_bg_small { get { return textureLibrary["message_top"]; } }
	/// <summary>
	/// The small and big default backgrounds pass the same key, so the size in the name is not
	/// reflected in the asset returned.
	/// </summary>
	public Texture2D btn_default_bg_big { get { return textureLibrary["message_top"]; } }
}
