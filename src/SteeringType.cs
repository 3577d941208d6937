/// <summary>
/// Four steering inputs, Tilt, Button, Analog and SideButton, numbered 0 to 3.
/// </summary>
public enum SteeringType {Tilt, Button, Analog, SideButton}
