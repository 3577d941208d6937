/// <summary>
/// Declares a callback type that receives one HttpPostResponseData argument and returns nothing.
/// </summary>
public delegate void OnHttpWebRequestComplete(HttpPostResponseData data);
