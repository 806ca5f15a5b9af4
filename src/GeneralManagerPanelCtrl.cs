/*
 * Drives the general-management panel: eight tabs (find, recruit, my generals, treat, improve,
 * functions and two more function groups), each backed by an entry in allTabCtrls at the index
 * given by the TAB_ constants. Tab switches and public Send methods build a UJObject and send a
 * request through the shared NetClient under a CMD_ code. OnResponse then routes each reply by
 * command to a Load method. That method parses the payload into data objects and wraps them in
 * ChangeUIEventArgs. ReloadContent hands the args to whichever tab is current. The static type_cmd
 * carries the chosen function group from SendLoadFunctionList to LoadFunctionList, because the
 * request itself does not carry it.
 */
using System.Collections.Generic;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

//武将管理器主界面控制
public class GeneralManagerPanelCtrl : AbstractManagerPanelCtrl
{
    private static Dictionary<string, int> gp;

    /// 查找武将 0
    public const int TAB_FIND = 0;
    /// 招募 1
    public const int TAB_RECRUIT = 1;
    /// 我的武将 2 
    public const int TAB_MY = 2;
    /// 治疗 3
    public const int TAB_TREAT = 3;
    /// 改良 4
    public const int TAB_IMPROVE = 4;
	/// 功能 5
	public const int TAB_FUNCTION = 5;
    //鉴军府 6
    public const int TAB_JIANGJUNFU = 6;
    //军机处 7
    public const int TAB_JUNJICHU = 7;


    /// <summary>
    /// Request and response codes share one number per operation: a request is sent under a code,
    /// and OnResponse matches the reply by the same code.
    /// </summary>
    public const int CMD_LOAD_RECRUIT_GEN_INFO = 500;
    public const int CMD_RECRUIT_A_GENERAL = 501;

    public const int CMD_LOAD_MY_GEN_LIST = 502;
    public const int CMD_LOOK_FULL_GENERAL_INFO = 503;
    public const int CMD_FIRE_MY_GENERAL = 504;

    public const int CMD_LOAD_TREAT_CONTENT = 507;
    public const int CMD_LOAD_UPGRADE_SKILL = 508;
    public const int CMD_LOAD_STAGE_LIST = 510;
    public const int CMD_LOAD_FREE_GEN_LIST = 511;

    public const int CMD_BEGIN_SEARCH_GEN = 514;
    public const int CMD_RECRUIT_GEN_LISTS = 515;

    public const int CMD_GEN_FUNCTION_LIST = 516;
    public const int CMD_APPLY_GEN_FUNCTION = 517;
	public const int CMD_DECAPITATION_GEN_FUNCTION = 518;

	public const int CMD_CANCEL_GENERAL_BUILD = 1401;

    public const int CMD_GEN_OPEN_SKILL = 2800;

    public const int CMD_UPGRADE_STAR = 519;

	//武将功能管理
	public const int TYPE_GENERAL_FUNCTION = 1;
	public const int TYPE_JIANGJUNFU = 2;
	public const int TYPE_JUNJICHU = 3;
    public UIButton exitButton;
    private GeneralBuildingCtrl generalBuildingCtrl;
    private SelveLix.NetClient client;
    /// <summary>
    /// Static, so it is shared by every instance; it holds the group of the most recent
    /// SendLoadFunctionList call and is read when any function-list reply arrives.
    /// </summary>
    public static int type_cmd = TYPE_GENERAL_FUNCTION;
    /// <summary>
    /// Maps a tab by its GameObject name to a TAB_ index; any other name yields -1, which matches
    /// no case in OnTabChanged, so no request is sent.
    /// </summary>
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        switch (tab.name)
        {
            case "tab search":
                return TAB_FIND;
            case "tab function":
                return TAB_FUNCTION;
            case "tab improve":
                return TAB_IMPROVE;
            case "tab my":
                return TAB_MY;
            case "tab recruit":
                return TAB_RECRUIT;
            case "tab treat":
                return TAB_TREAT;
            case "tab jiangjunfu":
                return TAB_JIANGJUNFU;
            case "tab junjichu":
                return TAB_JUNJICHU;
            default:
                return -1;
        }


    }

    /// <summary>
    /// Looks up the GeneralBuildingCtrl in the scene before anything else, because the improve tab
    /// and the improve handlers read its SelfCityBuilding.
    /// </summary>
    public void OpenSelf(int tabIndex)
    {
        //找到武将府
        this.generalBuildingCtrl = GameObject.FindObjectOfType(typeof(GeneralBuildingCtrl)) as GeneralBuildingCtrl;
        this.Start();

        // Selects the requested tab first. Only the find and function tabs send a load request
        // from here; the other cases do nothing in this method.
        this.TabChangeValue(tabIndex, true);

        switch (tabIndex)
        {
            case TAB_FIND:
                // Asks for the free-general list with sid 1 and the player's city; the final true
                // is passed through as the SendRequest flag.
                this.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId, true);
                break;
            case TAB_RECRUIT:
                break;
            case TAB_MY:
                break;
			case TAB_TREAT:
                break;
			case TAB_FUNCTION:
				this.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId,TYPE_GENERAL_FUNCTION);
				break;
			case TAB_JIANGJUNFU:
				break;
			case TAB_JUNJICHU:
				break;
        }
    }

    /// 隐藏完成时回调
    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();
    }

    /// 隐藏面板 
    public override void HidePanel()
    {
        base.HidePanel();
        // Tells the current tab's controller it was closed, after the base hide; this needs
        // GetCurrentTabIndex to be a valid index into allTabCtrls.
        this.allTabCtrls[this.GetCurrentTabIndex()].OnTabPanelClosed();
    }

    //展示面板
    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    // Flush界面
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        Debug.Log("GeneralManagerPanelCtrl.cs ReloadContent invoked:" + this.GetCurrentTabIndex());
        // Routes by the tab now shown, not by args.Id. A reply that arrives after the user has
        // switched tabs still goes to the current tab, so each tab controller has to check args.Id
        // itself. An index outside 0–7 matches no case and drops the update.
        switch (this.GetCurrentTabIndex())
        {
            case 2://我的武将界面
                this.allTabCtrls[2].FlushContent(this, args);
                break;
            case 1://招募武将界面
                this.allTabCtrls[1].FlushContent(this, args);
                break;
            case 3://治疗武将界面
                this.allTabCtrls[3].FlushContent(this, args);
                break;
            case 4://改良武将界面
                this.allTabCtrls[4].FlushContent(this, args);
                break;
            case 5://武将功能界面
                this.allTabCtrls[5].FlushContent(this, args);
                break;
            case 0://查询武将界面
                this.allTabCtrls[0].FlushContent(this, args);
                break;
			case 6://鉴军府界面
				this.allTabCtrls[6].FlushContent (this, args);
				break;
			case 7://军机处面板
				this.allTabCtrls[7].FlushContent (this, args);
				break;
        }
    }

    // 切换主tab
    public override void OnTabChanged(IUIObject uiObj)
    {
        // Base handling runs first. Both the tab being turned off and the one turned on raise this
        // event, so the Value check lets only the newly selected tab trigger a load.
        base.OnTabChanged(uiObj);
        if (!(uiObj as UIPanelTab).Value)
        {
            return;
        }

        Debug.Log("-------------------------OnTabChanged invoked:" + this.GetTabIndexByUITab(uiObj as UIPanelTab));
        switch (this.GetTabIndexByUITab(uiObj as UIPanelTab))
        {
            case TAB_FIND://查找
                this.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId, true);
                break;
            case TAB_RECRUIT://招募
                this.SendLoadRecruitGenList(UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_MY://我的武将
                this.SendLoadMyGensList(1, UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_TREAT://治疗武将
                this.SendLoadTreatContent(UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_IMPROVE://改良武将
                // The improve request goes through CityManager with the building's TechId. It
                // depends on generalBuildingCtrl being set by OpenSelf, and its reply comes back
                // to OnResponse as command 2200.
                CityManager.Instance.SendLoadImproveContent(this.generalBuildingCtrl.SelfCityBuilding.TechId, UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_FUNCTION:
				// The function, jiangjunfu and junjichu tabs send the same request and differ only
				// in the group recorded in type_cmd, which later filters the shared reply.
				this.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId,TYPE_GENERAL_FUNCTION);
                break;
			case TAB_JIANGJUNFU://鉴军府
				this.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId,TYPE_JIANGJUNFU);
				break;
			case TAB_JUNJICHU://军机处
			
				this.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId,TYPE_JUNJICHU);
				break;
        }
    }

    /// 关闭按钮点击
    private void OnPressClose(IUIObject obj)
    {
        this.HidePanel();
    }

    public override void Init()
    {
        base.Init();
        // 0 查找武将
        // 1 招募武将
        // 2 我的武将
        // 3 治疗
        // 4 改良
        // 5 功能
        // 6 鉴军府
        // 7 军机处
        this.exitButton.SetValueChangedDelegate(OnPressClose);

		// Tab labels come from localisation keys built from the index; for example, i = 3 reads
		// "general.tabname.3".
		for (int i = 0; i < this.allTabCtrls.Length; i++) 
		{
			this.allTabCtrls [i].SetHoldTabName (I18NManager.Instance.GetProp ("general.tabname." + i));
		}

        // Only tab 0 (find) starts selected; tabs 1–7 are turned off and their panels dismissed.
        this.allTabCtrls[0].HoldTab.Value = true;
        this.allTabCtrls[1].HoldTab.Value = false;
        this.allTabCtrls[2].HoldTab.Value = false;
        this.allTabCtrls[3].HoldTab.Value = false;
        this.allTabCtrls[4].HoldTab.Value = false;
        this.allTabCtrls[5].HoldTab.Value = false;
        this.allTabCtrls[6].HoldTab.Value = false;
        this.allTabCtrls[7].HoldTab.Value = false;

        this.allTabCtrls[1].DismissPanel();
        this.allTabCtrls[2].DismissPanel();
        this.allTabCtrls[3].DismissPanel();
        this.allTabCtrls[4].DismissPanel();
        this.allTabCtrls[5].DismissPanel();
        this.allTabCtrls[6].DismissPanel();
        this.allTabCtrls[7].DismissPanel();

        // Value-changed delegates are attached only after the initial tab values above have been
        // set.
        this.SetAllTabValueChangedDelegate();
    }

    protected override void Awake()
    {
        base.Awake();
        // Registers for server replies as soon as the object wakes, so responses to requests sent
        // from OpenSelf or Init are not missed.
        this.AddResponseListener();
    }

    private void AddResponseListener()
    {
        // The null check means the listener is added once per instance, since client is assigned
        // only here.
        if (this.client == null)
        {
            this.client = SelveLixManager.Instance.Client;
            this.client.AddResponseListener(this.OnResponse);
        }
    }

    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    protected override UIPanelBase GetBasePanel()
    {
        // The panel that gets shown and hidden is the UIPanelBase on the first child of this
        // object, so the prefab must keep it at child index 0.
        return this.transform.GetChild(0).GetComponent<UIPanelBase>();
    }


    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        // Passes mask 0 once the panel has fully appeared; OnPanelStartDismiss1 passes a different
        // fixed mask as soon as dismissal begins.
        Util.FindMainCameraAndModifyCullingMask(0);
    }

    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        Util.FindMainCameraAndModifyCullingMask(-33025);
    }


    private void OnResponse(int cmd, UJObject param)
    {
        // A null payload is reported in a tip box that includes the command code, and nothing is
        // dispatched.
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class GeneralManagerPanelCtrl cmd:" + cmd);
            return;
        }

        // Some handlers take cmd and use it as args.Id; the others set their own constant. Codes
        // not listed here are ignored.
        switch (cmd)
        {
            case CMD_LOAD_RECRUIT_GEN_INFO://载入可招募的武将的详细信息
                this.LoadRecruitGenInfo(param);
                break;
            case CMD_RECRUIT_GEN_LISTS://载入招募武将列表
                this.LoadRecruitGenList(cmd, param);
                break;
            case CMD_RECRUIT_A_GENERAL://国际版载入花费元宝招募武将
                this.LoadRecruitGens_Itnl(param);
                break;
            case CMD_LOAD_MY_GEN_LIST://载入该城池下面的武将列表
                this.LoadMyGensList(param);
                break;
            case CMD_LOOK_FULL_GENERAL_INFO:
                this.LoadFullGeneralInfo(param);
                break;
            case CMD_FIRE_MY_GENERAL:
                this.LoadLayOfMyGen(param);
                break;
            case CMD_LOAD_TREAT_CONTENT:
                this.LoadTreatContent(param);
                break;
            case CMD_LOAD_UPGRADE_SKILL:
                this.LoadUpgradeSkill(param);
                break;
            case CMD_LOAD_STAGE_LIST:
                this.LoadStagesList(param);
                break;
            case CMD_LOAD_FREE_GEN_LIST:
                this.LoadFreeGenList(cmd, param);
                break;
            case CMD_BEGIN_SEARCH_GEN:
                this.LoadBeginSearchGen(cmd, param);
                break;
            case CMD_GEN_FUNCTION_LIST:
                this.LoadFunctionList(cmd, param);
                break;
            case CMD_APPLY_GEN_FUNCTION:
                this.LoadApplyFunction(cmd, param);
                break;
			case CMD_DECAPITATION_GEN_FUNCTION:
				this.LoadDecapitationFunction(cmd, param);
				break;
			// Literal codes 2200 and 2201 are handled as improve content and improve upgrade
			// replies; they have no named constant in this class.
			case 2200:
				this.LoadImproveContent(cmd, param);
				break;
			case 2201:
				this.LoadImproveUpgrade(cmd, param);
				break;
			case CMD_CANCEL_GENERAL_BUILD:
				LoadCancelFunction(cmd,param);
				break;
            case CMD_GEN_OPEN_SKILL:
                LoadOpenGenSkill(cmd, param);
                break;
            case CMD_UPGRADE_STAR:
                LoadUpgradeStar(cmd, param);
                break;
        }
    }



    /// <summary>
    /// Sends the general id, skill id and lbtype; like SendUpgradeStar and SendLoadCancelFunction,
    /// it uses the three-argument SendRequest with true.
    /// </summary>
    public void SendLoadOpenGenSkill(long cgid, int sid, int lbType)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgid", cgid);
        uJObject.PutInt("sid", sid);
        uJObject.PutInt("lbtype", lbType);
        this.client.SendRequest(CMD_GEN_OPEN_SKILL, uJObject, true);
    }

    public void SendUpgradeStar(long cgid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgid", cgid);
        this.client.SendRequest(CMD_UPGRADE_STAR, uJObject, true);
    }

    /// <summary>
    /// Always shows the server message, then passes the result on together with "remaning" and
    /// "nexttime". Tab code must read those keys with exactly this spelling.
    /// </summary>
    public void LoadUpgradeStar(int cmd, UJObject param)
    {
        int result = param.GetInt("pstar_result");
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = CMD_UPGRADE_STAR;
        args.Attachment = new Dictionary<string, object>();
        args.Attachment["result"] = result;
        args.Attachment["remaning"] = param.GetInt("pstar_remaning");
        args.Attachment["nexttime"] = param.GetLong("pstar_nexttime");
        this.ReloadContent(this, args);
    }

    private void LoadOpenGenSkill(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        // Asks for fresh city resources, then shows the message with OpenGenSkillHandler as the
        // tip box's callback; that handler sends a data-less reload with Id CMD_GEN_OPEN_SKILL.
        UserManager.Instance.SendLoadCityResource(true);
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OpenGenSkillHandler, this, new ChangeUIEventArgs());
    }

    private void OpenGenSkillHandler(object sender, ChangeUIEventArgs args)
    {
        ChangeUIEventArgs ag = new ChangeUIEventArgs();
        ag.Id = CMD_GEN_OPEN_SKILL;
        this.ReloadContent(this, ag);
    }

	//取消武将建造
	public void SendLoadCancelFunction(int type,long id,int sid)
	{
		UJObject uJObject = UJObject.NewInstance();
		uJObject.PutLong ("id", id);
		uJObject.PutInt ("type", type);
		uJObject.PutInt ("sid", sid);
		client.SendRequest (CMD_CANCEL_GENERAL_BUILD, uJObject, true);
	}

	private void LoadCancelFunction(int cmd, UJObject param)
	{
		// Only replies with sid 3 are handled; replies to this command with any other sid are
		// ignored here.
		int sid = param.GetInt ("sid");
		if (sid != 3) 
		{
			return;
		}
		int state = param.GetInt ("state");
		// Any state other than 1 counts as failure and shows the server message. Success sends a
		// reload that carries only the command id.
		if (state != 1) 
		{
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		ChangeUIEventArgs arg = new ChangeUIEventArgs ();
		arg.Id = cmd;
		ReloadContent (this, arg);
	}

    public void SendLoadApplyFunction(long ciaid, long cgid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("ciaid", (long)ciaid);
        uJObject.PutLong("cgid", (long)cgid);
        this.client.SendRequest(CMD_APPLY_GEN_FUNCTION, uJObject);
    }

    private void LoadApplyFunction(int cmd, UJObject param)
    {
        // Only state -1 counts as failure, so any other state value is parsed as success.
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadApplyFunction : " + param.GetUtfString("msg"));
            return;
        }

        GeneralAttributeData agd = new GeneralAttributeData();
        // The updated general comes from the nested "data" object, and the top-level "function"
        // value is attached so the tab knows which function was applied.
        agd.LoadFromUJObject(param.GetUJObject("data"));

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Attachment = new Dictionary<string, object>();
        args.Id = cmd;
        args.Data = agd;
        args.Attachment["function"] = param.GetInt("function");
        this.ReloadContent(this, args);
    }

	//斩首武将
	public void SendLoadDecapitationFunction(long ciaid, long cgid)
	{
		UJObject uJObject = UJObject.NewInstance();
		uJObject.PutLong("ciaid", (long)ciaid);
		uJObject.PutLong("cgid", (long)cgid);
		this.client.SendRequest(CMD_DECAPITATION_GEN_FUNCTION, uJObject);
	}

	/// <summary>
	/// Same -1 failure rule as LoadApplyFunction; on success the tab gets only the command id and
	/// must refresh by itself.
	/// </summary>
	private void LoadDecapitationFunction(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		if (state == -1)
		{
			Debug.LogWarning("LoadDecapitationFunction : " + param.GetUtfString("msg"));
			return;
		}

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = cmd;
		this.ReloadContent(this, args);
	}

    public void SendLoadFunctionList(long cid,int type)
    {
		// type_cmd is stored before sending, because the reply is filtered by this value and not
		// by anything in the request.
		type_cmd = type;
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_GEN_FUNCTION_LIST, uJObject);
    }

    private void LoadFunctionList(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadFunctionList : " + param.GetUtfString("msg"));
            return;
        }

        // Keeps only items whose "fun" code belongs to the group in type_cmd. Example: with
        // TYPE_JIANGJUNFU, an item with fun 72 is kept and one with fun 2 is dropped. Any other
        // type_cmd value keeps nothing, so the list comes out empty.
        List<GenFunctionData> allItmes = new List<GenFunctionData>();

        UJArray itemArr = param.GetUJArray("data");
        if (itemArr != null && itemArr.Size() > 0)
        {
            for (int i = 0; i < itemArr.Size(); i++)
            {
				bool bl = false;
				UJObject obj = itemArr.GetUJObject (i);
				int func = obj.GetInt("fun");
				switch(type_cmd)
				{
				case TYPE_GENERAL_FUNCTION:
					if(func == 1 || func == 2 || func == 3 || func == 4)
					{
						bl = true;
					}
					break;
				case TYPE_JIANGJUNFU:
					if(func == 7 || func == 72 || func == 73 ||func == 71)
					{
						bl = true;
					}
					break;
				case TYPE_JUNJICHU:
					if(func == 6 || func == 61 || func == 62 ||func == 63 || func == 64 || func ==65 || func ==66)
					{
						bl = true;
					}
					break;
				}
				if(bl)
				{
					GenFunctionData gfd = new GenFunctionData();
					// The three affect values are read from the top-level reply, so each kept item
					// gets the same values; the item's own fields are loaded after them.
					gfd.Affectma = param.GetFloat("affectma");
					gfd.Affectmd = param.GetFloat("affectmd");
					gfd.Affectmh = param.GetFloat("affectmh");
					gfd.LoadFromUJObject(itemArr.GetUJObject(i));
					allItmes.Add(gfd);
				}
            }
        }

		// Wrapped in a PageList with 0 for the three numeric arguments; an empty or missing "data"
		// array still sends an empty list to the tab.
		PageList<GenFunctionData> list = new PageList<GenFunctionData>(0, 0, 0, allItmes);
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = list;
        arg.Id = cmd;
        ReloadContent(this, arg);
    }

    public void SendLoadUpgradeSkill(int skillId, long genId, long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutInt("speid", skillId);
        uJObject.PutLong("cgid", genId);
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_LOAD_UPGRADE_SKILL, uJObject);
    }

    private void LoadUpgradeSkill(UJObject param)
    {
        int state = param.GetInt("state");
        // Any state other than 1 fails, and the tip box is shown with an empty string, not the
        // server message.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(string.Empty);
            return;
        }

        int point = param.GetInt("point");
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = CMD_LOAD_UPGRADE_SKILL;
        args.Data = point;
        // The new skill point count is written into the shared city resource data before the
        // reload, so readers of CityResourceData see the same value as args.Data.
        UserManager.Instance.CityResourceData.SkillPoint = point;
        this.ReloadContent(this, args);
    }

    public void SendLoadTreatContent(long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_LOAD_TREAT_CONTENT, uJObject);
    }

    private void LoadTreatContent(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadTreatContent : " + param.GetUtfString("msg"));
            return;
        }


        GeneralTreatContentData agd = new GeneralTreatContentData();
        // Unlike the list handlers, the treatment data is loaded from the whole reply object, not
        // from a "data" field.
        agd.LoadFromUJObject(param);

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = agd;
        args.Id = CMD_LOAD_TREAT_CONTENT;
        this.ReloadContent(this, args);
    }


    private void LoadLayOfMyGen(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // A successful dismissal does not update the tab directly; it requests the my-generals
        // list again (sid 1), and LoadMyGensList then refreshes the view.
        this.SendLoadMyGensList(1, UserManager.Instance.playerInfo.CityId);
    }

    private void OnCompleteLoadLayOfMyGen(object sender, ChangeUIEventArgs args)
    {
    }

    public void SendLayOfMyGen(long cgid, long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgid", cgid);
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_FIRE_MY_GENERAL, uJObject);
    }

    /// <summary>
    /// The sid sent here is echoed back in the reply and passed to the tab under "sid", so the
    /// caller can tell which view asked.
    /// </summary>
    public void SendLoadFullGeneralInfo(long cgid, int sid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgid", cgid);
        uJObject.PutInt("sid", sid);
        this.client.SendRequest(CMD_LOOK_FULL_GENERAL_INFO, uJObject);
    }

    private void LoadFullGeneralInfo(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadFullGeneralInfo : " + param.GetUtfString("msg"));
            return;
        }

        GeneralInfo gi = new GeneralInfo();
        gi.LoadFromUJObject(param);

        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = gi;
        arg.Id = CMD_LOOK_FULL_GENERAL_INFO;
        arg.Attachment = new Dictionary<string, object>();
        arg.Attachment["sid"] = param.GetInt("sid");
        this.ReloadContent(this, arg);
    }

    public void SendLoadMyGensList(int sid, long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutInt("sid", sid);
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_LOAD_MY_GEN_LIST, uJObject);
    }

    private void LoadMyGensList(UJObject param)
    {
        // Replies whose sid is not 1 are skipped; SendLoadMyGensList is called with sid 1 in this
        // file.
        if (param.GetInt("sid") != 1)
        {
            return;
        }

        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadMyGensList : " + param.GetUtfString("msg"));
            return;
        }

        UJArray itemArr = param.GetUJArray("data");
        // The skill point is read from the shared city resource data and passed as the PageList's
        // first argument, where the other lists pass 0.
        int skillPoint = UserManager.Instance.CityResourceData.SkillPoint;

        List<GeneralAttributeData> allItmes = new List<GeneralAttributeData>();
        if (itemArr != null && itemArr.Size() > 0)
        {
            for (int i = 0; i < itemArr.Size(); i++)
            {
                GeneralAttributeData gad = new GeneralAttributeData();
                gad.LoadFromUJObject(itemArr.GetUJObject(i));

                allItmes.Add(gad);
            }
        }

        PageList<GeneralAttributeData> list = new PageList<GeneralAttributeData>(skillPoint, 0, 0, allItmes);
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = list;
        arg.Id = CMD_LOAD_MY_GEN_LIST;
        // An empty Attachment is set so tab code can read it without a null check.
        arg.Attachment = new Dictionary<string, object>();
        this.ReloadContent(this, arg);
    }

    // 加载国际版武将列表
    private void LoadRecruitGens_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // On success the message is shown with OnCompleteLoadRecruitGens as the callback; that
        // callback refreshes city resources and reloads the recruit list.
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), this.OnCompleteLoadRecruitGens, this, ChangeUIEventArgs.Empty);
    }

    private void OnCompleteLoadRecruitGens(object sender, ChangeUIEventArgs args)
    {
        // Refreshes city resources and then requests the recruit list again for the player's city;
        // the list reply goes through LoadRecruitGenList.
        UserManager.Instance.SendLoadCityResource(false);
        this.SendLoadRecruitGenList(UserManager.Instance.playerInfo.CityId);
    }

    public void SendLoadRecruitGenInfo(long cgrid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgrid", cgrid);
        this.client.SendRequest(CMD_LOAD_RECRUIT_GEN_INFO, uJObject);
    }

    private void LoadRecruitGenInfo(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadRecruitGenInfo : " + param.GetUtfString("msg"));
            return;
        }

        GeneralInfo gi = new GeneralInfo();
        // Like LoadFullGeneralInfo, the general is loaded from the whole reply rather than from a
        // nested field.
        gi.LoadFromUJObject(param);

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = gi;
        args.Id = CMD_LOAD_RECRUIT_GEN_INFO;
        this.ReloadContent(this, args);
    }

    // 招募武将
    public void SendRecruitGeneralMessage(long cgrid, int genPid, int level, long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgrid", cgrid);
        uJObject.PutInt("gid", genPid);
        uJObject.PutInt("level", level);
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_RECRUIT_A_GENERAL, uJObject);
    }


    /// 获取武将阶数
    public void SendLoadStagesList()
    {
        UJObject uJObject = UJObject.NewInstance();
        // The request carries an empty object; the command code alone identifies it.
        this.client.SendRequest(CMD_LOAD_STAGE_LIST, uJObject);
    }

    private void LoadStagesList(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadStagesList : " + param.GetUtfString("msg"));
            return;
        }

        // Items are appended straight into the PageList's ItemList; a missing or empty array still
        // sends an empty page.
        PageList<GenStageItemData> pageList = new PageList<GenStageItemData>(0, 0, 0, new List<GenStageItemData>());
        UJArray itemArr = param.GetUJArray("data");
        if (itemArr != null && itemArr.Size() > 0)
        {
            for (int i = 0; i < itemArr.Size(); i++)
            {
                GenStageItemData gsid = new GenStageItemData();
                gsid.LoadFromUJObject(itemArr.GetUJObject(i));

                pageList.ItemList.Add(gsid);
            }
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = pageList;
        args.Id = CMD_LOAD_STAGE_LIST;
        this.ReloadContent(this, args);
    }

    public void SendLoadFreeGenList(int sid, long cid, bool sycn)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cid", cid);
        uJObject.PutInt("sid", sid);
        this.client.SendRequest(CMD_LOAD_FREE_GEN_LIST, uJObject, sycn);
    }

    private void LoadFreeGenList(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadFreeGenList : " + param.GetUtfString("msg"));
            return;
        }

        // The sid from the reply is attached under "sid" so the find tab can match the reply to
        // its request; OpenSelf and OnTabChanged send sid 1.
        int src_sid = param.GetInt("sid");

        List<GeneralAttributeData> allItmes = new List<GeneralAttributeData>();

        UJArray itemArr = param.GetUJArray("data");
        if (itemArr != null && itemArr.Size() > 0)
        {
            for (int i = 0; i < itemArr.Size(); i++)
            {
                GeneralAttributeData gad = new GeneralAttributeData();
                gad.LoadFromUJObject(itemArr.GetUJObject(i));

                allItmes.Add(gad);
            }
        }
        PageList<GeneralAttributeData> list = new PageList<GeneralAttributeData>(0, 0, 0, allItmes);
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Attachment = new Dictionary<string, object>();
        arg.Attachment["sid"] = src_sid;
        arg.Data = list;
        arg.Id = cmd;
        this.ReloadContent(this, arg);
    }

    public void SendLoadRecruitGenList(long cid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cid", cid);
        this.client.SendRequest(CMD_RECRUIT_GEN_LISTS, uJObject);
    }

    /// <summary>
    /// Same parsing as the free-general list, but with no sid attachment.
    /// </summary>
    private void LoadRecruitGenList(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadRecruitGenList : " + param.GetUtfString("msg"));
            return;
        }

        List<GeneralAttributeData> allItmes = new List<GeneralAttributeData>();

        UJArray itemArr = param.GetUJArray("data");
        if (itemArr != null && itemArr.Size() > 0)
        {
            for (int i = 0; i < itemArr.Size(); i++)
            {
                GeneralAttributeData gad = new GeneralAttributeData();
                gad.LoadFromUJObject(itemArr.GetUJObject(i));

                allItmes.Add(gad);
            }
        }

        PageList<GeneralAttributeData> list = new PageList<GeneralAttributeData>(0, 0, 0, allItmes);
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = list;
        arg.Id = cmd;
        this.ReloadContent(this, arg);
    }


    /// <summary>
    /// Starts a search for a general using the seek id; its reply goes to LoadBeginSearchGen.
    /// </summary>
    public void SendLoadBeginSearchGen(long cgid, int seekid)
    {
        UJObject uJObject = UJObject.NewInstance();
        uJObject.PutLong("cgid", cgid);
        uJObject.PutInt("seekid", seekid);
        this.client.SendRequest(CMD_BEGIN_SEARCH_GEN, uJObject);
    }

    private void LoadBeginSearchGen(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadBeginSearchGen : " + param.GetUtfString("msg"));
            return;
        }

        // On success city resources are requested again before the searched general from "data" is
        // passed to the tab.
        UserManager.Instance.SendLoadCityResource(false);

        GeneralAttributeData agd = new GeneralAttributeData();
        agd.LoadFromUJObject(param.GetUJObject("data"));

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;
        args.Data = agd;
        this.ReloadContent(this, args);
    }

	private void LoadImproveContent(int cmd,UJObject param)
	{
		int state = param.GetInt ("state");
		// Here success requires state to be exactly 1, unlike the handlers that fail only on -1.
		if (state != 1) 
		{
			Debug.LogWarning ("LoadImproveContent: " + param.GetUtfString ("msg"));
			return;
		}

		CityBuildingImproveData cbid = new CityBuildingImproveData ();
		cbid.LoadFromUJObject (param);

		// Only improve content whose current level has Tid 2 is shown; any other Tid ends the
		// handler with no update.
		if (cbid.CurLevel.Tid != 2) {
			return;
		}

		ChangeUIEventArgs arg = new ChangeUIEventArgs ();
		arg.Attachment = new Dictionary<string, object> ();
		arg.Id = cmd;
		arg.Data = cbid;
		// The current building level is attached, which again needs generalBuildingCtrl to be set
		// by OpenSelf.
		arg.Attachment ["cbLevel"] = this.generalBuildingCtrl.SelfCityBuilding.Level;//当前建筑的level
		this.ReloadContent (this, arg);
	}


	private void LoadImproveUpgrade(int cmd,UJObject param)
	{
		int state = param.GetInt ("state");
		if (state != 1) 
		{
			Debug.LogWarning ("LoadImproveUpgrade: " + param.GetUtfString ("msg"));
			return;
		}

		// The same Tid 2 filter is applied, this time to the top-level "tid". Matching replies
		// forward the task id, finish time, tid and building level to the tab.
		int tid =  param.GetInt("tid");
		if (tid != 2) {
			return;
		}

		ChangeUIEventArgs arg = new ChangeUIEventArgs ();
		arg.Id = cmd;
		arg.Attachment = new Dictionary<string, object> ();
		arg.Attachment ["ctid"] = param.GetLong ("ctid");
		arg.Attachment ["finishTime"] = param.GetLong ("finishTime");
		arg.Attachment ["tid"] = tid;
		arg.Attachment["cbLevel"] = this.generalBuildingCtrl.SelfCityBuilding.Level;
		this.ReloadContent (this, arg);
	}
}
