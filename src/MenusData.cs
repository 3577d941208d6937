/*
 * Lazily created singleton holding menu flags that are read from Menu.data when it is constructed.
 * The properties change only the in-memory copy, so SaveDataToFile must be called to persist
 * edits. UpdateData rereads the file and discards any unsaved changes.
 */
using UnityEngine;

class MenusData : DataBasedSingleton, IEzSaver {

    class Data {
        public bool HasRated;
        public int errorCount; //Indicates the amount of error log when last play.
        public bool FirstRun;
    }

    static MenusData m_Instance;
    Data data;

    #region Accessors
    public bool HasRated
    {
        get
        {   
            return data.HasRated;
        }

        set
        {
            data.HasRated = value;
        }
    }

    public int errorCount
    {
        get
        {
            return data.errorCount;
        }

        set
        {
            data.errorCount = value;
        }
    }

    public bool FirstRun
    {
        get
        {
            return data.FirstRun;
        }

        set
        {
            data.FirstRun = value;
        }
    }

    public static MenusData Instance
    {
        get
        {
                // The first access constructs the instance, which reads the file at once.
                if (m_Instance == null)
                {
                    m_Instance = new MenusData();
                }

                return m_Instance;
        }

        private set
        {
            m_Instance = value;
        }
    }
    #endregion

    public override void UpdateData()
    {
        data = EzSaverExtension.ReadFromFile<Data>(null, "Menu.data");
    }

    public void SaveDataToFile()
    {
        EzSaverExtension.WriteToFile<Data>(this, data, "Menu.data", false);
    }

    public MenusData()
    {
        data = EzSaverExtension.ReadFromFile<Data>(null, "Menu.data");
    }
}
