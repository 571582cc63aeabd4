/*
 * Supplies a staging configuration as fixed BaseBuildParameters overrides. It keeps the release
 * store identity: bundle identifiers, App Store id, team, signing identity, IAP prefixes, Facebook
 * id, Google Play key, GPGS id and the release game services. Unlike production, it uses a fixed
 * staging backend and a staging Gigya key, and it enables the in-game debugger and the analytics
 * development environment while DebugBuild stays false.
 */
using UnityEngine;

public class StagingBuildParameters : BaseBuildParameters
{
    public StagingBuildParameters()
    {
    }

    public override string BuildParametersName
    {
        get
        {
            return "Staging";
        }
    }

    public override string AndroidBundleIdentifier {
        get {
            return "com.veltelio.aeplatinum";
        }
    }

    /// <summary>
    /// Fixed value; unlike production, no environment variable can override it.
    /// </summary>
    public override string BackendURL{
		get
		{
			return "https://backend-staging.example/";
		}
	}
    /// <summary>
    /// DebugBuild and EnableSRDebugger are separate flags, so here the debugger is available while
    /// the build is not marked as debug.
    /// </summary>
    public override bool DebugBuild
    {
		get
		{
			return false;
		}
	}

    #region other
    /// <summary>
    /// On, so testers can open the debug panel with the three-finger swipe.
    /// </summary>
    public override bool EnableSRDebugger
    {
        get { return true; }
    }
    /// <summary>
    /// Staging analytics go to the development environment, keeping them apart from live data.
    /// </summary>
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

    /// <summary>
    /// The only account key here that differs from production.
    /// </summary>
    public override string GigyaAPIKey
    {
        get
        {
            return "<GIGYA_API_KEY_STAGING>";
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

    public override string IOSAppStoreId
    {
        get
        {
            return "<IOS_APP_STORE_ID>";
        }
    }
	public override string IOSBundleIdentifier 
	{
		get 
		{
            return "com.veltelio.aeplatinum";
        }
    }
    public override string IOSTeamId
    {
        get
        {
            return "<IOS_TEAM_ID>";
        }
    }

    public override string IOSCodeSignIdentity
    {
        get
        {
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
    /// Release game services, so staging matches production's account setup.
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
    /// The same prefix as production, so staging buys use the release product ids.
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
