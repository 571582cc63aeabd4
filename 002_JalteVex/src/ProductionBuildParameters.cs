/*
 * Supplies the release configuration as fixed BaseBuildParameters overrides. Debug flag, in-game
 * debugger, analytics development environment and development game services are all off, and the
 * Android and iOS identifiers are shared. Only the backend URL reads anything at run time: it
 * comes from an environment variable, with a built-in default.
 */
using UnityEngine;
public class ProductionBuildParameters : BaseBuildParameters
{
    public ProductionBuildParameters()
    {
    }

    public override string BuildParametersName
    {
        get
        {
            return "Production";
        }
    }
    public override string AndroidBundleIdentifier {
        get {
			// Android and iOS use the same identifier in this configuration, and the IAP prefixes
			// below are this identifier plus a dot.
			return "com.veltelio.aeplatinum";
        }
    }

    public override string BackendURL{
		get
		{
			// The variable is read on every access. ?? substitutes the default only when the
			// variable is unset (null), so any value that is set, including an empty one, is
			// returned as it is.
			return System.Environment.GetEnvironmentVariable("BACKEND_URL") ?? "https://backend.example/";
		}
    }
    public override bool DebugBuild
    {
        get
        {
            return false;
        }
    }

    #region other
    /// <summary>
    /// Off, so DebugMaster never watches for the swipe that opens the debug panel.
    /// </summary>
    public override bool EnableSRDebugger
    {
        get { return false;
            }
    }
    /// <summary>
    /// False sends analytics to the live environment rather than the development one.
    /// </summary>
    public override bool UseDeltaDNADevEnvironment
    {
        get { return false; }
    }
   
    #endregion

    #region Facebook
    public override string FacebookId
    {
        get
        {
            return "<FACEBOOK_APP_ID>";
        }
    }
    public override string FacebookDisplayName
    {
		get
		{
			return "Aviation Empire Platinum";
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
            return "<GIGYA_API_KEY_PRODUCTION>";
        }
    }
    #endregion

    #region Android
    public override string GooglePlayPublicKey {
        get {
            return "<GOOGLE_PLAY_PUBLIC_KEY>";
		}
	}
	#endregion Android

	#region iOS
	public override string IOSAppStoreId {
		get {
			return "<IOS_APP_STORE_ID>";
		}
	}

	public override string IOSBundleIdentifier {
		get {
			return "com.veltelio.aeplatinum";
		}
	}

	public override string IOSTeamId {
		get {
			return "<IOS_TEAM_ID>";
		}
	}

	public override string IOSCodeSignIdentity {
		get {
			return "iPhone Distribution: Example Publisher";
		}
	}
    #endregion


    #region Webservice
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
    /// False selects the release game services, which go with the GPGS app id below.
    /// </summary>
    public override bool UseDevelopentGameServices
    {
        get
        {
            return false;
        }
    }
    public override string GPGSAppID
    {
        get
        {
            return "<GPGS_APP_ID>";
        }
    }
    #endregion

    #region In-App Purchasing
    /// <summary>
    /// Product ids are this prefix plus a product name, e.g. the prefix followed by "coins".
    /// </summary>
    public override string AndroidIAPIdentifierPrefix
    {
        get
        {
			return "com.veltelio.aeplatinum.";
        }
    }
    public override string IOSIAPIdentifierPrefix
    {
        get
        {
            return "com.veltelio.aeplatinum.";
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
