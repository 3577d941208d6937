/// <summary>
/// Lists two acceleration settings, Manual and Auto, numbered 0 and 1.
/// </summary>
public enum AccelerationType
{
    Manual,
    Auto,
}
