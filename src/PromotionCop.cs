/// <summary>
/// Cop-mode version of the career promotion. It reads the police career progress and garage items,
/// keeps its first-seen time in its own save file, and offers promotion_pack_cop with the cop
/// notification texts.
/// </summary>
public class PromotionCop : PromotionCareer {

    protected override CareerSaveData  GetCareerProgressData() {
        return CareerSaveData.LoadCopData();
    }

    protected override BaseCareerItemsData  GetCareerItemsData() {
        return CareerGarageUIManager.LoadDataExternal(CareerGameMode.police);
    }

    protected override string GetFileName() {
        return "promotion_cop_data";
    }

    public override string GetSoomlaId() {
        return "promotion_pack_cop";
    }

    protected override NotifData  GetNotifData() {
        return new NotifData {
            tag = "Promotion_Cop",
            title = Localization.Get("PROMOTION_COP_NOTIF_TITLE"),
            content = Localization.Get("PROMOTION_COP_NOTIF_DESC")
        };
    }
}
