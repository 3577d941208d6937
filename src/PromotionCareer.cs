/*
 * Base for career-mode promotions that are live for 24 hours in every 72. A subclass supplies the
 * career progress, purchased items, save file name and notification text. IsAlive needs the second
 * career element's task to be done and neither extra item to be owned; it then records the
 * first-seen time on its first pass. GetRemainingTime and ScheduleNotif read that cached time and
 * do nothing until IsAlive has stored it.
 */
using System;
using UnityEngine;

public abstract class PromotionCareer : PromotionBase, IEzSaver {
    protected class Data {
        public DateTime? firstTime;
    }

    Data data;

    protected abstract CareerSaveData  GetCareerProgressData();

    protected abstract BaseCareerItemsData  GetCareerItemsData();

    protected abstract string GetFileName();

    protected abstract NotifData  GetNotifData();

    public override bool IsAlive() {
        var careerData = GetCareerProgressData();
        var purchasedData = GetCareerItemsData();
        if (careerData == null || careerData.Elements == null || careerData.Elements.Length < 2 || careerData.Elements[1] == null || careerData.Elements[1].TaskDone == false) {
            return false;
        }
        if (purchasedData.ExtraPeople || purchasedData.ExtraSlot) {
            return false;
        }
        data = this.ReadFromFile<Data>(GetFileName());
        if (!data.firstTime.HasValue) {
            data.firstTime = DateTime.Now;
            this.WriteToFile(data, GetFileName());
        }
        var span = (DateTime.Now - data.firstTime.Value).TotalHours;
        // Example: 80 hours after first sight, 80 % 72 = 8, which is inside the first 24 hours, so
        // the promotion is live with 16 hours left.
        var remainder = span % 72;
        return remainder < 24;
    }

    public override TimeSpan GetRemainingTime() {
        if (data == null || !data.firstTime.HasValue)
            return TimeSpan.Zero;
        var span = (DateTime.Now - data.firstTime.Value).TotalHours;
        var remainder = span % 72; // every 3 days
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
        // Before hour 23 of the cycle, the notification waits for hour 23 of this cycle; after it,
        // for hour 23 of the next cycle. An offset of 30 gives 72 - 7 = 65 hours.
        if (23 - offset < 0) {
            daysRemained = TimeSpan.FromHours(72);
            daysRemained -= TimeSpan.FromHours(offset - 23);
        }
        var notifData = GetNotifData();
        AndroidHelper.Instance.ShowNotificationWithDelay(notifData.title, notifData.content, notifData.tag, notifData.id, (long)daysRemained.TotalMilliseconds + 1);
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
