// Stand-in for the channel billing SDK's product type (TWM store); no store can be reached here.
// The product list arrives as JSON in the SDK's callback (TWMAndroidPlugin._getProductList).
using System.Collections;
using System.Collections.Generic;

public class TWMStoreProduct {
	public string productIdentifier;

	public static List<TWMStoreProduct> productsFromJson(string json){
		if (string.IsNullOrEmpty(json)) {
			return null;
		}
		List<TWMStoreProduct> list = new List<TWMStoreProduct>();
		ArrayList items = MiniJsonExtensions.arrayListFromJson(json);
		if (items == null) {
			return list;
		}
		foreach (object item in items) {
			Hashtable ht = item as Hashtable;
			if (ht == null) {
				continue;
			}
			TWMStoreProduct p = new TWMStoreProduct();
			if (ht.ContainsKey("productIdentifier") && ht["productIdentifier"] != null) {
				p.productIdentifier = ht["productIdentifier"].ToString();
			}
			list.Add(p);
		}
		return list;
	}
}
