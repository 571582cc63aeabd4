using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class DictionaryManager : MonoBehaviour
{
    private Dictionary<string, string> checkTheseKeys = new Dictionary<string, string>();

    public bool debugMode = false;
    public bool showWarnings = false;

    public bool calculateTextAreaSizes = false;

    /// <summary>
    /// Set elsewhere; the static GetValue throws until it is assigned.
    /// </summary>
    public static DictionaryManager Instance;
    public StringDataDictionary StringDictionary;

    public Action OnCopyUpdated;

    public static SystemLanguage FallbackLanguage = SystemLanguage.English;
    public static SystemLanguage DefaultLanguage = SystemLanguage.English;
    public static RuntimePlatform DefaultPlatform = RuntimePlatform.Android;


    public static string GetValue(string key, params string[] dynamicTags)
    {
        string txt = DictionaryHelper.GetText(Instance.StringDictionary, key, Instance.showWarnings);
        
        if (txt == null)
        {
            if (Instance.showWarnings) { UnityEngine.Debug.LogWarning("No value for key " + key); }
            return "*text_" + key + "*";
        }

        // Tags are replaced before the line-break conversion and before the debug marker is added.
        if (dynamicTags != null)
        {
            txt = DictionaryHelper.ReplaceDynamicTags(txt, Instance.showWarnings, dynamicTags);
        }

        txt = txt.Replace("\\n", '\n'.ToString());

        if (Instance.debugMode)
        {
            txt = "#" + txt;
        }
        if (Instance.calculateTextAreaSizes)
        {
            Instance.CheckForCopy(key, txt);
        }
        return txt;
    }

    /// <summary>
    /// Designed to check automatically after a new value for a key
    /// is fetched, if the new value has been applied to a text component.
    /// 
    /// It should load a new scene to unload the old one with potentially
    /// acquired copy.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    private void CheckForCopy(string key, string value)
    {
        // Each key is tracked once until a matching text component is seen.
        if (checkTheseKeys.ContainsKey(key))
        {
            // already checking
            return;
        }

        checkTheseKeys.Add(key, value);

        // Restarting by name scans again with a fresh list of text components for every new key.
        StopCoroutine("CheckForCopyRoutine");
        StartCoroutine("CheckForCopyRoutine");
    }

    IEnumerator CheckForCopyRoutine()
    {
        // The component list is captured once, so components created later are never matched.
        UnityEngine.UI.Text[] textComponents = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>();
        while (checkTheseKeys.Count > 0)
        {
            UnityEngine.UI.Text textComponent = null;
            string key = String.Empty;
            // Waits a frame per pass until some tracked value appears, so an unseen value keeps
            // the routine running.
            while (textComponent == null)
            {
                foreach (KeyValuePair<string, string> kV in checkTheseKeys)
                {
                    foreach (UnityEngine.UI.Text t in textComponents)
                    {
                        if (t.text.Contains(kV.Value))
                        {
                            textComponent = t;
                            key = kV.Key;
                            break;
                        }
                    }
                    if (textComponent != null)
                    {
                        break;
                    }
                }
                yield return null;
            }

            checkTheseKeys.Remove(key);
            yield return null;
        }
        yield return null;
    }

    public string GetKeyFromValue(string value)
    {
        return GetKeyFromValueRecursive(StringDictionary.DictionaryNode, value);
    }

    /// <summary>
    /// Search the dictionary for a specific value and returns it's key.
    /// It only searches in duo nodes (node and child equals a text and
    /// a key. Only searches the given amount of layers or if is finds
    /// the value.
    /// </summary>
    /// <param name="currentNode"></param>
    /// <param name="value"></param>
    /// <param name="depth"></param>
    /// <param name="maxDepth"></param>
    /// <returns></returns>
    private string GetKeyFromValueRecursive(DictionaryNode currentNode, string value, int depth = 0, int maxDepth = 4)
    {
        string key = string.Empty;

        if (currentNode.Text == value)
        {
            return currentNode.Key;
        }
        if (currentNode.Children == null || depth >= maxDepth)
        {
            return string.Empty;
        }

        DictionaryNode foundNode = currentNode.Children.Find(x => x.Text != null && x.Text.Equals(value));

        if (foundNode == null)
        {
            for (int i = 0; i < currentNode.Children.Count; i++)
            {
                key = GetKeyFromValueRecursive(currentNode.Children[i], value, depth + 1, maxDepth);
                if (key != string.Empty)
                {
                    // Tell's the recursion we found the key, calm down :)
                    return key;
                }
            }
        }
        else
        {
            // if node is found
            return foundNode.Key;
        }
        return string.Empty;
    }

    public DictionaryNode GetStringData(string key)
    {
        return DictionaryHelper.GetStringData(StringDictionary, key);
    }
}
