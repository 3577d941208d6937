/// <summary>
/// Five upgrade categories, from topSpeed at 0 to nitro at 4.
/// </summary>
public enum UpgardeType { topSpeed, Acceleration, brake, handling, nitro }
