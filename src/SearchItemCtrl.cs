/*
 * List item whose update, selection and init hooks do nothing; appending to a list is passed
 * straight to the base class.
 */
using UnityEngine;

public class SearchItemCtrl : AbstractCommonListItemCtrl {

    protected override void UpdateItem (object sender, ChangeUIEventArgs args) {
    }

    public override void OnSelectChanged (IUIObject selectUIObj, IUIObject prevSelectUIObj) {

    }

	public override void OnAppendToList (UIScrollList scrollList, int index) {
		base.OnAppendToList (scrollList,index);
	}

    protected override void Init (object sender, ChangeUIEventArgs args) {
    }

}
