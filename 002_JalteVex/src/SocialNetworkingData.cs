/*
 * Callback types for social networking events: most pass one message, error, string, hashtable or
 * object, PauseEventHandler passes nothing, and PictureLoadedHandler passes a texture with a url.
 */
using System.Collections;
using UnityEngine;

public delegate void SocialNetworkingEventHandler(string message);
public delegate void SocialNetworkingErrorEventHandler(string error);
public delegate void SocialNetworkingStringEventHandler(string value);
public delegate void SocialNetworkingHashtableEventHandler(Hashtable data);
/// <summary>
/// FriendsLoaded passes a List&lt;Hashtable&gt; of friends.
/// </summary>
public delegate void SocialNetworkingObjectEventHandler(object data);
public delegate void PauseEventHandler();
public delegate void PictureLoadedHandler(Texture2D picture, string url);
