using System;
using Newtonsoft.Json;

/// <summary>
/// Decimal number kept in saved data, scores and prices. Converts to and from float both ways, so
/// the callers' arithmetic and comparisons run on the float value; JSON holds it as a plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(safeFloatConverter))]
public struct safeFloat
{
    private float value;

    public static implicit operator safeFloat(float value)
    {
        safeFloat result;
        result.value = value;
        return result;
    }

    public static implicit operator float(safeFloat x)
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
