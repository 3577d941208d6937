/// <summary>
/// Two career modes, police and wanted, with lowercase member names.
/// </summary>
public enum CareerGameMode
{
    police,
    wanted,
}
