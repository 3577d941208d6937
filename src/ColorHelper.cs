using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    ///     Converts a hex string to a color (e.g. FF9933FF) - not for HTML direct usage hex (need "#" tag)
    /// </summary>
    /// <param name="hexColor">The HEX string.</param>
    /// <returns></returns>
    public static Color HexStringToColor(string hexColor)
    {
        // Only exact RRGGBBAA is accepted; any other length, including a leading '#', returns
        // white.
        if (hexColor.Length != 8)
        {
            return Color.white;
        }
        var valueHexR = hexColor.Substring(0, 2);
        var valueHexG = hexColor.Substring(2, 2);
        var valueHexB = hexColor.Substring(4, 2);
        var valueHexA = hexColor.Substring(6, 2);

        var result = Color.white;
        // A non-hex pair makes int.Parse throw; it falls back to white instead of failing.
        try
        {
            int r = int.Parse(valueHexR, NumberStyles.HexNumber);
            int g = int.Parse(valueHexG, NumberStyles.HexNumber);
            int b = int.Parse(valueHexB, NumberStyles.HexNumber);
            int a = int.Parse(valueHexA, NumberStyles.HexNumber);
            result = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
        catch
        {
            return Color.white;
        }
        return result;
    }
}
