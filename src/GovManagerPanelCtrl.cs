/*
 * Drives the city-management panel with three tabs (info, garrison, server list). It sends
 * requests through the shared NetClient and turns replies into ChangeUIEventArgs for the tab now
 * shown. Opening the panel or selecting a tab sends one request. OnResponse is registered once in
 * Awake and passes each reply, by command number, to a handler that checks for state 1, builds
 * data objects and calls ReloadContent. ReloadContent forwards the args only to the tab that is
 * current when the reply arrives, so a reply that comes after a tab switch goes to the new tab.
 * The info tab is fed by a one-shot subscription to city resource changes rather than by a direct
 * reply.
 */
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;
using SelveLix;

public class GovManagerPanelCtrl : AbstractManagerPanelCtrl {
	/// <summary>
	/// Tab indices returned by GetTabIndexByUITab; Init and ReloadContent also use them as
	/// positions in allTabCtrls.
	/// </summary>
	public const int TAB_INFO = 0;
    public const int TAB_SLAVE = 1;
    public const int TAB_SERVER = 2;
	//c->s
	public const int CMD_EDIT_CITY_NAME = 302; //改城市名称
	public const int CMD_CITY_GARRISON_PAGE = 1800;//请求驻军盘页面
	public const int CMD_CITY_GARRISON_CONTENT = 1801;//请求驻军内容
	public const int CMD_CITY_SERVER_LIST = 107;//获取地区列表

	#region Inspector
	//component
    public UIButton exitButton;
    #endregion

    #region private data
    /// <summary>
    /// Set once by AddResponseListener during Awake; every Send method uses it, so Awake must run
    /// before any request is sent.
    /// </summary>
    private NetClient client;
    private GovBuildingCtrl govBuildingCtrl;
    

    #endregion
	
	#region public interface
	public override int GetTabIndexByUITab (UIPanelTab tab)
    {
        // Matches the tab object's name exactly and case-sensitively; an unknown name yields -1,
        // which no caller's switch handles, so no request is sent.
        switch(tab.name)
        {
            case "Info Tab":
                return TAB_INFO;
            case "Slave Tab":
                return TAB_SLAVE;
			case "server tab":
				return TAB_SERVER;
        }
        return -1;
    }

    public override void HidePanel ()
    {
        base.HidePanel();
    }
    public override void ShowPanel ()
    {
        base.ShowPanel();
    }

    public override void OnPanelCompleteDismiss1 ()
    {
        base.OnPanelCompleteDismiss1();
    }

    public override void OnPanelStartBring1 ()
    {
        base.OnPanelStartBring1();
        
		govBuildingCtrl = FindObjectOfType(typeof(GovBuildingCtrl)) as GovBuildingCtrl;
    }

    public override void OnPanelStartDismiss1 ()
    {
        base.OnPanelStartDismiss1();
        
		Util.FindMainCameraAndModifyCullingMask(-33025);
    }

    public override void OnPanelCompleteBring1 ()
    {
        base.OnPanelCompleteBring1();
        Util.FindMainCameraAndModifyCullingMask(0);
    }
    
    public override void OnTabChanged (IUIObject uiObj)
    {
        // Both the tab being deselected and the tab being selected raise this event, and returning
        // on false means only the newly selected tab sends a request: moving from Info to Slave
        // sends only the garrison page request.
        if(!(uiObj as UIPanelTab).Value){
			return;
		}
		
		switch(GetTabIndexByUITab(uiObj as UIPanelTab))
        {
			case TAB_INFO:
				this.SendLoadUpdateTruce();
				break;
		 	case TAB_SLAVE:
				// Requests page -1 of the player's own city garrison, the same request OpenSelf
				// sends for this tab.
				this.SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, -1);
                break;
			case TAB_SERVER:
				this.SendLoadCityServerList();
				break;
        }
    }
    #endregion
    #region monobehaviour
	public override void Init ()
    {
		base.Init();
		
        exitButton.SetValueChangedDelegate(OnPressClose);

        // Labels come from the keys city.tabname.0, .1 and .2 by array position; the lines below
        // expect at least three tab controllers.
        for(int i=0; i<allTabCtrls.Length; i++)
        {
			allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("city.tabname."+i));
		}
		
		// Info starts selected and the other two tab panels are dismissed, so a freshly
		// initialised panel shows only the info content.
		allTabCtrls[0].HoldTab.Value = true;
        allTabCtrls[1].HoldTab.Value = false;
		allTabCtrls[2].HoldTab.Value = false;
		allTabCtrls[1].DismissPanel();
        allTabCtrls[2].DismissPanel();
		
		
		// Attached after the initial Value settings above, so those settings do not reach
		// OnTabChanged.
		this.SetAllTabValueChangedDelegate();
    }
    
    private void OnPressClose(IUIObject obj)
    {
        HidePanel();
        
    }
	
	public override void ReloadContent (object sender, ChangeUIEventArgs args)
    {
		// Delivers args to the current tab whatever command produced them; an index outside 0 to 2
		// drops the update.
		switch(this.GetCurrentTabIndex())
		{
			case 0:
				(allTabCtrls[0]).FlushContent(this, args);
				break;
			case 1:
				(allTabCtrls[1]).FlushContent(this, args);
				break;
			case 2:
				(allTabCtrls[2]).FlushContent(this, args);
				break;
		}
        
    }
    
    protected override void Awake ()
    {
        base.Awake();
		this.AddResponseListener();
    }
    #endregion
	
    #region send request listener
	private void AddResponseListener()
	{
		// The null check stops OnResponse from being registered a second time if this runs again.
		if(client == null)
		{
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
		}
	}
	
	private void OnResponse(int cmd, UJObject param)
	{
		// A null payload is reported together with its command number and goes no further.
		if(param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error.Class GovManagerPanelCtrl cmd:"+cmd);
			return;
		}
		
		if(cmd == CMD_EDIT_CITY_NAME)
		{
			this.SendEditCityName_Itnl(param);
		}
		else if(cmd == CMD_CITY_GARRISON_PAGE)
		{
			this.LoadCityGarrisonPage(param);
		}
		else if(cmd == CMD_CITY_GARRISON_CONTENT)
		{
			this.LoadCityGarrisonContent(param);	
		}
		else if(cmd == CMD_CITY_SERVER_LIST)
		{
			this.LoadCityServerList(param);
		}
	}
	#endregion
	
	#region CMD_EDIT_CITY_NAME command
	/// <summary>
	/// Handles the rename reply: a state other than 1 shows the server's msg. On success the new
	/// name is written to the city info, the player panel and the player info, and then the current
	/// tab is reloaded with Id 302 and the name.
	/// </summary>
	private void SendEditCityName_Itnl(UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		
		string sucStr = I18NManager.Instance.GetProp("city.info.rename.ok");
		TipBoxCtrl.Instance.Show(sucStr);
		
		string newName = param.GetUtfString("name");
		CityManager.Instance.cityInfo.Name = newName;
		PlayerPanelCtrl.GetInstance().UpdateName(newName);
		UserManager.Instance.playerInfo.UpdatePlayerName(newName);
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Name = newName;
		args.Id = CMD_EDIT_CITY_NAME;
		
		this.ReloadContent(this, args);
	}
		
	public void SendEditCityName(string name, long cid)
	{
		UJObject param = UJObject.NewInstance();
		param.PutUtfString("name", name);
		param.PutLong("cid", cid);
		client.SendRequest(CMD_EDIT_CITY_NAME, param);
	}
	#endregion
	
	#region CMD_CITY_GARRISON_PAGE command
	public void LoadCityGarrisonPage(UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		
		// SlaveInfoListData parses the reply itself, and the result goes out tagged
		// CMD_CITY_GARRISON_PAGE.
		SlaveInfoListData govSlaveListData = new SlaveInfoListData();
		
		govSlaveListData.LoadFromUJObject(param);
		
	
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = CMD_CITY_GARRISON_PAGE;
		args.Data = govSlaveListData;
		this.ReloadContent(this, args);
		
		
	}
	
	public void SendLoadCityGarrisonPage(long cid, int pageNo)
	{	
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid", cid);
		param.PutInt("page", pageNo);
		client.SendRequest(CMD_CITY_GARRISON_PAGE, param);
	}
	#endregion
	
	#region CMD_CITY_GARRISON_CONTENT command
	public void LoadCityGarrisonContent(UJObject param)
	{		
		// Uses the same state check as the other handlers; the parsed CityGarrisonContentData goes
		// out tagged CMD_CITY_GARRISON_CONTENT.
		int state = param.GetInt("state");
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;	
		}
		
		CityGarrisonContentData govContentData = new CityGarrisonContentData();
		govContentData.LoadFromUJObject(param);

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = CMD_CITY_GARRISON_CONTENT;
		args.Data = govContentData;
		this.ReloadContent(this, args);
		
	}
	
	/// <summary>
	/// Asks for one garrison entry by its gaid; LoadCityGarrisonContent handles the reply.
	/// </summary>
	public void SendLoadCityGarrisonContent(long gaid)
	{		
		UJObject param = UJObject.NewInstance();
		param.PutLong("gaid",gaid);
		client.SendRequest(CMD_CITY_GARRISON_CONTENT, param);
	}
	#endregion
	
	#region CMD_CITY_SERVER_LIST command
	private void LoadCityServerList(UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;	
		}
		
		List<GovServerListData> govServerListDatas = new List<GovServerListData>();
		
		// currserver is optional: when it is absent, curServerData stays null and is still stored
		// under curServer below.
		UJObject currserver = param.GetUJObject ("currserver");
		GovServerListData curServerData = null;
		if (currserver != null) {
			curServerData = new GovServerListData();
			curServerData.LoadFromUJObject (currserver);
		}
		UJArray serversUA = param.GetUJArray("data");
		
		// A missing or empty data array gives an empty list, not an error.
		if(serversUA != null && serversUA.Size() > 0)
		{
			for(int i = 0; i < serversUA.Size(); i++)
			{
				GovServerListData tempGovServerListData = new GovServerListData();
				tempGovServerListData.LoadFromUJObject(serversUA.GetUJObject(i));
				govServerListDatas.Add(tempGovServerListData);
			}
		}
		
		// The list is wrapped in a PageList whose three numeric arguments are all 0, and the
		// current server travels in its Attr map.
		PageList<GovServerListData> govServerListPageList = new PageList<GovServerListData>(0, 0, 0, govServerListDatas);
		govServerListPageList.Attr ["curServer"] = curServerData;
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = CMD_CITY_SERVER_LIST;
		args.Data = govServerListPageList;
		this.ReloadContent(this, args);
	}
	
	public void SendLoadCityServerList()
	{		
		// The server-list request carries no fields.
		UJObject param = UJObject.NewInstance();
		
		client.SendRequest(CMD_CITY_SERVER_LIST, param);
	}
	#endregion
	
	#region external open or close control ui interface
	public void OpenSelf(int tabIndex)
	{
        // Start is called directly before the panel switches to tabIndex.
        Start();
		this.TabChangeValue(tabIndex, true);
		
		// Passes the server tab's hold-tab transform to HideTransform, using playerInfo.Switch2 ==
		// 1 as the flag.
		HideTransform(allTabCtrls[2].HoldTab.transform, UserManager.Instance.playerInfo.Switch2 == 1);
		// default req info
		switch(tabIndex)
		{
		 	// Each case sends the same request as in OnTabChanged; a tabIndex outside 0 to 2 sends
		 	// nothing.
		 	case TAB_INFO:
				this.SendLoadUpdateTruce();
				break;
		 	case TAB_SLAVE:
				this.SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, -1);
                break;
			case TAB_SERVER:
				this.SendLoadCityServerList();
				break;
		}
	}
	#endregion
	
	#region update truce interface
	
	public void SendLoadUpdateTruce()
	{
		// Subscribes before asking for resources so that the callback is in place when the data
		// comes back; OnTruceChanged unsubscribes after the first delivery.
		UserManager.Instance.AddCityResourceChangedEvent(this.OnTruceChanged);
		UserManager.Instance.SendLoadCityResource(true);
	}
	
	//接收到推送时的回调函数
	private void OnTruceChanged(object sender, ChangeUIEventArgs args)
	{
		ChangeUIEventArgs infoEA = new ChangeUIEventArgs();
		
		// Takes TruceData from the pushed CityResourceData and tags it Id 301, next to the
		// rename's 302, before routing it through ReloadContent.
		CityResourceData cityResourceData = args.Data as CityResourceData;
		infoEA.Data = cityResourceData.TruceData;
		infoEA.Id = 301;
		this.ReloadContent(this, infoEA);
		//解除manager的自动推送服务，不用再监听推送了。
		UserManager.Instance.RemoveCityResourceChangedEvent(this.OnTruceChanged);
	}
	#endregion
}
