// Stand-in for the IranApps billing SDK's BuyResult: the store's answer to a purchase.
namespace SimpleJSON
{
    public class BuyResult
    {
        private PurchaseItem _purchaseItem;

        public PurchaseItem GetPurchaseItem()
        {
            return _purchaseItem;
        }
    }
}
