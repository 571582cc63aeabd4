/*
 * Parses hex colour text into a Unity Color or a uint, after lowercasing and stripping "0x", "x"
 * and "#" markers; empty input to HexToColor logs a warning and yields white.
 */
using UnityEngine;
using System;

public static class ColorHelper
{
    public static Color HexToColor(string hex)
    {
        if (String.IsNullOrEmpty(hex))
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.standard, "ColorHelper - HexToColor - Hex string was empty! Returning white.");

            return Color.white;
        }

        // Lowercasing first lets the "0x" removal also catch "0X".
        hex = hex.ToLower();
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte a = 0;
        // Each pair is a byte divided by 255, so "80" gives 128/255, about 0.502.
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        // An eight-digit string reads its last pair as alpha; six digits use the three-argument
        // Color, which is opaque.
        if (hex.Length > 6)
        {
            a = Convert.ToByte(hex.Substring(6, 2), 16);
            return new Color((float)r / 255, (float)g / 255, (float)b / 255, (float)a / 255);
        }

        return new Color((float)r / 255, (float)g / 255, (float)b / 255);
    }

    public static uint HexToUint(string hex)
    {
        hex = hex.ToLower();
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        // Parses the whole remaining string in base 16, so "#FF00FF" gives 16711935.
        return Convert.ToUInt32(hex, 16);
    }
}
