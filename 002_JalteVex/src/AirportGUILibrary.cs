using UnityEngine;

/// <summary>
/// Texture lookups for the airport and minigame on-screen GUI. Like MainMenuGuiLibrary, each
/// property fetches its texture by asset key from the shared TextureResourceLoader on every read.
/// It sits in the game scene, where AMCore's libraries group finds it.
/// </summary>
public class AirportGUILibrary : MonoBehaviour
{
    /// <summary>
    /// Round touch area of the fly-the-airplane minigame; its width also sizes the steering circle.
    /// </summary>
    public Texture2D FlyGameFingerArea
    {
        get { return DalneRix.Instance.textureLoader["FlyGameFingerArea"]; }
    }
}
