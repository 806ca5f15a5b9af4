/*
 * Hosts the storage building panel with two tabs, my storage and improve, and turns server
 * responses into tab updates. Init registers OnResponse on the shared network client, names the
 * tabs and selects my storage. OpenSelf or a tab change then sends the load request for the chosen
 * tab. OnResponse parses commands 309, 2200 and 2201 into ChangeUIEventArgs, adding the storage
 * building's level where needed, and ReloadContent hands them to the current tab.
 * cityStorageBuildingCtrl is assigned only in OpenSelf, so OpenSelf must run before any tab change
 * or response that reads it.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

/// <summary>
/// 仓库管理面板控制器
/// </summary>
public class CityStorageManagerCtrl : AbstractManagerPanelCtrl
{
	public UIButton exitButton;

	private CityStorageBuildingCtrl cityStorageBuildingCtrl;

	#region 请求数据

	/// <summary>
	/// The shared client, obtained in Init. Its responses reach this panel through OnResponse.
	/// </summary>
	private SelveLix.NetClient client;

	/// <summary>
	/// These indices match both the order of allTabCtrls and the values GetTabIndexByUITab returns.
	/// </summary>
	public const int TAB_MY_STORAGE = 0; //仓库存储
	public const int TAB_IMPROVE = 1; //升级
	
	//获取mystorage的cmd
	public const int CMD_LOAD_MY_STORAGE = 309;

	#endregion
	
	#region IDragDropItem implementation
	protected override UIPanelBase GetBasePanel()
	{
		// The panel is taken from the first child, so the prefab must keep its UIPanelBase there.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	#endregion
	
	public override void Init()
	{
		base.Init();
		
		exitButton.SetValueChangedDelegate(OnPressClose);
		//获取网络连接
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		
		for(int i = 0;i < allTabCtrls.Length; i++)
		{
			// Tab names come from keys ending in the tab index, e.g. storage.tabname.1 for the
			// improve tab.
			allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("storage.tabname." + i));
		}
		
		//初始化标签选择
		allTabCtrls[TAB_MY_STORAGE].HoldTab.Value = true;
		allTabCtrls[TAB_IMPROVE].HoldTab.Value = false;
		//初始化tabctrl
		allTabCtrls[TAB_IMPROVE].DismissPanel();
		
		//设置tab选中代理
		SetAllTabValueChangedDelegate();
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// 将Ui的标签转换为int类型的标签
	/// </summary>
	/// <param name="tab">Tab.</param>
	public override int GetTabIndexByUITab(UIPanelTab tab)
	{
		// Matches on the GameObject name. A tab renamed in the scene returns -1, and OnTabChanged
		// then does nothing.
		switch(tab.name)
		{
			case "tab my storage": return TAB_MY_STORAGE;
			case "tab improve": return TAB_IMPROVE;
		}
		
		return -1;
	}
	
	public override void OnTabChanged(IUIObject uiObj)
	{
		// Tab delegates also fire on deselection. Only the tab that became selected sends a
		// request.
		if(!(uiObj as UIPanelTab).Value)
		{
			return ;
		}
		
		switch(GetTabIndexByUITab(uiObj as UIPanelTab))
		{
			case TAB_MY_STORAGE:
				// The request uses the storage building's Id and TechId plus the player's city id.
				SendLoadMyStorageContent(cityStorageBuildingCtrl.SelfCityBuilding.Id,cityStorageBuildingCtrl.SelfCityBuilding.TechId,UserManager.Instance.playerInfo.CityId);
				break;
			case TAB_IMPROVE:
				// This path always requests tid CONSTANT_1, as OpenSelf does.
				CityManager.Instance.SendLoadImproveContent(Util.CONSTANT_1,UserManager.Instance.playerInfo.CityId);
				break;
			default:
				//do nothing now.
				break;
		}
	}

	/// <summary>
	/// 方便页面调用
	/// </summary>
	/// <param name="tabIndex">Tab index.</param>
	public void OpenSelf(int tabIndex)
	{
		// The storage building controller is resolved each time the panel opens, and the request
		// and response methods depend on it.
		cityStorageBuildingCtrl
		 = FindObjectOfType(typeof(CityStorageBuildingCtrl)) as CityStorageBuildingCtrl;
		
		// The tab is selected before the request, so ReloadContent delivers the reply to that tab.
		TabChangeValue(tabIndex,true);
		
		switch(tabIndex)
		{
			case TAB_MY_STORAGE:
				SendLoadMyStorageContent(cityStorageBuildingCtrl.SelfCityBuilding.Id,cityStorageBuildingCtrl.SelfCityBuilding.TechId,UserManager.Instance.playerInfo.CityId);
				break;
			case TAB_IMPROVE:
				CityManager.Instance.SendLoadImproveContent(Util.CONSTANT_1,UserManager.Instance.playerInfo.CityId);
				break;
		}
	}

	public override void OnPanelCompleteDismiss1 ()
	{
		base.OnPanelCompleteDismiss1 ();
	}

	public override void OnPanelStartBring1 ()
	{
		base.OnPanelStartBring1 ();
	}

	public override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1();
		// Called with 0 once the panel is fully shown, and with -33025 when dismissing starts; the
		// two calls form a pair.
		Util.FindMainCameraAndModifyCullingMask(0);
	}

	public override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();
		Util.FindMainCameraAndModifyCullingMask(-33025);
	}

	public override void ReloadContent(object sender, ChangeUIEventArgs args)
	{
		// Only the tab at the current index gets the args, whatever command they carry.
		switch (GetCurrentTabIndex())
		{
			case Util.INDEX_0:
				allTabCtrls[Util.INDEX_0].FlushContent(this, args);
				break;
			case Util.INDEX_1:
				allTabCtrls[Util.INDEX_1].FlushContent(this, args);
				break;
		}
	}
	
	public override void ShowPanel()
	{
		base.ShowPanel();
	}

	private void OnPressClose(IUIObject obj)
	{
		HidePanel();
	}
	
	/// <summary>
	/// 判断返回值是哪种处理方式
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="param">Parameter.</param>
	private void OnResponse(int cmd, UJObject param)
	{
		// A null payload shows a tip with the command id and stops.
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class CityStorageManagerCtrl.cmd:" + cmd);
			return;
		}
		
		switch(cmd)
		{
			// Other command ids are ignored.
			case CMD_LOAD_MY_STORAGE:
				LoadMyStorageContent(cmd,param);
				break;
			case 2200:
				LoadImproveContent(cmd,param);
				break;
			case 2201:
				LoadImproveUpgrade(cmd,param);
				break;
		}
	}
	
	public void SendLoadMyStorageContent(long cbid,int tid ,long cid)
	{
		// Payload keys are cbid and cid as longs and tid as an int.
		UJObject sendData = UJObject.NewInstance();
		sendData.PutLong("cbid",cbid);
		sendData.PutLong("cid",cid);
		sendData.PutInt("tid",tid);
		
		client.SendRequest(CMD_LOAD_MY_STORAGE,sendData);
	}
	
	/// <summary>
	/// 加载自己的仓库数据
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="param">Parameter.</param>
	private void LoadMyStorageContent(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		// Any state other than 1 is logged with the server message and dropped. The other two
		// loaders follow the same rule.
		if (state != 1) {
			Debug.LogWarning("LoadMyStorageContent: " + param.GetUtfString("msg"));
			return;
		}
		
		CityStorageMyData data = new CityStorageMyData();
		data.LoadFromUJObject(param);
		
		// The level comes from the local building controller, not from the response.
		data.Level = cityStorageBuildingCtrl.SelfCityBuilding.Level;
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = cmd;
		args.Data = data;

		//刷新
		ReloadContent(this, args);
	}
	
	/// <summary>
	/// 加载升级的内容
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="param">Parameter.</param>
	private void LoadImproveContent(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		if (state != 1) {
			Debug.LogWarning("LoadImproveContent: " + param.GetUtfString("msg"));
			return;
		}
		
		CityBuildingImproveData data = new CityBuildingImproveData();
		data.LoadFromUJObject(param);
		
		int tid = data.CurLevel.Tid;
		// Improve replies for any other tid are ignored. This panel only handles the tid it
		// requests in OpenSelf and OnTabChanged.
		if(tid != Util.CONSTANT_1)
		{
			return;
		}
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Attachment = new Dictionary<string, object>();
		args.Id = cmd;
		args.Data = data;
		
		// The improve tab reads cbLevel to check the required building level.
		args.Attachment["cbLevel"] = cityStorageBuildingCtrl.SelfCityBuilding.Level;
		
		ReloadContent(this,args);
	}
	
	
	/// <summary>
	/// 升级完成
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="param">Parameter.</param>
	private void LoadImproveUpgrade(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		if (state != 1) {
			Debug.LogWarning("LoadImproveUpgrade: " + param.GetUtfString("msg"));
			return;
		}
		
		int tid = param.GetInt("tid");
		if(tid != Util.CONSTANT_1) //建筑升级的tid
		{
			return;
		}
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = cmd;
		args.Attachment = new Dictionary<string, object>();
		// The improve tab reads ctid and finishTime. tid and cbLevel are attached as well.
		args.Attachment["ctid"] = param.GetLong("ctid");
		args.Attachment["finishTime"] = param.GetLong("finishTime");
		args.Attachment["tid"] = tid;
		args.Attachment["cbLevel"] = cityStorageBuildingCtrl.SelfCityBuilding.Level;
		
		ReloadContent(this,args);
	}
	
}
