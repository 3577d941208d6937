/// <summary>
/// The session key the game server handed out (see UserRegister) and the counter sealed into each
/// encrypted request, kept in serverKey.data (which FileHelper never syncs to the server).
/// </summary>
public class HashData : DataBasedSingleton, IEzSaver
{
    class Data
    {
        public string key;
        public int counter;
    }

    static HashData m_Instance;
    Data data;

    public static HashData Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new HashData();
            }
            return m_Instance;
        }
    }

    public string Key
    {
        get { return data.key; }
    }

    public HashData()
    {
        UpdateData();
    }

    public override void UpdateData()
    {
        data = EzSaverExtension.ReadFromFile<Data>(null, "serverKey.data");
    }

    /// <summary>
    /// A new key starts counting from zero, as the server does for it.
    /// </summary>
    public void SetKey(string key)
    {
        data.key = key;
        data.counter = 0;
        Save();
    }

    public int GetCounter()
    {
        return data.counter;
    }

    public void IncCounter()
    {
        data.counter++;
    }

    /// <summary>
    /// Gives back the number of a request that never reached the server.
    /// </summary>
    public void DecCounter()
    {
        data.counter--;
    }

    /// <summary>
    /// The server answered an encrypted request, so the counter it has seen is kept.
    /// </summary>
    public void MessageRecived()
    {
        Save();
    }

    public void removeKey()
    {
        data.key = null;
        data.counter = 0;
        Save();
    }

    void Save()
    {
        EzSaverExtension.WriteToFile<Data>(this, data, "serverKey.data", false);
    }
}
