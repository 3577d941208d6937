/// <summary>
/// Declares a callback type that receives one int index and returns nothing.
/// </summary>
public delegate void LandScapeCardClickLisener(int index);
