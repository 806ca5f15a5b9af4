/*
 * Owns the mission panel and its two tabs, and is where mission requests are sent and replies are
 * received over the NetClient. Requests use commands 2700 to 2702. OnResponse hands each reply to
 * a loader that wraps it in a ChangeUIEventArgs. ReloadContent then passes that to whichever tab
 * is current, and the tab checks the mission type to decide whether to act. The main tab asks for
 * type 1 and the everyday tab for type 3.
 */
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

public class MissionManagerPanelCtrl : AbstractManagerPanelCtrl
{
    public const int TAB_MAIN 									= 0;
	public const int TAB_EVERYDAY 								= 1;
	
    public const int CMD_MISSION_LIST			               	= 2700;
	public const int CMD_MISSION_DETAIL			               	= 2701;
	public const int CMD_COMPLETE_MISSION						= 2702;
	
    public UIButton exitButton;
    private SelveLix.NetClient client;
    
	#region override
	
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        // Tabs are matched by GameObject name. Any other name maps to -1, which OnTabChanged
        // ignores.
        switch (tab.name) {
        case "tab main":
            return TAB_MAIN;
		case "tab diary":
			return TAB_EVERYDAY;
		default:
            return -1;
        }
    }
	
    public void OpenSelf(int tabIndex)
    {
        Start();
        
        // The tab is switched before its list is requested, so the reply reaches the tab that is
        // now current.
        TabChangeValue(tabIndex, true);
		
		switch(tabIndex)
		{
			case TAB_MAIN:
            
				SendLoadMissionList(-1, 1, true);
				break;
			case TAB_EVERYDAY:
				SendLoadMissionList(-1, 3, true);
				break;
		}
    }
	
    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();

    }

    public override void HidePanel()
    {
        base.HidePanel();
		
        // Of the unread-count tips in the scene, only the first one with funType 4 is told to
        // refresh, for the player's city.
        UnreadNumTipCtrl[] unreadCtrl = FindObjectsOfType(typeof(UnreadNumTipCtrl)) as UnreadNumTipCtrl[];	
		
		foreach(UnreadNumTipCtrl ctrl in unreadCtrl)
		{
			if(ctrl.funType == 4)
			{
				ctrl.SendUnreadNum(UserManager.Instance.playerInfo.CityId);
				break;
			}
		}

        // After hiding, the current tab is told that it was closed.
        allTabCtrls[GetCurrentTabIndex()].OnTabPanelClosed();

    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        // Replies are routed by the current tab, not by command. A reply that arrives after a tab
        // switch goes to the new tab, which is why each tab filters by type.
        switch (GetCurrentTabIndex())
        {
            case TAB_MAIN:
                allTabCtrls[0].FlushContent(this, args);
                break;
            case TAB_EVERYDAY:
                allTabCtrls[1].FlushContent(this, args);
                break;
        }
    }

    public override void OnTabChanged(IUIObject uiObj)
    {
        base.OnTabChanged(uiObj);

		// A tab change also fires for the tab being deselected. Only the tab whose Value became
		// true sends a request.
		if(!(uiObj as UIPanelTab).Value)
			return;
        
        switch (GetTabIndexByUITab(uiObj as UIPanelTab))
        {
		    case TAB_MAIN:
			    SendLoadMissionList(-1, 1, true);
			    break;
		    case TAB_EVERYDAY:
			    SendLoadMissionList(-1, 3, true);
			    break;
            default:
                break;
        }
    }


    public void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }

    public override void Init()
    {
        base.Init();
        exitButton.SetValueChangedDelegate(OnPressClose);

		for(int i = 0; i < allTabCtrls.Length; i++)
		{
			// Tab labels come from the keys miss.tabname.0, miss.tabname.1 and so on, by index.
			allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("miss.tabname."+i));
		}
        
		// Starts with the main tab held and the everyday tab's panel dismissed.
		allTabCtrls[TAB_MAIN].HoldTab.Value = true;
        allTabCtrls[TAB_EVERYDAY].HoldTab.Value = false;
        
        allTabCtrls[TAB_EVERYDAY].DismissPanel();
        
        SetAllTabValueChangedDelegate();

    }

    protected override void Awake()
    {
        base.Awake();

        AddResponseListener();
    }
    private void AddResponseListener()
    {
        // The null check stops this instance from registering its listener twice.
        if (client == null)
        {
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
        }
    }

    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void OnPanelCompleteBring1()
    {

        base.OnPanelCompleteBring1();
        // Passes mask 0 once the panel is fully shown; OnPanelStartDismiss1 passes a different
        // fixed mask when the panel starts to leave.
        Util.FindMainCameraAndModifyCullingMask(0);

    }

    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        Util.FindMainCameraAndModifyCullingMask(-33025);
    }
	
	#endregion 

    private void OnResponse(int cmd, UJObject param)
    {
        // Null replies are dropped before the command is checked.
        if (param == null)
        {
            return;
        }
        switch (cmd)
        {
			case CMD_MISSION_LIST:
                LoadMissionList(cmd, param);
                break;
			case CMD_MISSION_DETAIL:
				LoadMissionDetail(cmd, param);
				break;
			case CMD_COMPLETE_MISSION:
				LoadMissionComplete(cmd, param);
				break;
        }
    }

	//任务
	//请求任务列表
	public void SendLoadMissionList(int page, int type, bool sycn)
    {
        UJObject param = UJObject.NewInstance();
        param.PutInt("page", page);
        param.PutInt("type", type);
        // sycn is passed to SendRequest unchanged; every caller here asks for page -1.
        client.SendRequest(CMD_MISSION_LIST, param, sycn);
    }
    //载入任务列表
    private void LoadMissionList(int cmd, UJObject param)
    {
        
        // A state of -1 shows the server's msg in a tip, and nothing is passed on to the tab.
        if (param.GetInt("state") == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        
		int missType = param.GetInt("type");
		
        List<MissionItemData> missList = new List<MissionItemData>();

        UJArray array = param.GetUJArray("data");
        // A missing or empty data array leaves the item list empty.
        if (array != null && array.Size() > 0)
        {
            for (int i = 0; i < array.Size(); i++)
            {
                MissionItemData missionItem = new MissionItemData();
                missionItem.LoadFromUJObject(array.GetUJObject(i));
                missList.Add(missionItem);
            }
        }
        int page = param.GetInt("page");
        // The page size is fixed at 5 here; page and sum come from the reply.
        int pageSize = 5;
        int sum = param.GetInt("sum");
        PageList<MissionItemData> pageList = new PageList<MissionItemData>(page, pageSize, sum, missList);
		
		// The type from the reply is attached to the page so each tab can skip lists meant for the
		// other.
		pageList.Attr["type"] = missType;
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = pageList;
		args.Id = cmd;

		ReloadContent(this, args);
    }

	//载入任务信息
    public void SendLoadMissionDetail(long ctid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("ctid", ctid);
        // Detail requests are always sent with the sync flag set.
        client.SendRequest(CMD_MISSION_DETAIL, param, true);
    }

    private void LoadMissionDetail(int cmd, UJObject param)
    {
        if (param.GetInt("state") == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
		
		MissionDetailData data = new MissionDetailData();
		data.LoadFromUJObject(param.GetUJObject("data"));
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = data;
		arg.Id = cmd;

		ReloadContent(this, arg);
    }
	
	//领取任务奖励领取任务物品信息
    public void SendLoadMissionComplete(long ctid, int type)
    {
         UJObject param = UJObject.NewInstance();
         param.PutLong("ctid", ctid);
		 param.PutInt("type", type);
         client.SendRequest(CMD_COMPLETE_MISSION, param, true);
    }

    private void LoadMissionComplete(int cmd, UJObject param)
    {

        if (param.GetInt("state") == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Id = cmd;
		// Only the mission type is passed on; the tab uses it to decide whether to reload.
		arg.Data = param.GetInt("type");

		ReloadContent(this, arg);
    }
	
}
