/// <summary>
/// Three shooting states: Reload is 0, Shooting 1 and Idle 2.
/// </summary>
public enum ShootingState { Reload, Shooting, Idle }
