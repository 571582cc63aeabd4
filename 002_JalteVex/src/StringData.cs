/*
 * Plain data shape for one localisation entry: name, key and default text, an optional list of
 * child entries, and one optional text per platform name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class StringData
{
    // Elements
   
	// TextArea
	public string Name;
    public string Key;
     public string Text;

    // Other
    public List<StringData> Children;
    
    // Attributes
    // Platforms
    public string Android;
    /// <summary>
    /// Each platform field holds an override for that platform; when it is left null, the default
    /// Text applies.
    /// </summary>
    public string IPhonePlayer;
    public string OSXEditor;
    public string OSXPlayer;
    public string WindowsPlayer;
    public string OSXWebPlayer;
    public string OSXDashboardPlayer;
    public string WindowsWebPlayer;
    public string WiiPlaye;
    public string WindowsEditor;
    public string PS3;
    public string NaCl;
    public string LinuxPlayer;
    public string FlashPlayer;
    public string MetroPlayerX86;
    public string MetroPlayerX64;
    public string MetroPlayerARM;
    public string WP8Player;
    public string BB10Player;
}
