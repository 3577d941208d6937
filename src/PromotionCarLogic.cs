/*
 * Decides whether the rotating car promotion is live and which car pack it offers. The first
 * IsAlive call records the first-seen time in promotion_car_data. The promotion stays off for the
 * first two days. After that it is on, and the pack is chosen from whole days elapsed modulo the
 * five ids, so the offer changes every day. GetRemainingTime counts down to the next whole-day
 * boundary after the first-seen time, and buying the current pack cancels the car notification.
 */
using System;
using UnityEngine;

public class PromotionCarLogic : PromotionBase, IEzSaver {
    public class Data {
        public DateTime? firstTime;
    }

    Data data;

    string[] potentialSoomlaIds = {
        "promotion_pack_wolf",
        "promotion_pack_ferrari458",
        "promotion_pack_bmw2002",
        "promotion_pack_206rc",
        "promotion_pack_pars"
    };

    private string soomlaId;

    private bool alive = false;

    public override bool IsAlive() {
        if (data == null) {
            // Loaded once and cached, so later calls reuse the copy in memory.
            data = this.ReadFromFile<Data>("promotion_car_data");
        }
        if (!data.firstTime.HasValue) {
            data.firstTime = DateTime.Now;
            this.WriteToFile(data, "promotion_car_data");
        }

        var diff = DateTime.Now - data.firstTime.Value;
        if (diff < TimeSpan.FromDays(2)) { // 2 days = 48 hours
            alive = false;
            return false;
        }
        // Example: 7.5 days after first sight, 7 % 5 = 2, so the third id is offered.
        var index = (int)diff.TotalDays % potentialSoomlaIds.Length;
        soomlaId = potentialSoomlaIds[index];
        var assets = Resources.Load<CarsExtendedDataCollection>("CarsExtendedData");
        ScheduleNextCarNotif(index);
        alive = true;
        return true;
    }

    public override TimeSpan GetRemainingTime() {
        // Returns zero until IsAlive has returned true, which needs a stored first time.
        if (data != null && data.firstTime.HasValue && alive) {
            var diff = DateTime.Now - data.firstTime.Value;
            var x = Math.Ceiling(diff.TotalDays);
            // At 3.25 days the ceiling is 4, so 0.75 days, or 18 hours, remain before the pack
            // rotates.
            return TimeSpan.FromHours((x - diff.TotalDays) * 24);
        }
        return TimeSpan.Zero;
    }

    public override void ScheduleNotif() {
        return;
    }

    public override string GetSoomlaId() {
        return soomlaId;
    }


    protected void CancelNotif() {
        var notifData = GetNotifData();
        AndroidHelper.Instance.CancelDelayedNotif(notifData.title, notifData.content, notifData.id);
    }

    protected NotifData GetNotifData() {
        return new NotifData {
            tag = "Promotion_Car",
            title = Localization.Get("PROMOTION_CAR_NOTIF_TITLE"),
            content = Localization.Get("PROMOTION_CAR_NOTIF_DESC")
        };
    }

    private void ScheduleNextCarNotif(int currentIndex) {
        var title = Localization.Get("CAR_OFFER_NOTIF_TITLE");
        var content = Localization.Get("CAR_OFFER_NOTIF_CONTENT");
        var tag = "Car_Promotion_Start";
        if (data == null) {
            data = this.ReadFromFile<Data>("promotion_car_data");
        }

        if (!data.firstTime.HasValue) {
            return;
        }
        var diff = DateTime.Now - data.firstTime.Value;
        if (diff.TotalDays < 2) {
            return;
        }

        var x = Math.Ceiling(diff.TotalDays);
        if (x == diff.TotalDays) {
            return;
        }
        var timeToNextDay = TimeSpan.FromDays(x - diff.TotalDays);
        // Looks up the pack for the next day.
        var nextIndex = (currentIndex + 1) % potentialSoomlaIds.Length;
        var nextSoomlaId = potentialSoomlaIds[nextIndex];
        var assets = Resources.Load<CarsExtendedDataCollection>("CarsExtendedData");
    }

    public override void OnMarketPurchase(string SoomlaId) {
        if (SoomlaId == soomlaId) {
            CancelNotif();
        }
    }
}
