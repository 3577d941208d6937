/// <summary>
/// Holds two public static comma-terminated strings, one for each special classic-mode rule named
/// by its field.
/// </summary>
public class ClassicSpecialItems
{
    public static string ExtraHelthInEndLess = "Peykan,";
    public static string UnlockWithVideo = "venus,";
}
