/*
 * Pairs a string key with an object held in name, with no behaviour.
 */
using UnityEngine;

public class DictionaryTextVariable
{
    public string key;
    public object name;

    public DictionaryTextVariable(string key, object name)
    {
        this.key = key;
        this.name = name;
    }
}
