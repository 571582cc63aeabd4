/*
 * Holds glyph data for one font and size: the atlas texture, pixel buffers in float and byte
 * colour forms, and character info, each dictionary keyed by an int. Only font and fontSize show
 * in the inspector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FontMapData
{
    public LCFont font;
    public LCFontSize fontSize;
    
    [HideInInspector]
    public int charMaxHeight;
    
    [HideInInspector]
    public string fontMapName;
    
    [HideInInspector]
    public Texture2D fontTexture;
    
    [HideInInspector]
    public Dictionary<int, Color[]> pixelBuffers 		= new Dictionary<int, Color[]>();
    
    [HideInInspector]
    public Dictionary<int, Color32[]> pixelBuffers32 	= new Dictionary<int, Color32[]>();
    
    [HideInInspector]
    public Dictionary<int, CharInfo> charInfo 			= new Dictionary<int, CharInfo>();
    
    /// <summary>
    /// Empties and then nulls the three dictionaries, so any later use needs new dictionaries
    /// assigned first.
    /// </summary>
    public void Dispose()
    {
        fontMapName = string.Empty;
        fontTexture = null;
        if (pixelBuffers != null)
	        pixelBuffers.Clear();
	    
	    if (pixelBuffers32 != null)
        	pixelBuffers32.Clear();
        
        if (charInfo != null)
	        charInfo.Clear();
        
        pixelBuffers = null;
        pixelBuffers32 = null;
        charInfo = null;
    }

}
