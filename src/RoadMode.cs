/// <summary>
/// Two road settings: OneWay at 0 and TwoWay at 1.
/// </summary>
public enum RoadMode {OneWay, TwoWay}
