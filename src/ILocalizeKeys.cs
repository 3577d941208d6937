/// <summary>
/// Implementers return an array of string keys through GetKeys.
/// </summary>
public interface ILocalizeKeys
{
    string[] GetKeys();
}
