/*
 * Selection tells each item that implements ICustomUIListObject about the new pick before the base
 * click handling runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// support ICustomUIListObject extend interface
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Custom Scroll List")]
public class CustomUIScrollList : UIScrollList
{
	// override parents method
	public new void DidSelect( IUIListObject item )
	{
		// The old item is unmarked first, so only the new item stays selected.
		if (this.selectedItem != null)
		{
			this.selectedItem.selected = false ;
		}
		
        this.selectedItem = item ;
        item.selected = true;
		
		foreach(IUIListObject iUIListObject in this.items)
		{
			if (iUIListObject is ICustomUIListObject)
			{
				ICustomUIListObject cCustomUIListObject = (ICustomUIListObject)iUIListObject ;
				cCustomUIListObject.FireSelectChanged(item ,base.lastClickedControl);
			}
		}
		
        base.DidClick( item );
	}
}
