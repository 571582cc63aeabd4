/*
 * Gives game code one lazily built access point to scene-wide managers and utilities. The first
 * read of Instance constructs the object, and its constructor runs Init to find each manager in
 * the loaded scene and cache it in a public field. Calling SetDirty marks the cache stale, and the
 * next Instance read runs Init again so the fields point at objects in the current scene.
 */
using UnityEngine;

public class DalneRix {
    /// <summary>
    /// Aliases the shared audio layer constant so callers can name the SFX channel without
    /// referring to AEAudioChannel.
    /// </summary>
    public static class SIMPLE_AUDIO_CHANNEL { public const int SFX = AEAudioChannel.sharedLayers; }

    //====================================================================================================================//

    private static bool _isDirty;
    private static DalneRix _instance;

    //====================================================================================================================//

    public SaveGameManager saveGameManager;
    public SceneTransitionManager sceneTransitionManager;
    public MainMenu mainMenu;
    public MainMenuGuiLibrary mainMenuGuiLib;
    public TextureResourceLoader textureLoader;
    public TextureUtility textureUtility;
    public TextUtility textUtility;
    public BlueSquareManager blueSquareManager;
    public BlueSquareAEManager blueSquareRewardManager;
    public PlatformPerformanceWatchdog platformWatchdog;
    public DebugMaster debugMaster;
    public SimpleAudioManager simpleAudioManager;
    public SocialNetworkingManager socialNetworkingManager;
    public SocialSharingManager socialSharingManager;

    //====================================================================================================================//

    public DalneRix ()
    {
        Init();
    }

    //====================================================================================================================//

    public static DalneRix Instance {
        get {
            if (_instance == null)
            {
                // The constructor already runs Init, so a fresh instance is filled even when the
                // dirty flag is not set.
                _instance = new DalneRix();
            }
            // If the dirty flag was set before the first access, Init runs twice: once in the
            // constructor and once here.
            if (_isDirty) {
                _instance.Init();
                _isDirty = false;
            }
            return _instance;
        }
    }

    //====================================================================================================================//

    public static void SetDirty() {
        _isDirty = true;
    }

    //====================================================================================================================//

    private void OnBeforeLoad(MonoBehaviour sender) {
        _instance = null;
    }

    //====================================================================================================================//

    private void Init() {
        // FindObjectOfType returns null when no active object of that type is loaded, so any of
        // these fields can be null and callers must check.
        textureLoader = (TextureResourceLoader)GameObject.FindObjectOfType(typeof(TextureResourceLoader));
        textureUtility = (TextureUtility)GameObject.FindObjectOfType(typeof(TextureUtility));
        textUtility = (TextUtility)GameObject.FindObjectOfType(typeof(TextUtility));
        // Built from textureLoader, so this line must stay after the textureLoader lookup. Unlike
        // the other fields, it is a new object on every Init rather than a scene lookup.
        mainMenuGuiLib = new MainMenuGuiLibrary(textureLoader);
        mainMenu = (MainMenu)GameObject.FindObjectOfType(typeof(MainMenu));
        saveGameManager = (SaveGameManager)GameObject.FindObjectOfType(typeof(SaveGameManager));
        sceneTransitionManager = (SceneTransitionManager)GameObject.FindObjectOfType(typeof(SceneTransitionManager));
        blueSquareManager = (BlueSquareManager)GameObject.FindObjectOfType(typeof(BlueSquareManager));
        blueSquareRewardManager = (BlueSquareAEManager)GameObject.FindObjectOfType(typeof(BlueSquareAEManager));
        platformWatchdog = (PlatformPerformanceWatchdog)GameObject.FindObjectOfType(typeof(PlatformPerformanceWatchdog));
        debugMaster = (DebugMaster)GameObject.FindObjectOfType(typeof(DebugMaster));
        simpleAudioManager = (SimpleAudioManager)GameObject.FindObjectOfType(typeof(SimpleAudioManager));
        socialNetworkingManager = (SocialNetworkingManager)GameObject.FindObjectOfType(typeof(SocialNetworkingManager));
        socialSharingManager = (SocialSharingManager)GameObject.FindObjectOfType(typeof(SocialSharingManager));
    }
}
