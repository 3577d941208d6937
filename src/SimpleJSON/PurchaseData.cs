using System.Collections.Generic;
using UnityEngine;

namespace SimpleJSON {
	
	/// <summary>
	/// One owned purchase: its SKU, the parsed purchase item and the store signature sent with it.
	/// </summary>
	public class PurchaseData {
		private string _sku;
		private PurchaseItem _purchaseItem;
		private string _signature;

		// Example Json:
		// [{
		//  "sku": "c200",
		//  "purchaseItem": {
		//    "productId": "c200",
		//    "purchaseState": 0,
		//    "developerPayload": "bGoa+V7g/yqDXvKRqq+",
		//    "purchaseToken": "opaque-token-up-to-1000-characters",
		//    "purchaseTime": 1301633566000,
		//    "json": {
		//      "orderId": "GPA.1234-5678-9012-34567..",
		//      "packageName": "my.app.package",
		//      "productId": "c200",
		//      "developerPayload": "bGoa+V7g/yqDXvKRqq+",
		//      "purchaseTime": 1301633566000,
		//      "purchaseToken": "opaque-token-up-to-1000-characters",
		//      "purchaseState": 0
		//    }
		//  },
		//  "signature": "__SIGNATURE()__"
		// }]
		public static List<PurchaseData> FromJsonArray(JSONArray array) {
			// One entry per array element, in order; an empty array yields an empty list, never
			// null.
			List<PurchaseData> result = new List<PurchaseData>();
			for (int i = 0; i < array.Count; i++) {
				JSONNode node = array[i];
				// The signature is kept as received so it can be checked against the purchase item
				// later.
				PurchaseData data = new PurchaseData {
					_sku = node["sku"],
					_purchaseItem = PurchaseItem.FromJson(node["purchaseItem"].AsObject),
					_signature = node["signature"]
				};
				result.Add(data);
			}
			return result;
		}
		
		public string GetSku() {
			return _sku;
		}
		
		public PurchaseItem GetPurchaseItem() {
			return _purchaseItem;
		}
		
		public string GetSignature() {
			return _signature;
		}
	}
}
