/// <summary>
/// Holds a width and a height as two plain int fields.
/// </summary>
public struct NGUIDisplaySize
{
    public int width, height;
}
