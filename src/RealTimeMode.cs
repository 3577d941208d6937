/// <summary>
/// Two realtime play modes: Arena at 0 and Tournament at 1.
/// </summary>
public enum RealTimeMode {Arena, Tournament}
