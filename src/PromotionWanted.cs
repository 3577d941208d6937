/*
 * Wanted-mode version of the career promotion. It reads the wanted career progress and garage
 * items, keeps its first-seen time in its own file, and offers promotion_pack_wanted with the
 * wanted notification texts.
 */
using UnityEngine;

public class PromotionWanted : PromotionCareer, IEzSaver {

    protected override CareerSaveData  GetCareerProgressData() {
        return CareerSaveData.LoadWantedData();
    }

    protected override BaseCareerItemsData  GetCareerItemsData() {
        return CareerGarageUIManager.LoadDataExternal(CareerGameMode.wanted);
    }

    protected override string GetFileName() {
        return "promotion_wanted_data";
    }

    public override string GetSoomlaId() {
        return "promotion_pack_wanted";
    }

    protected override NotifData  GetNotifData() {
        return new NotifData {
            title = Localization.Get("PROMOTION_WANTED_NOTIF_TITLE"),
            content = Localization.Get("PROMOTION_WANTED_NOTIF_DESC")
        };
    }
}
