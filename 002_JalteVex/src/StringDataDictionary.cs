/*
 * Root of the deserialized localisation XML: the node tree, plus the version and language strings.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class StringDataDictionary
{
    public DictionaryNode DictionaryNode;
    // Attributes
    public string Version;
    public string Language;
}
