/// <summary>
/// Five camera views, Front, Hood, Inside, Back and Far, numbered 0 to 4.
/// </summary>
public enum RaceCameraType {Front, Hood, Inside, Back, Far}
