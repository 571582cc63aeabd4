/*
 * Fills the UI Text on the same GameObject with the dictionary text for its key when enabled, also
 * in edit mode, so translated text shows in the editor. Refresh looks the key up again, and
 * UpdateLabelText stores a new key along with text the caller has already resolved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DictionaryLabel : MonoBehaviour
{
    public string key = string.Empty;

    private Text label;
    public void UpdateLabelText(string key, string text)
    {
        this.key = key;
        // The key is stored even when the text is empty; in that case the label keeps its current
        // text.
        if (label != null && !String.IsNullOrEmpty(text))
        {
            label.text = text;
        }
    }


    public void Refresh()
    {
        if (label != null)
        {
            label.text = DictionaryDeserializer.GetText(key);
        }
    }

    private void OnEnable()
    {
        label = GetComponent<Text>();
        if (label == null)
        {
            BRAROZA.Log.Do(BRAROZA.DebugPriority.Medium, "DictionaryLabel - No text component found", this);
            return;
        }

        // Without a key the label keeps whatever text it was authored with.
        if (String.IsNullOrEmpty(key))
        {
            return;
        }
        string value = DictionaryDeserializer.GetText(key);
        if (value == null)
        {
            label.text = "Not found: " + key;
            return;
        }
        label.text = value;
    }
}
