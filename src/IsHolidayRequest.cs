/*
 * Asks Highwayracerusers/isHoliday about the given store. SetData sends the market name under the
 * storename key, and the reply is read into Data.
 */
using System.Collections.Generic;

public class IsHolidayRequest : BaseRequest<IsHolidayRequest.Data>
{
    public IsHolidayRequest(OnResponseDelegate callback) : base("Highwayracerusers/isHoliday", callback) { }

    public IsHolidayRequest SetData(string marketName)
    {
        var data = new Dictionary<string, string>();
        data.Add("storename", marketName);
        SetData(data);
        return this;
    }

    public class Data
    {
        /// <summary>
        /// Whether the holiday decoration is shown today.
        /// </summary>
        public bool enable;
    }
}
