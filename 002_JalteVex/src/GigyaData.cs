using System;
using System.Xml.XPath;
using UnityEngine;

/// <summary>
/// Event types. Especifies the generic event.
/// </summary>
public enum GigyaEventTypes
{
    /// <summary>
    /// Values are explicit, so reordering the members keeps each type's number.
    /// </summary>
    none = 0,
    Login = 1,
    AutoLogin = 2,
    Logout = 3,
    GetFriends = 4,
    PostToWall = 5
}
   
/// <summary>
/// Delegate to handle change in logged UID value.
/// </summary>
public delegate void GigyaUIDChanged(string newUid);

/// <summary>
/// General Gigya event.
/// </summary>
public delegate void GigyaGeneralEventHandler(GigyaEventTypes type, string status, object result);

/// <summary>
/// Event that reports a new thumbnail texture was set.
/// </summary>
public delegate void GigyaThumbnailLoaded(Texture2D texture, string uid);

/// <summary>
/// Event reports a new internet reachability status.
/// </summary>
public delegate void GigyaReachabilityChange(bool hasInternet, GigyaEventTypes type);
