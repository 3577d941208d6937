/// <summary>
/// Holds one classic-mode record: score, max combo, car name, seven boolean flags and a Time value.
/// </summary>
public struct ClassicHighScore
{
    public safeFloat HighScore;
    public safeInt MaxComboOverTake;
    public string CarName;
    public bool MoreSpeed, FullNitroVolum, x2NitroPower, x2NitroVolume, x2BrakeExpire, x2CoinExpire, OneExtraLife;
    public long Time;
}
