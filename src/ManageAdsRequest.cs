/*
 * Requests the ad list for one store; each entry carries a name, a priority and an enable flag
 * that arrives as text.
 */
using System;
using System.Collections.Generic;

public class ManageAdsRequest : BaseRequest<ManageAdsRequest.Data>
{
    public ManageAdsRequest(OnResponseDelegate callback) : base("Highwayracerusers/adsAgency", callback) { }

    public ManageAdsRequest SetData(string MarketName)
    {
        var data = new Dictionary<string, object>();
        data.Add("storename", MarketName);
        base.SetData(data);
        return this;
    }
    
    public class Data
    {
        public AdData[] ads;
    }

    public class AdData
    {
        public string name;
        public int priority;
        public string enable;
        public bool Enabled
        {
            get
            {
                // True for "1" or "true" in any case after trimming, so " TRUE " is on, while
                // "yes", null or empty are off.
                return !string.IsNullOrEmpty(enable) && (enable.Trim().Equals("1", StringComparison.InvariantCultureIgnoreCase) || enable.Trim().Equals("true", StringComparison.InvariantCultureIgnoreCase));
            }
        }
        
    }
}
