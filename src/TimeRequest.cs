/*
 * Asks the server for its current time; RewardTime uses the DateTime in the reply.
 */
using System;


public class TimeRequest : BaseRequest<TimeRequest.TimeData>
{
    public TimeRequest(OnResponseDelegate callback) : base("Highwayracerusers/serverTime", callback) { }
    
    public class TimeData {
        public DateTime time;
    }
}
