using System;
using Newtonsoft.Json;

/// <summary>
/// Whole number kept in saved data and prices. Converts to and from int both ways, so the callers'
/// arithmetic and comparisons run on the int value; JSON holds it as a plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(safeIntConverter))]
public struct safeInt
{
    private int value;

    public static implicit operator safeInt(int value)
    {
        safeInt result;
        result.value = value;
        return result;
    }

    public static implicit operator int(safeInt x)
    {
        return x.value;
    }

    public override string ToString()
    {
        return value.ToString();
    }

    public string ToString(string format)
    {
        return value.ToString(format);
    }
}
