using System;
using UnityEngine;

/// <summary>
/// this abstract control is for Concrete Controller that combine PanelManager and Tab Panel.
/// </summary>
public abstract class AbstractManagerPanelCtrl : AbstractBasePanelCtrl
{
	/// <summary>
	/// Negative codes returned by tab lookups; any index of 0 or more is a real tab.
	/// </summary>
	public const int NO_TAB_FOUND = -1 ; 

	public const int NO_TAB_IS_SELECT = -2 ;

	public const int NO_TAB_CONTENT = -3 ;
	
	public UIPanelBase panel ;
	
	// Unity Component
	/// <summary>
	/// All sub tab control show inside this panel list. must init in editor.
	/// </summary>
	public AbstractTabPanelCtrl[] allTabCtrls ;
	
	/// <summary>
	/// this method may be extend by concrete controller for tab navigation.
	/// </summary>
	/// <returns>
	/// tab index :[>-1]OK ,[-1]notFound,[-2]noTabSelect,[-3]tab no select content
	/// </returns>
	public abstract int GetTabIndexByUITab(UIPanelTab tab);
	
	protected override UIPanelBase GetBasePanel()
	{
		// Without an editor-assigned panel, this uses the UIPanelBase of the first child, so at
		// least one child must exist.
		return (this.panel != null) ? this.panel : this.transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	/// <summary>
	/// The delegates are replaced, not added to, so the *1 methods become the only panel hooks.
	/// base.Init is not called.
	/// </summary>
	public override void Init()
	{
		//override delegate of parent class
		this.OnPanelCompleteBring = new AbstractBasePanelCtrl.PanelCompleteBringDelegate(OnPanelCompleteBring1);
		
		//override delegate of parent class
		this.OnPanelStartDismiss = new AbstractBasePanelCtrl.PanelStartDismissDelegate(OnPanelStartDismiss1);
		
		//override delegate of parent class
		this.OnPanelCompleteDismiss = new AbstractBasePanelCtrl.PanelCompleteDismissDelegate(OnPanelCompleteDismiss1);
		
		//override delegate of parent class
		this.OnPanelStartBring = new AbstractBasePanelCtrl.PanelStartBringDelegate(OnPanelStartBring1);
	}
	
	/// <summary>
	/// override this method for concrete operation with shows panel
	/// </summary>
	/// <param name="sender">
	/// A <see cref="Object"/> say: data -> obj
	/// </param>
	/// <param name="args">
	/// A <see cref="ChangeUIEventArgs"/> say: messageID
	/// </param>
	public virtual void ReloadContent(object sender , ChangeUIEventArgs args)
	{
		
	}
	
	/// <summary>
	/// Default method for override delegate step-> IsActive = true
	/// </summary>
	public virtual void OnPanelStartBring1()
	{
		
	}
	
	/// <summary>
	/// Default method for override delegate step-> IsActive = false
	/// </summary>
	public virtual void OnPanelCompleteBring1()
	{
		
	}
	
	/// <summary>
	/// Default method for override delegate step-> animate 
	/// </summary>
	public virtual void OnPanelStartDismiss1()
	{
		
	}
	
	/// <summary>
	/// Default method for override delegate step->  then reset content.
	/// </summary>
	public virtual void OnPanelCompleteDismiss1()
	{
		// Closing the manager resets every tab so each one reloads its content the next time it is
		// flushed.
		foreach(AbstractTabPanelCtrl tabCtrl in this.allTabCtrls)
		{
			tabCtrl.OnTabPanelClosed();
		}
	}
	
	/// <summary>
	/// when panel dismiss this method must be invoke
	/// </summary>
	public virtual void RemoveAllTabValueChangedDelegate()
	{
		for (int i=0; i<this.allTabCtrls.Length; i++)
		{
			UIPanelTab uiPanelTab = this.allTabCtrls[i].HoldTab ;
			
			// Tabs that have not been bound yet are skipped.
			if (uiPanelTab)
			{
				this.allTabCtrls[i].HoldTab.SetValueChangedDelegate(null);
			}
			
		}
	}
	
	/// <summary>
	/// when panel show this method must be invoke
	/// this method must be invoke after Init the Panel
	/// </summary>
	public virtual void SetAllTabValueChangedDelegate()
	{
		for (int i=0; i<this.allTabCtrls.Length; i++)
		{
			UIPanelTab uiPanelTab = this.allTabCtrls[i].HoldTab ;
			
			if (uiPanelTab)
			{
				this.allTabCtrls[i].HoldTab.SetValueChangedDelegate(OnTabChanged);
			}
			
		}
	}
	
	public void TabChangeValue(int index , bool ignoreEvent)
	{
		// index must be within allTabCtrls. If that tab has no UIPanelTab, nothing changes.
		UIPanelTab clickTab = this.allTabCtrls[index].HoldTab ; 
		
		if (clickTab == null)
		{
			return ;
		}
		
		// With ignoreEvent, selection is set with OnTabChanged detached. Otherwise setting Value
		// lets the tab's own handler fire.
		if (ignoreEvent)
		{
			CheckAllTabNormal(index);
		}
		else
		{
			clickTab.Value = true;
		}
	}
	
	private void CheckAllTabNormal(int targetTab)
	{
		for (int i=0; i<this.allTabCtrls.Length; i++)
		{
			// Unlike the delegate loops, this has no null check, so every tab must be bound before
			// this runs.
			UIPanelTab currentTab = this.allTabCtrls[i].HoldTab ;
			
			currentTab.Start();//must invoke
			// Detached while Value changes so OnTabChanged does not fire, then attached again
			// below.
			currentTab.RemoveValueChangedDelegate(OnTabChanged);
			if (targetTab == i)
			{
				currentTab.Value = true ;
			}
			else
			{
				currentTab.Value = false ;
			}
			currentTab.SetValueChangedDelegate(OnTabChanged);
		}
	}
	
	/// <summary>
	/// override this method for handler tab change . always invoke when tab chanage.
	/// </summary>
	/// <param name="uiObj">
	/// A <see cref="IUIObject"/>
	/// </param>
	public virtual void OnTabChanged(IUIObject uiObj)
	{
		
	}
	
	/// <summary>
	/// Navigate current Show tab panel from -> allPanelTab,  must check Return value before invoke [OnTabChanged]
	/// </summary>
	/// <return>
	/// tab index :[>-1]OK ,[-1]notFound,[-2]noTabSelect,[-3]tab no select content
	/// </return>
	public virtual int GetCurrentTabIndex()
	{	
		for (int i=0; i<this.allTabCtrls.Length; i++)
		{
			UIPanelTab currentTab = this.allTabCtrls[i].HoldTab ;
			
			currentTab.Start();
			// The first tab whose Value is true wins. Its index comes from GetTabIndexByUITab,
			// which may still return a negative code.
			if (currentTab.Value)
			{
				return this.GetTabIndexByUITab(currentTab) ;
			}
		}
		
		// Reached only when no tab is selected. An empty array reports NO_TAB_FOUND instead of
		// NO_TAB_IS_SELECT.
		if (allTabCtrls.Length > 0)
		{
			Debug.LogError("none tab,s value is true");
			return NO_TAB_IS_SELECT ;
		}
		else
		{
			Debug.LogError("none found tab");
			return NO_TAB_FOUND ;
		}
	}
}
