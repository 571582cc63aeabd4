using UnityEngine;

/// <summary>
/// Position, size and spacing of a single character in a font texture.
/// </summary>
public struct CharInfo
{
    public int id;
    public int x;
    public int y;
    public int w;
    public int h;
    public int xoffset;
    public int yoffset;
    /// <summary>
    /// Offsets place the glyph relative to the cursor; xadvance moves the cursor, separate from w.
    /// </summary>
    public int xadvance;
}

/// <summary>
/// Pixels of a single character together with its area.
/// </summary>
public struct CharPixelBuffer
{
    public int x;
    public int y;
    public int w;
    public int h;
    public Color[] buff;
    public Color32[] buff32;
}
