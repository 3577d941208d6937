/// <summary>
/// Auto plus three fixed times of day: Morning, Evening and Night.
/// </summary>
public enum DayTimeType
{
    Auto,
    Morning,
    Evening,
    Night,
}
