/*
 * Extension that turns a Unity Color into six lowercase hex digits for red, green and blue,
 * dropping alpha.
 */
using System;
using System.Linq;
using UnityEngine;
public static class ColorUtil
{
    public static string ToHex(this Color clr)
    {
        // Each 0–1 channel is scaled to 0–255, values above 255 are capped, and the cast
        // truncates, so 0.5 gives 127, written "7f".
        byte r = (byte)Math.Min(clr.r * 255.0f, 255);
        byte g = (byte)Math.Min(clr.g * 255.0f, 255);
        byte b = (byte)Math.Min(clr.b * 255.0f, 255);
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }
}
