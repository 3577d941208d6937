/// <summary>
/// Marks a class that keeps its data in the save file through EzSaverExtension.ReadFromFile and
/// WriteToFile.
/// </summary>
public interface IEzSaver
{
    /// <summary>
    /// Whether the saver's data is kept in the device preferences only; false unless a saver says
    /// otherwise.
    /// </summary>
    bool PlayerPrefsOnly { get { return false; } }
}
