// Stand-in for the IranApps billing SDK's ProductDetail: one product of a product-details reply.
namespace SimpleJSON
{
    public class ProductDetail
    {
        private string _sku;

        public static ProductDetail FromJsonNode(JSONNode node)
        {
            return new ProductDetail { _sku = node["sku"] };
        }
    }
}
