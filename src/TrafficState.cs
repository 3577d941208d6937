/// <summary>
/// Three traffic states, waiting, Moving and Crashed, numbered 0 to 2.
/// </summary>
public enum TrafficState
{
    waiting, Moving, Crashed
}
