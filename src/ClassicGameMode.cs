/// <summary>
/// Three classic modes, Endless, TimeTrial and FreeRide, numbered 0 to 2.
/// </summary>
public enum ClassicGameMode
{
    Endless,
    TimeTrial,
    FreeRide
}
