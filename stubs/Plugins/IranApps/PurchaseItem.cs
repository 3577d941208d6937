// Stand-in for the IranApps billing SDK's PurchaseItem: one purchase as the store sends it.
namespace SimpleJSON
{
    public class PurchaseItem
    {
        private string _productId;

        public static PurchaseItem FromJson(JSONClass json)
        {
            return new PurchaseItem { _productId = json["productId"] };
        }

        public string GetProductId()
        {
            return _productId;
        }
    }
}
