using System.Collections.Generic;
using UnityEngine;
namespace SimpleJSON
{
	/// <summary>
	/// Wraps a store reply to a product-details query: a success flag plus either the product list
	/// or an error, never both.
	/// </summary>
	public class GetSkuDetailResult : MonoBehaviour
	{
	  

		private bool _success;
		private List<ProductDetail> _products;
		private InAppError _error;

		// Example Json:
		// {
		//   "success": true,
		//   "products": [
		//      { "title": "100 Coins Pack",
		//        "sku": "c100",
		//        "description": "Buy 100 Coins",
		//        "type": "inapp",
		//        "price": "$7.32",
		//        "json": {
		//          "productId": "c100",
		//          "type": "inapp",
		//          "price": "$7.32",
		//          "title": "100 Coins Pack",
		//          "description": "Buy 100 Coins",
		//          "price_currency_code": "USD"
		//        }
		//      },
		//      { "title": "200 Coins Pack",
		//        "sku": "c200",
		//        "description": "Buy 200 Coins",
		//        "type": "inapp",
		//        "price": "$11.98",
		//        "json": {
		//          "productId": "c200",
		//          "type": "inapp",
		//          "price": "$11.98",
		//          "title": "200 Coins Pack",
		//          "description": "Buy 200 Coins",
		//          "price_currency_code": "USD"
		//        }
		//      }
		//   ]
		// }
		//
		// Example Error Json:
		// {
		//   "success" = false
		//   "error" = "Some error"
		// }
		public static GetSkuDetailResult FromJson(string json) {
			JSONNode node = JSON.Parse(json);

			GetSkuDetailResult result = new GetSkuDetailResult();
			result._success = node["success"].AsBool;
			
			// Products are read only on success, so _products stays null on failure and _error
			// stays null on success.
			if (result._success) {
				JSONArray array = node["products"].AsArray;

				result._products = new List<ProductDetail>();
				// One ProductDetail per array entry, in the order the store sent them; an empty
				// array gives an empty list.
				for (int i = 0; i < array.Count; i++) {
					result._products.Add(ProductDetail.FromJsonNode(array[i]));
				}

			} else {
				result._error = InAppError.Create(node["error"]);
			}

			return result;
		}

		public bool IsSuccess() {
			return _success;
		}

		/// <summary>
		/// Null when the reply reported failure.
		/// </summary>
		public List<ProductDetail> GetProductsDetails() {
			return _products;
		}

		/// <summary>
		/// Null when the reply reported success.
		/// </summary>
		public InAppError GetError() {
			return _error;			
		}
	}

}
