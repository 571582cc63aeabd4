/*
 * Exposes main menu, login, badge and credits textures as named properties, each reading one fixed
 * key from a TextureResourceLoader on every access. Unlike InterfaceGUILibrary, it does not search
 * the scene: the loader is passed into the constructor, so the caller chooses which loader is used
 * and when. Nothing is cached, and no key here gets an image suffix.
 */
using UnityEngine;

public class MainMenuGuiLibrary
{
	TextureResourceLoader textureLibrary;
	
	/// <summary>
	/// Stores the argument without checks, so passing null fails only later, when a property read
	/// calls the indexer and throws NullReferenceException.
	/// </summary>
	public MainMenuGuiLibrary(TextureResourceLoader textureLibrary)
	{
		this.textureLibrary = textureLibrary;
	}

    /// <summary>
    /// Choice background top
    /// </summary>
    public Texture2D choice_background_top
    {
        // The three choice_background parts read separate top, body and bottom keys, while
        // InterfaceGUILibrary's choice_background reads another key.
        get { return textureLibrary["choice_background_top"]; }
    }

    /// <summary>
    /// Choice background body
    /// </summary>
    public Texture2D choice_background_body
    {
        get { return textureLibrary["choice_background_body"]; }
    }

    /// <summary>
    /// Choice background bottom
    /// </summary>
    public Texture2D choice_background_bottom
    {
        get { return textureLibrary["choice_background_bottom"]; }
    }


    /// <summary>
    /// Choice button confirm ( used for other screens as well )
    /// </summary>
    public Texture2D choice_btn_confirm
    {
        get { return textureLibrary["choice_btn_confirm"]; }
    }
	
	/// <summary>
	/// Choice button decline
	/// </summary>
	public Texture2D choice_btn_deny
	{
		get { return textureLibrary["choice_btn_deny"]; }
	}
	
	/// <summary>
	/// Logo
	/// </summary>
	public Texture2D raltavel_logo {
		get { return textureLibrary["raltavel_logo"]; }	
	}
	
	/// <summary>
	/// Login button (normal)
	/// </summary>
	public Texture2D login_btn {
		// login_btn reads an _off key and logout_btn reads an avatar background key, so these
		// property names don't follow their key names.
		get { return textureLibrary["RALTAVEL_Screen_01_FbButton_off"]; }
	}
	
	/// <summary>
	/// Logout button (after login)
	/// </summary>
	public Texture2D logout_btn {
		get { return textureLibrary["RALTAVEL_Screen_avatar_background"]; }
	}
    //keep informed  - dot
    public Texture2D keep_informed_dot
    {
        // keep_informed_dot reads the _on variant of the keep button key and keep_informed reads
        // the _off variant; which one to show is the caller's choice.
        get { return textureLibrary["RALTAVEL_Screen_02_KeepButton_on"]; }
    }

    public Texture2D keep_informed
    {
        get { return textureLibrary["RALTAVEL_Screen_02_KeepButton_off"]; }
    }

    // continue - loginregister
    public Texture2D continue_but
    {
        get { return textureLibrary["RALTAVEL_Screen_02_ContinueButton_Off"]; }
    }

    //loginregister background
    public Texture2D loginscreen_background
    {
        get { return textureLibrary["RALTAVEL_Screen_01-02_Bg"]; }

    }

    //main screen
    public Texture2D loginscreen_mainscreen
    {
        get { return textureLibrary["RALTAVEL_Screen_01_AAdventure_Bg"]; }
    }

    public Texture2D start_btn
    {
        get { return textureLibrary["RALTAVEL_Screen_01_StartButton_off"]; }
    }
    public Texture2D privacy_but {
        get { return textureLibrary["RALTAVEL_Screen_02_PrivacyButton_off"]; }
    }
    public Texture2D facebookDefaultPicture
    {
        get { return textureLibrary["Ava_inlog"]; }
    }
    /// <summary>
    /// Both tempAchievement getters return fixed badge keys rather than taking a badge name.
    /// </summary>
    public Texture2D tempAchievement
    {
        get { return textureLibrary["Badge_737"]; }
    }
    public Texture2D tempAchievement2
    {
        get { return textureLibrary["Badge_Connexion"]; }
    }
    public Texture2D badgeFadeLeft
    {
        get { return textureLibrary["RALTAVEL_badge_fade_links"]; }
    }
    public Texture2D badgeFadeRight
    {
        get { return textureLibrary["RALTAVEL_badge_fade_right"]; }
    }
    //playmovie btn
    public Texture2D playMovie
    {
        get { return textureLibrary["play_intro_btn"]; }
    }
    public Texture2D creditsLogoLC
    {
        get { return textureLibrary["credits_logo_LC"]; }
    }
    public Texture2D creditsLogoMV
    {
        get { return textureLibrary["credits_logo_MV"]; }
    }
    public Texture2D creditsLogoWLYW
    {
        get { return textureLibrary["credits_logo_WLYW"]; }
    }
    /// <summary>
    /// creditsBackBtn and creditsBtn share a key prefix and differ only in the last part of the
    /// key.
    /// </summary>
    public Texture2D creditsBackBtn
    {
        get { return textureLibrary["RALTAVEL_credits_backbutton"]; }
    }
    public Texture2D creditsBtn
    {
        get { return textureLibrary["RALTAVEL_credits_creditsbutton"]; }
    }
}
