/*
 * Loads the localisation table for the current language from a Resources text asset, deserializes
 * its XML into a StringDataDictionary and caches it in a static field, loading it lazily on the
 * first lookup. After loading, a recursive walk replaces each leaf's default text with the text
 * for the configured platform, read by reflection from a field named after that platform. GetText,
 * HasKey and GetDynamicText then search for keys among the root node's direct children and apply
 * fallback markers, debug settings and newline conversion.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Reflection;


using System.Runtime.InteropServices;
public static class DictionaryDeserializer
{
    /// <summary>
    /// Null until the first access; UpdateDictionary replaces it with a fresh load.
    /// </summary>
    private static StringDataDictionary _dictionary;
    /// <summary>
    /// Set from the system language at first load. If that language's asset is missing,
    /// DeserializeFromXML overwrites this with English, so later reloads also use English.
    /// </summary>
    public static SystemLanguage language = SystemLanguage.English;
    /// <summary>
    /// Its enum name picks which DictionaryNode field holds the platform text, so Android reads the
    /// field named "Android".
    /// </summary>
    public static RuntimePlatform platform = RuntimePlatform.Android;
    private static string platformName;
    public static StringDataDictionary dictionary
    {
        get
        {
            if (_dictionary == null)
            {
                initDictionay();
            }
            return _dictionary;
        }
    }


    //make sure that a bit limited punctuation characters 

    public static char[] chineseCharsNotBegin = new char[]{
        '!','%',')',',','.',
        ':',';','>','?',']',
        /* ☞☞-> */	'}','¢','¨','°','·','ˇ','ˉ','―','‖','’','”',
        /* ☞☞-> */	'„','‟','†','‡','›','℃','∶','、','。','〃',
        /* ☞☞-> */		'〆','〈','《','「','『','〕','〗','〞',
        /* ☞☞-> */			'︵','︹','︽','︿','﹃','﹘','﹚',
        /* ☞☞-> */				'﹜','！','＂','％','＇','）','，',
        /* ☞☞-> */					'．','：','；','？','］','｀','｜',
        '｝','～'
    };
    /// <summary>
    /// Characters that line-breaking code should keep off the end of a line, the counterpart to the
    /// list above.
    /// </summary>
    public static char[] chineseCharsNotEnd = new char[]{
        '$','(','*',',','£','¥',
        /* ☞☞-> */		'·','‘','“','〈','《',
        /* ☞☞-> */			'「','『','【','〔','〖',
        /* ☞☞-> */				'〝','﹗',
        '﹙','﹛','＄','（','．',
        '［','｛','￡','￥'
    };



    /// <summary>
    /// Reloads using the current language field without reading the system language again, so
    /// assign language first to switch languages.
    /// </summary>
    public static void UpdateDictionary()
    {
        _dictionary = DeserializeFromXML();
    }

    private static void initDictionay()
    {
        language = Application.systemLanguage;

        // An Unknown system language is mapped to English before the asset path is built.
        if (language == SystemLanguage.Unknown)
        {
            language = SystemLanguage.English;
        }

        BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "DictionaryDeserializer - initDictionay system language = " + language);
        // Cached here because the recursive walk looks up this field name for every leaf, and it
        // must be set before DeserializeFromXML runs.
        platformName = Enum.GetName(typeof(RuntimePlatform), platform);
        _dictionary = DeserializeFromXML();
    }

    private static StringDataDictionary DeserializeFromXML()
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Loading Dictionary XML (Data/" + Enum.GetName(typeof(SystemLanguage), language) + ")");

        // The asset path is "Data/" plus the enum name, so Dutch loads "Data/Dutch".
        TextAsset resource = (TextAsset)Resources.Load("Data/" + Enum.GetName(typeof(SystemLanguage), language));
        if (resource == null)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "There is no Dictionary XML (Data/" + Enum.GetName(typeof(SystemLanguage), language) + "). Trying English...");
            language = SystemLanguage.English;
            resource = (TextAsset)Resources.Load("Data/" + Enum.GetName(typeof(SystemLanguage), language));
        }
        // English is tried only once. If it is missing too, the method returns null without
        // caching anything.
        if (resource == null)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "There is no Dictionary XML (Data/" + Enum.GetName(typeof(SystemLanguage), language) + ")");
            return null;
        }
        StringDataDictionary stringDataDictionary = SerializeAndEncryptHelper.DeserializeXML<StringDataDictionary>(resource.text);
        if (stringDataDictionary == null) return null;
        // Platform texts are resolved in place once, so later lookups only read node.Text.
        IterateThroughNodesRecursively(stringDataDictionary.DictionaryNode);
        return stringDataDictionary;
    }


    //Nodes are values of labels
    //Children are arrays of nodes - since some categories need a parent category itself
    private static void IterateThroughNodesRecursively(DictionaryNode node)
    {
        // A node counts as a category only with both children and a non-empty Name. A node that
        // has children but no name is handled as a leaf, and its children are never visited.
        bool isParent = node.Children != null && !String.IsNullOrEmpty(node.Name);

        //it has children and name field then it is a category
        if (isParent)
        {
            for (int i = 0; i < node.Children.Count; i++)
            {
                IterateThroughNodesRecursively(node.Children[i]);
            }
        }
        else
        {
            // A non-null platform text replaces the default Text. Otherwise the default is kept,
            // and a node with neither is logged and left with null Text.
            string text = (string)typeof(DictionaryNode).GetField(platformName).GetValue(node);
            if (text != null)
            {
                node.Text = text;
            }
            else if (node.Text == null)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Couldn't parse " + node.Key + ", it has no platform dependent or default text!");
            }
        }
    }

    /// <summary>
    /// Gets the text of the label with the specified key.
    /// </summary>
    public static string GetText(string key, bool showWarnings = true)
    {
        if (_dictionary == null) { initDictionay(); }

        string lastKey = key;

        // Find does a linear search of the top-level children only and returns the first match, so
        // with a duplicate key the earlier node wins.
        DictionaryNode node = _dictionary.DictionaryNode.Children.Find(x => x.Key != null && x.Key.Equals(lastKey));

        if (node == null)
        {

            if (showWarnings)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Node with Name " + lastKey + "' doesn't exist in the Dictionary! Full key: " + key);
            }

            // A missing key returns a visible marker instead of null, so key "menu_ok" becomes
            // "*menu_ok?*".
            return "*" + lastKey + "?*";
        }
        // A node with neither platform nor default text keeps a null Text and gets the empty-text marker.
        if (String.IsNullOrEmpty(node.Text))
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Node with key " + lastKey + " has empty text field.");
            return "*text_" + lastKey + "*";
        }
        string result = node.Text;
        if (Settings.GetValue<bool>(Settings.DebugDictionaryValues))
        {
            result = "*" + result;
        }

        // This runs after the "*" prefix, so with both settings on, the bare key wins.
        if (Settings.GetValue<bool>(Settings.ShowDictionaryKeys))
        {
            result = key;
        }

        // Turns literal backslash-n pairs from the XML into real newlines, so a stored "A\\nB"
        // shows on two lines.
        return result.Replace("\\n", "\n");
    }

    /// <summary>
    /// Gets the text of the label with the specified key.
    /// </summary>
    public static bool HasKey(string key, out string value)
    {
        // Reports whether a non-empty text exists and returns it through value, or the
        // "*text_key*" marker when there is none. Unlike GetText, it logs nothing and applies no
        // debug settings or newline conversion.
        if (_dictionary == null) { initDictionay(); }

        DictionaryNode node = _dictionary.DictionaryNode.Children.Find(x => x.Key != null && x.Key.Equals(key));
        if (node != null && !String.IsNullOrEmpty(node.Text))
        {
            value = node.Text;
            return true;
        }
        value = "*text_" + key + "*";
        return false;
    }

    public static string GetDynamicText(string key, params DictionaryTextVariable[] tags)
    {
        if (_dictionary == null) { initDictionay(); }

        // Goes through GetText, so a missing key yields the "*key?*" marker and the debug prefixes
        // are applied before any tag is replaced.
        string text = GetText(key);
        if (text == null)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Not text found with key " + key);
            return "*text_" + key + "*";
        }
        string textBackup = text;
        for (int i = 0; i < tags.Length; i++)
        {
            // The presence check looks for the bare key, but the replacement needs the bracketed
            // form. With key "amount" and name 5, "You got [amount] coins" becomes "You got 5
            // coins".
            if (!text.Contains(tags[i].key))
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Tag [" + tags[i].key + "] doesn't exist in Dictionary tag '" + key + "': " + textBackup);
            }
            text = text.Replace("[" + tags[i].key + "]", tags[i].name.ToString());
        }

        if (text.Equals(string.Empty))
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Node with key " + key + " has empty text field.");
            return "*text_" + key + "*";
        }
        return text.Replace("\\n", "\n");
    }


    public static string GetImageSuffix()
    {
        if (_dictionary == null) { initDictionay(); }
        // Uses the Language value stored in the XML, not the static language field: "English"
        // gives no suffix, and "Dutch" gives "_dutch".
        if (_dictionary.Language.Equals("English"))
        {
            return string.Empty;
        }
        return "_" + _dictionary.Language.ToLower();
    }
}
