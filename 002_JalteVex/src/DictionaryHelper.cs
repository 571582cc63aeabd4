/*
 * Static helpers for a language dictionary. They load it from Resources as XML, resolve
 * dot-separated keys through its node tree, copy per-platform text into nodes and fill bracketed
 * tags. LoadFromResources produces the StringDataDictionary that GetText, GetStringData and
 * GetAvailableKeys read. Lookups return null or an empty string on a miss rather than throwing,
 * and log only when warnings are on. RefreshDictionaryLabels pushes changes to the active
 * DictionaryLabel objects and then to the manager's OnCopyUpdated callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = BRAROZA.Log;

public static class DictionaryHelper
{
    public static void RefreshDictionaryLabels()
    {
        // FindObjectsOfType returns only active objects, so labels on inactive objects are not
        // refreshed here.
        var labels = GameObject.FindObjectsOfType<DictionaryLabel>();
        if (labels != null && labels.Length > 0)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Refresh();
            }
        }

        // The callback runs after the labels have refreshed, and it is skipped when nothing is
        // subscribed.
        if (DictionaryManager.Instance.OnCopyUpdated != null)
        {
            DictionaryManager.Instance.OnCopyUpdated();
        }
    }

    public static StringDataDictionary LoadFromResources(SystemLanguage language, out bool fallback)
    {
        // The resource path is the enum name, so SystemLanguage.French loads Data/French. On a
        // miss, the fallback language is tried once and fallback is set to true.
        UnityEngine.TextAsset dictionaryFile =
            (UnityEngine.TextAsset)
                UnityEngine.Resources.Load("Data/" + Enum.GetName(typeof (SystemLanguage), language));
        fallback = false;
        if (dictionaryFile == null)
        {
            language = DictionaryManager.FallbackLanguage;
            fallback = true;
            dictionaryFile =
                (UnityEngine.TextAsset)
                    UnityEngine.Resources.Load("Data/" + Enum.GetName(typeof (SystemLanguage), language));
        }

        // Only reached when both the requested file and the fallback file are missing, so callers
        // must handle null.
        if (dictionaryFile == null)
        {
            if (DictionaryManager.Instance.showWarnings)
            {
                UnityEngine.Debug.LogWarning("Fallback(" + DictionaryManager.FallbackLanguage +
                                             ") language could not be found! Make sure you've got atleast a '" +
                                             DictionaryManager.FallbackLanguage +
                                             ".xml' file dictionary in your /Resources/Data/ folder");
            }
            return null;
        }

        var stringDictionary = SerializeAndEncryptHelper.DeserializeXML<StringDataDictionary>(dictionaryFile.text, null);
        return stringDictionary;
    }

    /// <summary>
    /// A node with children and a non-empty Name is a container and is recursed into. Any other
    /// node is a leaf: its Text is overwritten from the StringData field named platformName, read
    /// by reflection, so platformName must match a public field. A null platform value keeps the
    /// existing Text as the default.
    /// </summary>
    public static void ReplaceTextWithPlatformValues(StringData node, string platformName)
    {
        bool hasChildren = node.Children != null && !string.IsNullOrEmpty(node.Name);
        if (hasChildren)
        {
            for (int i = 0; i < node.Children.Count; i++)
            {
                ReplaceTextWithPlatformValues(node.Children[i], platformName);
            }
        }
        else
        {
            string text = (string)typeof (StringData).GetField(platformName).GetValue(node);
            if (text != null)
            {
                //We've found the platform specific value
                node.Text = text;
            }
            else
            {
                if (node.Text == null)
                {
                    UnityEngine.Debug.Log("Couldn't parse " + node.Key + ", it has no platform dependent or default text!");
                }
            }
        }
    }
    /// <summary>
    /// The null-dictionary warning follows the manager's showWarnings, while missing-key warnings
    /// follow the argument. Both cases return string.Empty, never null.
    /// </summary>
    public static string GetText(StringDataDictionary dictionary, string key, bool showWarnings = true)
    {
        if (dictionary == null)
        {
            if (DictionaryManager.Instance.showWarnings)
            {
                Debug.DoWarning(BRAROZA.DebugPriority.Medium, "StringDictionary == null, this should not happen", null);
            }
            return string.Empty;
        }

        var stringData = GetStringData(dictionary, key, showWarnings);
        if (stringData == null)
        {
            return string.Empty;
        }

        return stringData.Text;
    }

    /// <summary>
    /// Every key segment except the last is matched against child Name. The last segment is matched
    /// by Key, or by Name when isNodeContainer is true. For example, menu.options.title finds the
    /// child menu, then its child options, then the child whose Key is title. Any missing step
    /// returns null.
    /// </summary>
    public static DictionaryNode GetStringData(StringDataDictionary dictionary, string key, bool showWarnings = true, bool isNodeContainer = false)
    {
        if (dictionary == null || string.IsNullOrEmpty(key))
        {
            return null;
        }

        var keys = key.Split('.');
        var parent = dictionary.DictionaryNode;
        
        for (int i = 0; i < keys.Length - 1; i++)
        {
            if (parent.Children == null)
            {
                if (showWarnings)
                {
                    Debug.Do(BRAROZA.DebugPriority.Medium, keys[i] + " is no Node container! Full key: " + key);
                }
                return null;
            }
            // Find returns the first match, so when names are duplicated the earlier child wins.
            parent = parent.Children.Find(x => x.Name != null && x.Name.Equals(keys[i]));
            if (parent == null)
            {
                if (showWarnings)
                {
                    UnityEngine.Debug.LogWarning("Node container with Name '" + keys[i] + "' doesn't exist in the Dictionary! Full key: " +
                                key);
                }
                return null;
            }
        }

        var lastKey = keys[keys.Length - 1];
        var node = isNodeContainer ? parent.Children.Find(x => x.Name != null && x.Name.Equals(lastKey)) : parent.Children.Find(x => x.Key != null && x.Key.Equals(lastKey));
        if (node == null)
        {
            if (showWarnings)
            {
                UnityEngine.Debug.LogWarning("Node with Name " + lastKey + "' doesn't exist in the Dictionary! Full key: " + key);
            }
            return null;
        }

        return node;
    }

    /// <summary>
    /// Only direct children of the root are listed, so nested keys are left out. Null or empty keys
    /// are skipped, and a missing root or child list gives null rather than an empty array.
    /// </summary>
    public static string[] GetAvailableKeys(StringDataDictionary stringDictionary)
    {
        if(stringDictionary == null || stringDictionary.DictionaryNode == null || stringDictionary.DictionaryNode.Children == null)
        {
            return null;
        }

        var ret = new List<string>();

        foreach (var node in stringDictionary.DictionaryNode.Children)
        {
            if (node == null || string.IsNullOrEmpty(node.Key))
            {
                continue;
            }

            ret.Add(node.Key);
        }

        return ret.ToArray();
    }

    /// <summary>
    /// dynamicTags is read as key, value pairs. For example, "You own [count] planes" with
    /// ("count", "3") gives "You own 3 planes". An odd count returns value unchanged.
    /// </summary>
    public static string ReplaceDynamicTags(string value, bool showWarnings = false, params string[] dynamicTags)
    {
        string ret = value;
        if (dynamicTags.Length % 2 != 0)
        {
            if (showWarnings)
            {
                UnityEngine.Debug.LogWarning("tags params needs to be even length: key, value, key, value. No tags replaced.");
            }
            return ret;
        }

        string orignalValue = ret;
        for (int i = 0; i < dynamicTags.Length; i += 2)
        {
            string tag = dynamicTags[i];
            string tagValue = dynamicTags[i + 1];
            if (!ret.Contains(tag))
            {
                if (showWarnings)
                {
                    UnityEngine.Debug.LogWarning("Tag [" + tag + "] doesn't exist in Dictionary value '" + ret + "': " + orignalValue);
                }
            }
            // Each replacement runs on the result of the previous one, so a value that contains a
            // later [tag] gets replaced as well.
            ret = ret.Replace("[" + tag + "]", tagValue);
        }
        return ret;
    }
}
