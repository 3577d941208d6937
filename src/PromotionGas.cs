/*
 * Runs the gas promotion for 24 hours in every 72. The cycle counts from the first time IsAlive
 * passes its checks, and the offer needs level 3 or higher and a gas count no higher than the
 * maximum. The first-seen time is saved in promotion_gas_data and cached for GetRemainingTime and
 * ScheduleNotif, which both return early until IsAlive has set it. Buying promotion_pack_gas
 * cancels the pending notification.
 */
using System;
using UnityEngine;

public class PromotionGas : PromotionBase, IEzSaver {
    protected class Data {
        public DateTime? firstTime;
    }

    Data data;

    public override bool IsAlive() {
        var level = ExperienceManager.Instance.GetLevel();
        // A gas count exactly at the maximum still passes; only a count above it blocks the offer.
        if (level < 3 || UserResource.Instance.GetGasCount() > UserResource.Instance.GetMaxGasCount()) {
            return false;
        }
        data = this.ReadFromFile<Data>("promotion_gas_data");
        if (!data.firstTime.HasValue) {
            data.firstTime = DateTime.Now;
            this.WriteToFile(data, "promotion_gas_data");
        }
        var span = (DateTime.Now - data.firstTime.Value).TotalHours;
        var remainder = span % 72;
        return remainder < 24;
    }

    public override TimeSpan GetRemainingTime() {
        if (data == null || !data.firstTime.HasValue)
            return TimeSpan.Zero;
        var span = (DateTime.Now - data.firstTime.Value).TotalHours;
        var remainder = span % 72; // every 3 days
        // Example: 150 hours in, 150 % 72 = 6, so 18 hours remain.
        var realRemainder = 24 - remainder;
        return TimeSpan.FromHours(realRemainder);
    }

    public override void ScheduleNotif() {
        if (data == null || !data.firstTime.HasValue)
            return;
        CancelNotif();
        var passedDays = (DateTime.Now - data.firstTime.Value).TotalHours;
        var offset = passedDays % 72;
        var daysRemained = TimeSpan.FromHours(23 - offset);
        if (23 - offset < 0) {
            daysRemained = TimeSpan.FromHours(72);
            daysRemained -= TimeSpan.FromHours(offset - 23);
        }
        var notifData = GetNotifData();
        // The extra millisecond moves delivery just past hour 23 of the cycle.
        AndroidHelper.Instance.ShowNotificationWithDelay(notifData.title, notifData.content, notifData.tag, notifData.id, (long)daysRemained.TotalMilliseconds + 1);
    }

    public override string GetSoomlaId() {
        return "promotion_pack_gas";
    }

    protected NotifData GetNotifData() {
        return new NotifData {
            tag = "Promotion_Gas",
            title = Localization.Get("PROMOTION_GAS_NOTIF_TITLE"),
            content = Localization.Get("PROMOTION_GAS_NOTIF_DESC")
        };
    }

    protected void CancelNotif() {
        var notifData = GetNotifData();
        AndroidHelper.Instance.CancelDelayedNotif(notifData.title, notifData.content, notifData.id);
    }

    public override void OnMarketPurchase(string SoomlaId) {
        if (SoomlaId == GetSoomlaId()) {
            CancelNotif();
        }
    }
}
