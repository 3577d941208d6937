/*
 * Offers the resources pack only to players who have never bought gems. It is live during the last
 * day of each seven-day cycle, counted from the stored LastShownTime. A Data built by its
 * constructor starts that time four days back, so it turns live about two days later.
 * GetRemainingTime counts down to the end of the cycle. ScheduleNotif, which runs only while the
 * pack is not live, sets a notification for the start of the next live day.
 */
using System;
using UnityEngine;

public class PromotionResources : PromotionBase, IEzSaver {
    private bool alive = false;

    public class Data {
        public DateTime LastShownTime;

        public Data() {
            LastShownTime = DateTime.Now.AddDays(-4);
        }
    }

    private Data data;

    private TimeSpan Span6Days = TimeSpan.FromDays(6);
    private TimeSpan Span7Days = TimeSpan.FromDays(7);

    public override bool IsAlive() {
        if (UserResource.Instance.HasPurchasedGem) { // only users who never bought gems see this promotion
            alive = false;
            return false;
        }
        if (data == null) {
            data = data = this.ReadFromFile<Data>("PromotionPack.data");
            // Saving right away keeps the loaded or constructed time for later sessions.
            this.WriteToFile(data, "PromotionPack.data");
        }
        var span = DateTime.Now - data.LastShownTime;
        // Example: 310 hours since LastShownTime gives 310 % 168 = 142, below 144, so not live; at
        // 150 hours it would be live with 18 hours left.
        var offset = (span.TotalHours) % ((int)Span7Days.TotalHours);
        if (offset > Span6Days.TotalHours) {
            alive = true;
        } else {
            alive = false;
        }
        return alive;
    }

    public override TimeSpan GetRemainingTime() {
        if (alive && data != null) {
            var span = DateTime.Now - data.LastShownTime;
            var offset = (span.TotalHours) % ((int)Span7Days.TotalHours);
            var TotalRemainder = Span7Days.TotalHours - offset;
            return TimeSpan.FromHours(TotalRemainder);
        }
        return TimeSpan.Zero;
    }

    public override void ScheduleNotif() {
        if (alive || data == null)
            return;
        CancelNotif();
        var span = DateTime.Now - data.LastShownTime;
        var offset = (span.TotalHours) % ((int)Span7Days.TotalHours);
        // At an offset of 142 this is 2 hours in milliseconds: the time left until hour 144, when
        // the offer goes live.
        var milisRemained = (Span6Days.TotalHours - offset) * 60 * 60 * 1000;
        var notifData = GetNotifData();
        AndroidHelper.Instance.ShowNotificationWithDelay(notifData.title, notifData.content, notifData.tag, notifData.id, (long)milisRemained + 1);
    }

    public override string GetSoomlaId() {
        return "promotion_pack_1";
    }

    protected void CancelNotif() {
        var notifData = GetNotifData();
        AndroidHelper.Instance.CancelDelayedNotif(notifData.title, notifData.content, notifData.id);
    }

    protected NotifData GetNotifData() {
        return new NotifData {
            tag = "Promotion",
            title = Localization.Get("PROMOTION_NOTIF_TITLE"),
            content = Localization.Get("FREE_GEM_NOTIF_DESC")
        };
    }

    public override void OnMarketPurchase(string SoomlaId) {
        if (SoomlaId == GetSoomlaId()) {
            CancelNotif();
        }
    }
}
