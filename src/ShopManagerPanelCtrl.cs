/*
 * Runs the four-tab shop panel: shop, VIP, recovery and redeem. OpenSelf registers OnResponse on
 * the network client taken in Awake, selects the requested tab and sends that tab's load request.
 * Server replies come back through OnResponse, which picks a parser by command code. Each parser
 * packs its result into a ChangeUIEventArgs whose Id is the command and passes it to
 * ReloadContent. ReloadContent sends it to the FlushContent of whichever tab is selected.
 * Switching tabs sends a fresh request, and the exit button hides the panel and unregisters the
 * listener.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix.Data;

/// <summary>
/// 商城的管理器.
/// 1.加载商城信息 TAB
/// 2.加载VIP信息 TAB
/// </summary>

public class ShopManagerPanelCtrl : AbstractManagerPanelCtrl {
	
	/// <summary>
	/// Tab indices are also positions in allTabCtrls and the suffix of the shop.tabname.N
	/// localisation keys read in Init.
	/// </summary>
	public const int TAB_SHOP    = 0;
    public const int TAB_VIP 	 = 1;
    public const int TAB_RECOVERY = 2;
    public const int TAB_REDEEM = 3;
	
	#region cmd
	public const int CMD_VIPS_LIST       	  	   = 2900;//加载vip信息
	public const int CMD_SUBMIT_VIP      	       = 2901;//提交vip开通请求
	
	public const int CMD_LOAD_PRODUCT_LIST         = 1005;//加载商店物品信息
	
	public const int CMD_RECOVERY_LIST             = 1008;//加载撤回列表数据
	/// <summary>
	/// Sent by SendLoadRemoveUnUsedPayment. Its reply is only logged.
	/// </summary>
	public const int CMD_REMOVE_UNUSED_PARMENT     = 1009;
	
	/// <summary>
	/// Sent by RedeemGoodsByRedeemCode. Its reply is shown by ShowRedeemGoodsResult.
	/// </summary>
	public const int CMD_REDEEM_GOODS = 1031;
	#endregion
	
	public UIButton exitButton;
	
	/// <summary>
	/// Set in Awake. Every request and the response listener go through this client.
	/// </summary>
	private SelveLix.NetClient client;
	
	/// <summary>
	/// ReloadContent shows this tab only while UserManager.RedeemEnabled is 1 and hides it for any
	/// other value.
	/// </summary>
	public UIPanelTab redeemTab;
	
	/// <summary>
	/// Resolves the panel through ResourceLoader rather than a static field.
	/// </summary>
	public static ShopManagerPanelCtrl Instance()
	{
		return ResourceLoader.Instance.GetObjectOf<ShopManagerPanelCtrl>();
	}
	
	protected override void  Awake ()
	{
		base.Awake();
		client = SelveLixManager.Instance.Client;
	}
		
	/// <summary>
	/// 打开商城,默认打开TabIndex
	/// </summary>
	public void OpenSelf(int tabIndex)
	{
		Start();
		// OnPressClose removes this listener again.
		client.AddResponseListener(OnResponse);
		TabChangeValue(tabIndex,true);
		// For example, OpenSelf(TAB_VIP) sends CMD_VIPS_LIST synchronously. The reply reaches
		// LoadVipListInfo, then ReloadContent, then allTabCtrls[1].FlushContent. The redeem tab
		// sends nothing because its content is typed in by the user.
		switch(tabIndex)
		{
			case ShopManagerPanelCtrl.TAB_SHOP:{
				
				GenrateProductListByChannel();
				break;	
			}
			
			case ShopManagerPanelCtrl.TAB_VIP:{
				SendLoadVipListInfo(true);
				break;	
			}
			
			case ShopManagerPanelCtrl.TAB_RECOVERY:{
				SendLoadRecoveryList(true);
				break;	
			}
			
			case ShopManagerPanelCtrl.TAB_REDEEM:{
				Debug.Log("OpenSelf invoked of TAB_REDEEM---------------");
				break;	
			}
		}
		ShowPanel();
	}
	
	/// <summary>
	/// 1.加载所有的商城物品
	/// </summary>
	private void GenrateProductListByChannel()
	{ 
		// Both arguments are fixed, so every shop-tab load requests the same product list.
		SendLoadProductList(12,3);
	}
	
	public override void Init ()
	{
		base.Init();
		
		exitButton.SetValueChangedDelegate(OnPressClose);
		
		// Labels each tab from its localised key, for example shop.tabname.1 for the VIP tab.
		for(int i = 0; i < allTabCtrls.Length; i++)
		{
			allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("shop.tabname." + i));	
		}
		// The shop tab starts out selected.
		allTabCtrls[TAB_SHOP].HoldTab.Value = true;
		
		SetAllTabValueChangedDelegate();
	}
	
	/// <summary>
	/// Visibility of the redeem tab is refreshed on every reload. Args go to the tab that is
	/// current when the reply arrives. The tab controls shown here switch on args.Id, so they
	/// ignore command ids they do not handle.
	/// </summary>
	public override void ReloadContent (object sender, ChangeUIEventArgs args)
	{
		int redeemEnabled = UserManager.Instance.RedeemEnabled;
		if(redeemEnabled == 1)
		{
			redeemTab.gameObject.SetActive(true);
		}
		else
		{
			redeemTab.gameObject.SetActive(false);	
		}
		
		switch(GetCurrentTabIndex())
		{
			case TAB_SHOP:{
				allTabCtrls[0].FlushContent(this,args);
				break;
			}
			case TAB_VIP:{
				allTabCtrls[1].FlushContent(this,args);
				break;
			}
			
			case TAB_RECOVERY:{
				allTabCtrls[2].FlushContent(this,args);
				break;
			}
			case TAB_REDEEM:{
				Debug.Log(name+"  ReloadContent invoked-----");
				break;
			}
			
		}	
	}
	
	
	/// <summary>
	/// A null payload shows an error tip that includes the command code. Commands not listed in the
	/// switch are ignored.
	/// </summary>
	private void OnResponse(int cmd, UJObject param)
	{
		if(param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error. Class hShopManagerPanelCtrl .cmd:" + cmd);
			return;
		}
		switch(cmd)
		{
			case CMD_SUBMIT_VIP:{
				LoadSubmitVip(param,cmd);
				break;
			}
			
			case CMD_VIPS_LIST:{
				LoadVipListInfo(param,cmd);
				break;	
			}
			
			case CMD_LOAD_PRODUCT_LIST:{
				LoadProductList(param,cmd);
				break;
			}
			case CMD_RECOVERY_LIST:{
				LoadRecoveryList(param,cmd);
				break;
			}
			
			case CMD_REMOVE_UNUSED_PARMENT:{
				LoadRemoveUnUsedPayment(param,cmd);
				break;
			}
			case CMD_REDEEM_GOODS:{
				ShowRedeemGoodsResult(param,cmd);
				break;
			}
		}
	}
	
	/// <summary>
	/// The server message is shown for every result. City resources are reloaded only when state is
	/// 1.
	/// </summary>
	private void ShowRedeemGoodsResult(UJObject param,int cmd)
	{
		TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		int state = param.GetInt("state");
		if(state == 1)
		{
			UserManager.Instance.SendLoadCityResource(false);
		}
	}
	
	
	
	/// <summary>
	/// Returns early unless the tab is now selected, so each switch sends one request. A tab that
	/// GetTabIndexByUITab maps to -1 sends nothing.
	/// </summary>
	public override void OnTabChanged (IUIObject uiObj)
	{
		base.OnTabChanged(uiObj);
		if(!(uiObj as UIPanelTab).Value)
		{
			return;
		}
		switch(GetTabIndexByUITab(uiObj as UIPanelTab))
		{
			case TAB_SHOP:{
				GenrateProductListByChannel();
				break;	
			}
			
			case TAB_VIP:{
				SendLoadVipListInfo(true);
				break;	
			}
			
			case TAB_RECOVERY:{
				SendLoadRecoveryList(true);
				break;	
			}
		}
	}
	
	private void OnPressClose(IUIObject obj)
	{
		HidePanel();
		client.RemoveResponseListener(OnResponse);
	}
	
	public override void OnPanelCompleteDismiss1 ()
	{
		base.OnPanelCompleteDismiss1 ();
	}
	
	public override void HidePanel ()
	{
		base.HidePanel ();
	}
	
	public override void ShowPanel ()
	{
		base.ShowPanel ();
	}
	
	/// <summary>
	/// Maps by GameObject name. Renaming a tab in the scene makes it return -1.
	/// </summary>
	public override int GetTabIndexByUITab (UIPanelTab tab)
	{
		switch(tab.name)
		{
			case "tab shop":{
				return ShopManagerPanelCtrl.TAB_SHOP;
			}
			case "tab vip":{
				return ShopManagerPanelCtrl.TAB_VIP;
			}
			case "tab recovery":{
				return ShopManagerPanelCtrl.TAB_RECOVERY;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Expects the base panel to be the first child's UIPanelBase.
	/// </summary>
	protected override UIPanelBase GetBasePanel ()
	{
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1 ();
		
		// Once the panel is fully shown, a mask of 0 makes the main camera render no layers behind
		// it.
		Util.FindMainCameraAndModifyCullingMask(0);
	}
	
	public override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();
		// Sets the main camera back to a fixed mask as soon as dismissal starts.
		Util.FindMainCameraAndModifyCullingMask(-33025);
	}
	
	/// <summary>
	/// send vid to delete .
	/// </summary>
	public void SendLoadRemoveUnUsedPayment(long prid,int iapState,string receipt)
	{
		UJObject param = UJObject.NewInstance();
		param.PutInt("iapstate",iapState);
		param.PutUtfString("receipt",receipt);
		param.PutLong("prid",prid);
		client.SendRequest(ShopManagerPanelCtrl.CMD_REMOVE_UNUSED_PARMENT,param,false);
	}
	
	
	
	/// <summary>
	/// A state of -1 logs the server message. Otherwise only the returned prid is logged and no UI
	/// changes.
	/// </summary>
	private void LoadRemoveUnUsedPayment(UJObject param,int cmd)
	{
		int state = param.GetInt("state");
		if(state == -1)
		{
			Debug.LogWarning("LoadRemoveUnUsedPayment : " + param.GetUtfString("msg"));
			return;
		}
		long pid = param.GetLong("prid");
		
		Debug.Log("LoadRemoveUnUsedPayment  prid : " + pid);
	}
	
	/// <summary>
	/// Sends the city id as cid and the typed code as rc, asynchronously.
	/// </summary>
	public void RedeemGoodsByRedeemCode(long cid,string redeemCode)
	{
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid",cid);
		param.PutUtfString("rc",redeemCode);
		
		client.SendRequest(ShopManagerPanelCtrl.CMD_REDEEM_GOODS,param,false);
	}
	
	/// <summary>
	/// 从服务器获取召回列表
	/// </summary>
	public void SendLoadRecoveryList(bool sync)
	{
		UJObject param = UJObject.NewInstance();
		client.SendRequest(ShopManagerPanelCtrl.CMD_RECOVERY_LIST,param,sync);
	}

	
	
	/// <summary>
	/// A state of -1 stops with a warning, so the tab is not refreshed. A missing or empty data
	/// array still sends an empty list, which the recovery tab shows as no content. With three
	/// entries, three RecoveryItemData are built in order.
	/// </summary>
	private void LoadRecoveryList(UJObject param,int cmd)
	{

		int state = param.GetInt("state");
		if(state == -1)
		{
			Debug.LogWarning("LoadRecoveryList : " + param.GetUtfString("msg"));
			return;
		}
		UJArray retcoveryArray   = param.GetUJArray("data");

		List<RecoveryItemData> retcoveryList = new List<RecoveryItemData>();
		
		int   len;
		if( retcoveryArray!=null && (len=retcoveryArray.Size())>0 ) 
		{	
			for(int i=0;i<len;i++)
			{
				RecoveryItemData retcoveryData = new RecoveryItemData();
				retcoveryData.LoadFromUJObject(retcoveryArray.GetUJObject(i));
				retcoveryList.Add(retcoveryData);	
			}
		 }
		
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data              = retcoveryList;
		arg.Id                = cmd;
		
		ReloadContent(this, arg);
	}
	
	/// <summary>
	/// 从服务器器获取vip信息
	/// </summary>
	public void SendLoadVipListInfo(bool sync)
	{
		UJObject param = UJObject.NewInstance();
		client.SendRequest(ShopManagerPanelCtrl.CMD_VIPS_LIST,param,sync);
	}

	
	private void LoadVipListInfo(UJObject param,int cmd)
	{
		int state = param.GetInt("state");
		if(state == -1)
		{
			Debug.LogWarning("LoadVipListInfo : " + param.GetUtfString("msg"));
			return;
		}
		// Reads the array stored under the key date.
		UJArray vipArray = param.GetUJArray("date");
		
		List<ShopVipItemData> vipList = new List<ShopVipItemData>();
		int   len;
		if(vipArray!=null && (len=vipArray.Size())>0){
			for(int i=0;i<len;i++)
			{
				ShopVipItemData spType = new ShopVipItemData();
				spType.LoadFromUJObject(vipArray.GetUJObject(i));
				vipList.Add(spType);	
			}
		}
		int selfVip = param.GetInt("vipstate");
		// The player's vipstate goes in as the first PageList argument, followed by two zeros and
		// the parsed list.
		PageList<ShopVipItemData> pageList = new PageList<ShopVipItemData>(selfVip,0,0,vipList);	
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data              = pageList;
		arg.Id                = cmd;
		
		ReloadContent(this, arg);
	}
	
	/// <summary>
	/// 发送提交vip请求到服务器
	/// </summary>
	/// <param name='vid'>
	/// Vid.
	/// </param>
	public void SendLoadSubmitVip(int vid)
	{
		UJObject param = UJObject.NewInstance();
		param.PutInt("vid",vid);
		// Uses the SendRequest overload that takes no sync flag.
		client.SendRequest(ShopManagerPanelCtrl.CMD_SUBMIT_VIP,param);
	}

	
	/// <summary>
	/// Success carries no Data, only the command id and a localised success text in Name.
	/// </summary>
	private void LoadSubmitVip(UJObject param,int cmd)
	{
		int state = param.GetInt("state");
		if(state == -1)
		{
			Debug.LogWarning("LoadSubmitVip : " + param.GetUtfString("msg"));
			return;
		}

		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Id                = cmd;
		arg.Name              = I18NManager.Instance.GetProp("vip.comfirmbox.success");
		ReloadContent(this, arg);
	}	
	
	/// <summary>
	/// 发送请求购买商品列表信息到服务器
	/// </summary>
	/// <param name='type'>
	/// 设备类型
	/// </param>
	/// <param name='sid'>
	/// 渠道ID
	/// </param>
	public void SendLoadProductList(int type,int sid)
	{
		UJObject param = UJObject.NewInstance();
		param.PutInt("type",type);
		param.PutInt("sid",sid);
		
		client.SendRequest(ShopManagerPanelCtrl.CMD_LOAD_PRODUCT_LIST,param);
	}

	/// <summary>
	/// The whole reply, not just one array, is parsed by ShopContentData.
	/// </summary>
	private void LoadProductList(UJObject param,int cmd)
	{
		int state = param.GetInt("state");
		if(state == -1)
		{
			Debug.LogWarning("LoadProductList : " + param.GetUtfString("msg"));
			return;
		}
		ShopContentData contentData = new ShopContentData();
		contentData.LoadFromUJObject(param);
		ChangeUIEventArgs arg       = new ChangeUIEventArgs();
		arg.Data                    = contentData;
		arg.Id                      = cmd;
		
		ReloadContent(this,arg);
	}
}
