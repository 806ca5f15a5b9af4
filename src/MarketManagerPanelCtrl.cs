/*
 * Hosts the market window with a buy tab and a sell tab. Init labels the tabs, selects buy and
 * dismisses the sell panel before wiring tab events. When a tab becomes selected, it asks
 * MarketBuildingCtrl to load that tab's data for the player's city. ReloadContent passes the
 * loaded data to the buy or sell sub-panel only if that tab is still current. The
 * MarketBuildingCtrl reference is looked up when the panel starts to show, so the tab handlers
 * rely on that having happened first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MarketManagerPanelCtrl : AbstractBasePanelCtrl
{
	public UIPanelBase panel;
	
	public UIPanelTab[] allTabs;
	
	public MarketBuyPanelCtrl buyPanelCtrl;
	public MarketSellPanelCtrl sellPanelCtrl;
	
	//UI component
	public UIButton exitButton;
	
	private MarketBuildingCtrl marketBuildingCtrl;
	
	private static Dictionary <string,int> im;
	
	private static Dictionary <string,int> ip;
	
	/// <summary>
	/// These values double as indexes into allTabs, so the buy tab must be element 0 and the sell
	/// tab element 1.
	/// </summary>
	public enum TAB_INDEX{
		TAB_BUY =0,
		TAB_SELL =1,
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		this.OnPanelCompleteBring = OnPanelCompleteBring1;
		this.OnPanelStartDismiss = OnPanelStartDismiss1;
		this.OnPanelStartBring = OnPanelStartBring1;
	}
	
	public override void Init ()
	{
		this.exitButton.SetValueChangedDelegate (OnPressClose);
		for (int i = 0; i < allTabs.Length; i++) {
			this.allTabs[i].Start();
		}
		
		this.allTabs [(int)TAB_INDEX.TAB_BUY].spriteText.Text = I18NManager.Instance.GetProp ("market.buy.tabname");
		this.allTabs [(int)TAB_INDEX.TAB_SELL].spriteText.Text = I18NManager.Instance.GetProp ("market.sell.tabname");

		this.allTabs [(int)TAB_INDEX.TAB_BUY].Value=true;
		this.allTabs [(int)TAB_INDEX.TAB_SELL].panel.Dismiss();


		// Listeners are added after the buy tab is selected, so Init itself sends no load request.
		for (int i = 0; i < this.allTabs.Length; i++) {
			this.allTabs [i].AddValueChangedDelegate (OnTabChanged);
		}
	}
	
	/// <summary>
	/// Reloads the content.
	/// IData data,it may be a MarketBuyData instance or MarketSellData instance
	/// TAB_INDEX index ,The Tab index when call this function
	/// </summary>
	public void ReloadContent (object data,TAB_INDEX index)
	{
		// Data for a tab the user has since left is dropped; for example, buy data arriving while
		// Sell is selected is ignored.
		switch (this.GetCurrentTabIndex ()) {
		case TAB_INDEX.TAB_BUY:
			if (index == TAB_INDEX.TAB_BUY) {
				buyPanelCtrl.FlushContent (data as MarketBuyData);
			}	
			break;
		case TAB_INDEX.TAB_SELL:
			if (index == TAB_INDEX.TAB_SELL) {
				this.sellPanelCtrl.FlushContent (data as MarketSellData);		
			}	
		break;
		}
	}
	
	private void OnPressClose (IUIObject obj)
	{
		this.HidePanel ();
	}
	
	public TAB_INDEX GetCurrentTabIndex ()
	{
		foreach (UIPanelTab ele in this.allTabs) {
			if (ele.Value) {
				// Tabs are identified by their GameObject name, so renaming "Tab Buy" or "Tab
				// Sell" makes this method throw.
				switch (ele.name) {
				case "Tab Buy":
					return TAB_INDEX.TAB_BUY;	
				case "Tab Sell":
					return TAB_INDEX.TAB_SELL;
				}
			}
		}
		throw new ArgumentException ("tab error ! ");
	}
	
	protected override UIPanelBase GetBasePanel ()
	{
		return this.panel;
	}
	
	public void OnTabChanged (IUIObject uiObj)
	{
		// Deselecting a tab also fires this handler; only the newly selected tab sends a request.
		if (!(uiObj as UIPanelTab).Value)
			return;
		switch (uiObj.name) {
		case "Tab Buy":
			this.marketBuildingCtrl.SendLoadBuyInfo (UserManager.Instance.playerInfo.CityId);
			break;
		case "Tab Sell":
			this.marketBuildingCtrl.SendLoadSellInfo (UserManager.Instance.playerInfo.CityId);	
			break;
		}
	}

	public void OnPanelStartBring1(){
		this.marketBuildingCtrl= FindObjectOfType(typeof(MarketBuildingCtrl)) as MarketBuildingCtrl;
	}
	
	public void OnPanelCompleteBring1(){
		Util.FindMainCameraAndModifyCullingMask(0);
	}
	
	public void OnPanelStartDismiss1(){
		Util.FindMainCameraAndModifyCullingMask(-33025);
	}
	
	/// <summary>
	/// Tabs the change value.
	/// With the ignoreEvent flag to determine whether call the event listener
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='ignoreEvent'>
	/// Ignore event.
	/// </param>
	public void TabChangeValue(TAB_INDEX index,bool ignoreEvent){
		// Detaching the listeners around the change selects the tab without sending a load
		// request.
		if(ignoreEvent){
			RemoveAllTabValueChangedDelegate();
			this.allTabs[(int)index].Value=true;
			SetAllTabValueChangedDelegate();
		}else{
			this.allTabs[(int)index].Value=true;
		}
	}
	
	public void RemoveAllTabValueChangedDelegate(){
		foreach(UIPanelTab ele in this.allTabs){
			ele.RemoveValueChangedDelegate(OnTabChanged);
		}
	}
	
	public void SetAllTabValueChangedDelegate(){
		foreach(UIPanelTab ele in this.allTabs){
			ele.SetValueChangedDelegate(OnTabChanged);
		}
	}

}
