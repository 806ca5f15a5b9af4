/*
 * Every override only calls its base, so behaviour is the same as AbstractManagerPanelCtrl; for
 * example, OnPanelCompleteDismiss1 still closes every tab control.
 */
using UnityEngine;

/// <summary>
/// this abstract control can combine dynamic UI component say:CustomUIScrollList
/// </summary>
public abstract class AbstractDynamicManagerPanelCtrl : AbstractManagerPanelCtrl
{
	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		// Calling base rebinds the panel's bring and dismiss delegates to the methods ending in 1.
		base.Init();
	}
	
	public override void OnPanelCompleteBring1()
	{	
		base.OnPanelCompleteBring1();
	}
	
	public override void OnPanelCompleteDismiss1()
	{
		base.OnPanelCompleteDismiss1();
	}
	
	public override void OnPanelStartDismiss1()
	{
		base.OnPanelStartDismiss1();
	}
	
	public override void OnTabChanged(IUIObject uiObj)
	{
		base.OnTabChanged(uiObj);
	}
	
	public override void ReloadContent(object sender , ChangeUIEventArgs args)
	{
		base.ReloadContent(sender, args);
	}
	
	public override void ShowPanel()
	{
		base.ShowPanel();
	}
	
	public override void HidePanel()
	{
		base.HidePanel();
	}
}
