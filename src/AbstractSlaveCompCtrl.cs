/*
 * Adds a garrison-typed ContentData that hides the base object-typed one.
 */
using UnityEngine;

public abstract class AbstractSlaveCompCtrl : AbstractCompCtrl {
	protected CityGarrisonContentData contentData;
	
	public CityGarrisonContentData ContentData {
		get {
			return contentData;
		}
	}
}
