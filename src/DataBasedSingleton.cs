using System.Collections.Generic;

/// <summary>
/// Base of the plain-class singletons whose state lives in the save file. Every instance is kept,
/// so UpdateSingletons can make them all read their data again after the file was replaced.
/// </summary>
public abstract class DataBasedSingleton
{
    static readonly List<DataBasedSingleton> instances = new List<DataBasedSingleton>();

    protected DataBasedSingleton()
    {
        instances.Add(this);
    }

    public abstract void UpdateData();

    public static void UpdateSingletons()
    {
        foreach (var singleton in instances.ToArray())
        {
            singleton.UpdateData();
        }
    }
}

/// <summary>
/// A data-based singleton whose saved state is one T.
/// </summary>
public abstract class DataBasedSingleton<T> : DataBasedSingleton where T : new()
{
}
