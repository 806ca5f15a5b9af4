using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this control support concrete abstract controller of item list and decouple UI logic
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Custom List Item Container")]
[System.Serializable]
public class CustomUIListItemContainer : UIListItemContainer , ICustomUIListObject
{
	public AbstractCommonListItemCtrl abstractCommonListItemCtrl ;
	
	public override void Start()
	{
		// Returns early once m_started is set, so repeated Start calls skip the lookup below.
		if (this.m_started)
		{
			return ;
		}
		
		base.Start();
		
		// An editor-assigned controller gets StartComplete, and so does one found through
		// GetComponent here.
		if (abstractCommonListItemCtrl == null)
		{
			abstractCommonListItemCtrl = this.GetAbstractCommonListItemCtrl();
			if (abstractCommonListItemCtrl == null)
			{
				Debug.LogWarning(" need AbstractCommonListItemCtrl!!! at "+this.gameObject.name);
			}
			else
			{
				abstractCommonListItemCtrl.StartComplete();
			}
		}
		else
		{
			abstractCommonListItemCtrl.StartComplete();
		}
		
	}
	
	// override parents method
	public new void SetList(UIScrollList c )
	{
		// Declared new, not override, so callers holding a UIListItemContainer reference reach the
		// base SetList and OnAppendToList never runs.
		base.SetList(c);
		if (this.abstractCommonListItemCtrl != null)
		{
			// The index is read after base.SetList has run.
			this.abstractCommonListItemCtrl.OnAppendToList(c , base.index);
		}
	}
	
	// override interface method , delegate from CustomUIScrollList 
	public void FireSelectChanged(IUIObject selectUIObj , IUIObject prevSelectUIObj)
	{
		if (this.abstractCommonListItemCtrl != null)
		{
			this.abstractCommonListItemCtrl.OnSelectChanged(selectUIObj , prevSelectUIObj);
		}
	}
	
	// override parents method
	public override void  OnDestroy()
	{
		base.OnDestroy();
	}
	
	public virtual AbstractCommonListItemCtrl GetAbstractCommonListItemCtrl()
	{
		return this.GetComponent<AbstractCommonListItemCtrl>();
	}
}
