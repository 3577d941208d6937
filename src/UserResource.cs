using System;
using UnityEngine;

/// <summary>
/// The player's gems, cash, trophies and gas, saved as "UserResource.data". Every change is saved
/// at once and announced through the matching On...Updated action. Below the maximum one unit of
/// gas comes back every GasFillMinutes; a UserResourceAgent announces it when it does.
/// </summary>
public class UserResource : DataBasedSingleton, IEzSaver
{
    const string FileName = "UserResource.data";
    const int BaseMaxGas = 5;
    const int UpgradedMaxGas = 10;
    const double GasFillMinutes = 30;

    class Data
    {
        public safeInt Gem = 0;
        public safeInt Cash = 0;
        public safeInt Trophy = 0;
        public safeInt Gas = BaseMaxGas;
        /// <summary>
        /// Set by the gas upgrade purchase, which doubles the tank.
        /// </summary>
        public bool GasUpgraded;
        public bool HasPurchasedGem;
        /// <summary>
        /// Start of the running refill period; only meaningful while gas is below the maximum.
        /// </summary>
        public DateTime LastGasFillTime = DateTime.Now;
    }

    static UserResource instance;
    public static UserResource Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserResource();
            }
            return instance;
        }
    }

    public Action OnGemUpdated = () => { };
    public Action OnCashUpdated = () => { };
    public Action OnTrophyUpdated = () => { };
    public Action OnGasCountUpdated = () => { };

    Data data;
    UserResourceAgent agent;

    UserResource()
    {
        UpdateData();
    }

    public override void UpdateData()
    {
        data = this.ReadFromFile<Data>(FileName);
        StartAgent();
    }

    /// <summary>
    /// The agent lives on a hidden object kept across scene loads; it wakes the refill when a unit
    /// is due and when the app comes back.
    /// </summary>
    void StartAgent()
    {
        if (agent == null)
        {
            var go = new GameObject("UserResourceAgent");
            GameObject.DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.DontSave;
            agent = go.AddComponent<UserResourceAgent>();
            agent.OnTimePassed += () => { RefillGas(); ScheduleRefill(); };
        }
        RefillGas();
        ScheduleRefill();
    }

    void SaveToFile()
    {
        this.WriteToFile(data, FileName);
    }

    public int GemCount
    {
        get { return data.Gem; }
        set
        {
            data.Gem = value;
            SaveToFile();
            OnGemUpdated();
        }
    }

    public int CashCount
    {
        get { return data.Cash; }
        set
        {
            data.Cash = value;
            SaveToFile();
            OnCashUpdated();
        }
    }

    public int Trophy
    {
        get { return data.Trophy; }
        set
        {
            data.Trophy = value;
            SaveToFile();
            OnTrophyUpdated();
        }
    }

    public bool HasPurchasedGem
    {
        get { return data.HasPurchasedGem; }
    }

    #region Gas

    public bool CanUpgradeGas
    {
        get { return !data.GasUpgraded; }
    }

    public int GetMaxGasCount()
    {
        return data.GasUpgraded ? UpgradedMaxGas : BaseMaxGas;
    }

    /// <summary>
    /// Rewards may take the count above the maximum.
    /// </summary>
    public int GetGasCount()
    {
        RefillGas();
        return data.Gas;
    }

    public bool IsGasEmpty()
    {
        return GetGasCount() <= 0;
    }

    /// <summary>
    /// Takes one unit for a race; an empty tank stays at zero.
    /// </summary>
    public void DecreaseGas()
    {
        if (GetGasCount() > 0)
        {
            // Dropping from full starts a new refill period.
            if (data.Gas >= GetMaxGasCount())
                data.LastGasFillTime = DateTime.Now;
            data.Gas -= 1;
            SaveToFile();
            OnGasCountUpdated();
            ScheduleRefill();
        }
    }

    public void IncreaseGas(int count)
    {
        data.Gas += count;
        SaveToFile();
        OnGasCountUpdated();
    }

    /// <summary>
    /// Fills the tank to the maximum; a tank already above it is left as it is.
    /// </summary>
    public void FillTank()
    {
        if (GetGasCount() < GetMaxGasCount())
        {
            data.Gas = GetMaxGasCount();
            SaveToFile();
            OnGasCountUpdated();
        }
    }

    /// <summary>
    /// Gives back the units whose time has come. Example: 70 minutes into a refill period with two
    /// units missing gives two back.
    /// </summary>
    void RefillGas()
    {
        if (data.Gas >= GetMaxGasCount())
            return;
        var period = TimeSpan.FromMinutes(GasFillMinutes);
        int units = (int)((DateTime.Now - data.LastGasFillTime).Ticks / period.Ticks);
        if (units > 0)
        {
            data.Gas = Math.Min(GetMaxGasCount(), data.Gas + units);
            data.LastGasFillTime += TimeSpan.FromTicks(period.Ticks * units);
            SaveToFile();
            OnGasCountUpdated();
        }
    }

    /// <summary>
    /// Sets the agent to wake when the next unit is due.
    /// </summary>
    void ScheduleRefill()
    {
        if (agent != null && data.Gas < GetMaxGasCount())
            agent.ScheduleTiming(data.LastGasFillTime + TimeSpan.FromMinutes(GasFillMinutes) - DateTime.Now);
    }

    #endregion
}
