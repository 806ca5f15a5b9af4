/*
 * Base behaviour for one row of a scroll list. InitItem runs the subclass Init only on its first
 * call, after caching the row's container component, and runs UpdateItem on every call.
 * OnAppendToList stores the owning list when it is a CustomUIScrollList, and GetScrollList and
 * GetItemIndex read that stored list.
 */
using System;
using UnityEngine;

///<summary>
/// this base controller is for Item list UI Controller.
/// </summary>
public abstract class AbstractCommonListItemCtrl : MonoBehaviour
{
	protected CustomUIListItemContainer parentContainer ;
	private CustomUIScrollList parentScrollList ;
	private bool isInitComplete = false ;
	protected object gl ;

	public virtual object Data {
		get{return gl;}
		set{gl = value;}
	}

	protected bool IsInitComplete {get{return isInitComplete;}}
	
	public void InitItem(UnityEngine.Object sender, ChangeUIEventArgs args)
	{
		if (!this.isInitComplete) 
		{
			// The flag is set before Init runs, so an InitItem call made from inside Init skips a
			// second Init.
			this.isInitComplete = true ;
			
			parentContainer = this.GetCustomUIListItemContainer();
			
			Init(sender , args);
		}
		
		this.UpdateItem(sender , args) ;
	}
	
	protected abstract void Init(object sender, ChangeUIEventArgs args);
	
	protected abstract void UpdateItem(object sender, ChangeUIEventArgs args);
	
	public virtual void StartComplete(){}
	
	public virtual void OnAppendToList(UIScrollList scrollList , int index)
	{
		if (scrollList is CustomUIScrollList)
		{
			this.parentScrollList = scrollList as CustomUIScrollList ; 
		}
		else
		{
			Debug.LogWarning("no CustomUIScrollList");
		}
	}
	
	public virtual void OnSelectChanged(IUIObject selectUIObj , IUIObject prevSelectUIObj){}
	
	public virtual CustomUIListItemContainer GetCustomUIListItemContainer()
	{
		return this.GetComponent<CustomUIListItemContainer>() ;
	}
	
	public CustomUIScrollList GetScrollList()
	{
		return this.parentScrollList ;
	}
	
	public bool IsHideTransform(Transform trans)
	{
		// A transform counts as hidden when its scale is within 0.0001 of zero, which matches
		// HideTransform scaling to zero.
		return (Vector3.Distance(trans.localScale, Vector3.zero) < 0.0001);
	}

	public void HideTransform(Transform trans, bool hide)
	{
		trans.localScale =  hide ? Vector3.zero : Vector3.one;
	}
	
	public int GetItemIndex()
	{
		CustomUIScrollList uiScrollList = this.GetScrollList();
		
		// Compares the container against each list item by reference and returns -1 when none
		// matches; this needs OnAppendToList to have stored a list first.
		for (int i=0; i<uiScrollList.Count; i++)
		{
			if ((object)this.GetCustomUIListItemContainer() == (object)uiScrollList.GetItem(i))
			{
				return i ;
			}
		}
		
		return -1 ;
	}
}
