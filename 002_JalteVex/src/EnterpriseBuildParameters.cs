/*
 * Repeats the development configuration in every flag, backend, key, store prefix and game-service
 * setting, each a fixed getter. It differs only in its name, its iOS bundle identifier, its iOS
 * team id and the letter case of its code-signing identity string. As a result, a debug-enabled
 * build with the debugger and the analytics development environment can be signed under a separate
 * iOS identity.
 */
using UnityEngine;

public class EnterpriseBuildParameters : BaseBuildParameters
{
    public EnterpriseBuildParameters()
    {
    }

    /// <summary>
    /// Name that tells this configuration apart from the development one, whose values it otherwise
    /// mostly repeats.
    /// </summary>
    public override string BuildParametersName
    {
        get
        {
            return "Enterprise";
        }
    }

    public override string AndroidBundleIdentifier
    {
        get
        {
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
    /// <summary>
    /// Debug flag and debugger are both on, as in development.
    /// </summary>
    public override bool DebugBuild
    {
        get
        {
            return true;
        }
    }

    #region other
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
    public override string FacebookDisplayName
    {
        get
        {
            return "Aviation Empire 2 - Development";
        }
    }
    public override string FacebookLink
    {
        get { return "https://www.facebook.com/aviation.empire"; }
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
        get
        {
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
    /// <summary>
    /// The iOS bundle identifier differs from the Android package id above and from the one in the
    /// development configuration.
    /// </summary>
    public override string IOSBundleIdentifier
    {
        get
        {
            return "nl.jaltevex.enterprise.braroza";
        }
    }
    public override string IOSTeamId
    {
        get
        {
            return "<IOS_TEAM_ID_ENTERPRISE>";
        }
    }
    /// <summary>
    /// The signing identity must match a certificate available to the iOS team id above.
    /// </summary>
    public override string IOSCodeSignIdentity
    {
        get
        {
            return "iPhone Distribution: Example Studio b.v.";
        }
    }


    #endregion
    #region Webservice

    /// <summary>
    /// The value ends in an empty query parameter, so the caller's value is appended straight after
    /// it.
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
    /// True pairs with the development GPGS app id below.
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
    public override string AndroidIAPIdentifierPrefix
    {
        get
        {
            return "nl.jaltevex.braroza.";
        }
    }
    /// <summary>
    /// Same prefix on both stores, so a product name maps to one id everywhere.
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
