/*
 * Supplies the development configuration as BaseBuildParameters overrides, each getter returning a
 * fixed constant with no shared state, so values can be read in any order. It turns on the debug
 * flag, the in-game debugger and the analytics development environment, and it points at the
 * development backend and development game services.
 */
using UnityEngine;

public class DevelopmentBuildParameters : BaseBuildParameters
{
    public DevelopmentBuildParameters()
    {
    }

    /// <summary>
    /// Name that tells this configuration apart from the other BaseBuildParameters subclasses, each
    /// of which returns its own.
    /// </summary>
    public override string BuildParametersName
    {
        get
        {
            return "Development";
        }
    }

    public override string AndroidBundleIdentifier
    {
        get
        {
            // In this configuration the Android package id differs from the iOS bundle identifier
            // returned further down.
            return "nl.jaltevex.ae2dev";
        }
    }
    public override string BackendURL
    {
        get
        {
            return "https://backend-dev.example/";
        }
    }
    public override bool DebugBuild
    {
        get
        {
            return true;
        }
    }

    #region other
    /// <summary>
    /// DebugMaster.Update reads a BuildParameters.EnableSRDebugger flag of this name before it
    /// watches for the three-finger swipe that opens the debug panel.
    /// </summary>
    public override bool EnableSRDebugger
    {
        get { return true; }
    }
    public override bool UseDeltaDNADevEnvironment
    {
        get { return true; }
    }

    #endregion


    #region Facebook
    public override string FacebookId
    {
        get
        {
            return "<FACEBOOK_APP_ID_DEVELOPMENT>";
        }
    }
    public override string FacebookLink
    {
        get { return "https://www.facebook.com/aviation.empire"; }
    }
    public override string FacebookDisplayName
    {
        get
        {
            return "Aviation Empire 2 - Development";
        }
    }
    #endregion
    #region Gigya

    public override string GigyaAPIKey
    {
        get
        {
            return "<GIGYA_API_KEY_DEVELOPMENT>";
        }
    }

    #endregion
    #region Android

    
    public override string GooglePlayPublicKey {
        get {
            return "<GOOGLE_PLAY_PUBLIC_KEY_DEVELOPMENT>";
        }
    }

    #endregion Android
    #region iOS

    public override string IOSAppStoreId
    {
        get
        {
            return "";
        }
    }
    public override string IOSBundleIdentifier 
	{
		get 
		{
            return "nl.jaltevex.klmae2";
        }
    }
    public override string IOSTeamId
    {
        get
        {
            return "<IOS_TEAM_ID_DEVELOPMENT>";
        }
    }
    public override string IOSCodeSignIdentity
    {
        get
        {
            return "iPhone Distribution: Example Studio B.V.";
        }
    }
    
    #endregion
    #region Webservice

    /// <summary>
    /// The value ends in an empty query parameter, so callers append the parameter value directly,
    /// with no separator of their own.
    /// </summary>
    public override string RALTAVELPicturesUrl
    {
        get
        {
            return "https://pictures.example/Distributions/?o=";
        }
    }

    #endregion
    #region accounts

    /// <summary>
    /// True selects the development game services, which go with the development GPGS app id below.
    /// </summary>
    public override bool UseDevelopentGameServices
    {
        get
        {
            return true;
        }
    }
    public override string GPGSAppID
    {
        get
        {
            return "<GPGS_APP_ID_DEVELOPMENT>";
        }
    }
    #endregion

    #region In-App Purchasing
    /// <summary>
    /// Product ids are built by appending a product name to this prefix, so the trailing dot is
    /// part of the rule, e.g. prefix plus "coins" gives "nl.jaltevex.braroza.coins".
    /// </summary>
    public override string AndroidIAPIdentifierPrefix
    {
        get
        {
            return "nl.jaltevex.braroza.";
        }
    }
    /// <summary>
    /// The iOS prefix equals the Android one, so one product name gives the same product id on both
    /// stores.
    /// </summary>
    public override string IOSIAPIdentifierPrefix
    {
        get
        {
            return "nl.jaltevex.braroza.";
        }
    }
    #endregion
    #region Analytics
    public override string AppsFlyerKey
    {
        get
        {
            return "<APPSFLYER_KEY>";
        }
    }
    #endregion
}
