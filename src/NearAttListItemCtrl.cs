/*
 * List row that passes each item update on to its NearAttItemCompCtrl; Init does nothing and
 * OnAppendToList adds nothing to the base behaviour.
 */
using UnityEngine;

public class NearAttListItemCtrl : AbstractCommonListItemCtrl {
	public NearAttItemCompCtrl nearAttItemCompCtrl;


	protected override void Init (object sender, ChangeUIEventArgs args) {

	}
	
	protected override void UpdateItem (object sender, ChangeUIEventArgs args) {
		nearAttItemCompCtrl.FlushContent (sender, args);
	}
	
	public override void OnAppendToList(UIScrollList scrollList, int index) {
       	 base.OnAppendToList(scrollList, index);

   	}
}
