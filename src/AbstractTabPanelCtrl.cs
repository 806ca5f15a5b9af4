using System;
using UnityEngine;


/// <summary>
/// this abstract control is for sub panel that in the PanelMamnager Panel list.
/// </summary>
public abstract class AbstractTabPanelCtrl : AbstractBasePanelCtrl
{
	public AbstractManagerPanelCtrl managerPanelCtrl ;
	
	// Unity Component
	public UIPanelTab holdTab ;
	
	private bool isLoadContent = false ;
	
	public AbstractManagerPanelCtrl ManagerPanelCtrl {
		get{ return this.managerPanelCtrl; }
	}
	
	/// <summary>
	/// bind data for subPanel
	/// </summary>
	/// <param name="panelTab">
	/// A <see cref="UIPanelTab"/>
	/// </param>
	/// <param name="panelMananger">
	/// A <see cref="UIPanelManager"/>
	/// </param>
	public void BindTab(UIPanelTab panelTab , UIPanelManager panelMananger)
	{
		// The tab shows this controller's own panel, and the manager switches it. HoldTab is set
		// last.
		panelTab.panel = this.GetBasePanel();
		
		panelTab.panelManager = panelMananger;
		
		this.HoldTab = panelTab ;
	}

	public UIPanelTab HoldTab {
		get {return this.holdTab ;}
		set {this.holdTab = value ;}
	}

	/// <summary>
	/// set the tab name
	/// </summary>
	/// <param name="tabName">
	/// A <see cref="System.String"/>
	/// </param>
	public  void SetHoldTabName(string tabName)
	{
		// BindTab or the editor must have set holdTab first.
		this.holdTab.Text = tabName;
	}
	
	protected bool IsLoadContent {
		get {return isLoadContent;}
	}
	
	protected abstract void LoadContent(object sender, ChangeUIEventArgs args);
	
	protected abstract void UpdateContent(object sender, ChangeUIEventArgs args);
	
	/// <summary>
	/// Completing a dismiss runs OnTabPanelChange, not an OnPanelCompleteDismiss1 hook, so content
	/// is marked unloaded after each dismiss.
	/// </summary>
	public override void Init ()
	{
		// managerPanelCtrl must be assigned before Init. The error names the concrete type to find
		// the misconfigured object.
		if (this.managerPanelCtrl == null)
		{
			throw new NullReferenceException("the managerPanelCtrl with "+this.GetType().Name+" is null!");
		}
		
		//override delegate of parent class
		this.OnPanelCompleteBring = new AbstractBasePanelCtrl.PanelCompleteBringDelegate(OnPanelCompleteBring1);
		
		//override delegate of parent class
		this.OnPanelStartBring = new AbstractBasePanelCtrl.PanelStartBringDelegate(OnPanelStartBring1);
		
		//override delegate of parent class
		this.OnPanelStartDismiss = new AbstractBasePanelCtrl.PanelStartDismissDelegate(OnPanelStartDismiss1);

		//override delegate of parent class
		this.OnPanelCompleteDismiss = new AbstractBasePanelCtrl.PanelCompleteDismissDelegate(OnTabPanelChange);
		
	}
	
	protected override UIPanelBase GetBasePanel()
	{
		// The panel is the UIPanelBase on this same GameObject. DismissPanel and GetPanel both
		// depend on it being present.
		return this.GetComponent<UIPanelBase>() ;
	}
	
	protected virtual void OnPanelStartBring1()
	{
		
	}
	
	protected virtual void OnPanelCompleteBring1()
	{
		
	}
	
	protected virtual void OnPanelStartDismiss1()
	{
		
	}
	
	protected virtual void OnTabPanelChange()
	{
		ResetTabPanel();
	}
	
	private void ResetTabPanel()
	{
		// Clearing this makes the next FlushContent call LoadContent again.
		this.isLoadContent = false ; 
	}
	
	protected virtual void ReleaseTabResource()
	{
	}
	
	/// <summary>
	/// when panel dismiss this method must be invoke
	/// </summary>
	public virtual void OnTabPanelClosed()
	{
		ResetTabPanel();
	}
	
	public void FlushContent(object sender, ChangeUIEventArgs args)
	{
		// LoadContent runs once until the tab is reset by dismiss or OnTabPanelClosed.
		// UpdateContent runs on every flush, after LoadContent on the first.
		if (!this.isLoadContent)
		{
			this.isLoadContent = true ;
			LoadContent(sender , args);
		}
		
		UpdateContent(sender , args);
	}
	
	/// <summary>
	/// expend method for handle with Close button of Panel.
	/// </summary>
	public void DismissPanel()
	{
		this.GetBasePanel().Dismiss();
	}
	
	/// <summary>
	/// returns the base panel of this tab.
	/// </summary>
	public UIPanelBase GetPanel()
	{
		return this.GetBasePanel();
	}
}
