/*
 * Serializable tree node that holds a name, a key, text, one string for each platform-named field
 * and an optional list of child nodes; none of these fields is read or set here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class DictionaryNode
{
    public string Name;

    /// <summary>
    /// This starts as null, so code that walks the tree must check for null before iterating over
    /// it.
    /// </summary>
    public List<DictionaryNode> Children = null;
    public string Key;
    public string Text;
    public string Android;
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
