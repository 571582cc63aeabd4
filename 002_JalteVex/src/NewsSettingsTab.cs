/*
 * Settings tab whose display name is the fixed, unlocalized string "News".
 */
using UnityEngine;

public class NewsSettingsTab : BaseSettingsTab
{

    public override string DisplayName
    {
        get { return "News"; }
    }
}
