/// <summary>
/// Declares a parameterless void callback type that callers can store and invoke.
/// </summary>
public delegate void RestartJob();
