/*
 * Turns a hex colour string such as "#FF8000" or "0xFF800080" into a Unity Color.
 */
using UnityEngine;
using System;

public class ColorUtil {
    public static Color HexToColor(string hex)
    {
        // The "0x" and "#" prefixes are removed so that the digit positions below start at zero.
        hex = hex.Replace ("0x", string.Empty);
        hex = hex.Replace ("#", string.Empty);
        byte a = 255;
        // Needs at least six hex digits, or Substring throws; for example "#FF8000" gives r=255,
        // g=128, b=0.
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        // Alpha is read only when exactly eight digits remain, so any other length keeps it at
        // 255.
        if(hex.Length == 8){
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }
}
