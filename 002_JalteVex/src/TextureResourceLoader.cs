using UnityEngine;

/// <summary>
/// TextureResourceLoader automatically loads the textures from the plugin.
/// </summary>
public class TextureResourceLoader : JITResourceLoader 
{	
	
	/// <summary>
	/// The count includes this instance. When a copy arrives with a newly loaded scene, it destroys
	/// itself before base.Awake, so only the first loader ever initialises and persists across
	/// scenes.
	/// </summary>
	protected override void Awake()
	{
		if(FindObjectsOfType(GetType()).Length > 1) {
            // Destroy takes effect at the end of the frame, so the return stops this copy from
            // also running base.Awake and registering itself.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
		base.Awake();
	}
	
    /// <summary>
    /// Gets the texture with the specified Key.
    /// </summary>
    /// <value>The texture.</value>
    public Texture2D this[string Key]
    {
		// The cast throws InvalidCastException if the key resolves to an asset that is not a
		// Texture2D. A null result passes through the cast as null.
		get
		{
            return (Texture2D)GetAssetByKey(Key, true);
        }
    }
}
