/*
 * Drives the city-garrison panel: it sends garrison requests through the shared network client,
 * routes each response by command id, and forwards parsed data to the garrison tab through
 * ReloadContent. OpenSelf stores a caller's callback, sender and attribute, then asks the server
 * for the garrison's content. QuickCallBack reports each outcome to that caller with one of the
 * CALL_ codes. The caller can ask for the callback to be dropped or the panel to be hidden.
 * garrisonId and the stored callback context stay until the panel finishes dismissing, and are
 * then reset.
 */
using System.Collections.Generic;
using Packet = SelveLix.Data.UJObject;
using SelveLix;
using SelveLix.Data;
using UnityEngine;

public partial class GarrisonManagerPanelCtrl : AbstractManagerPanelCtrl
{
	/// <summary>
	/// Request and response command ids; OnResponse switches on them to pick the handler for each
	/// reply.
	/// </summary>
	public const int CMD_LOAD_ONE_GENERAL_DETAIL = 503;
	public const int CMD_CITY_GARRISON_CONTENT = 1802;
	public const int CMD_SET_CITY_GARRISON = 1803;
	public const int CMD_CANCEL_CITY_GARRISON = 1804;
	
	/// <summary>
	/// Index of the only tab; GetTabIndexByUITab maps the tab object named "garrison tab" to it.
	/// </summary>
	public const int TAB_INDEX_GARRISON = 0;

    /// <summary>
    /// -1 while no garrison is open. OpenSelf and SendCityGarrisonContent set it, a content reply
    /// replaces it with the first army's Gaid, and a completed dismiss resets it.
    /// </summary>
    private long garrisonId = -1;
    public long GarrisonId { get { return garrisonId; } }
	
	public UIButton exitButton;
	
	private static Dictionary<string, int> ks;
    private SelveLix.NetClient client;

    /// <summary>
    /// Codes passed as the first argument of the caller's callback, telling it which panel event or
    /// server reply happened.
    /// </summary>
    public const int CALL_COMPLETE_BRING = 1;
    public const int CALL_START_DISMISS = 2;
    public const int CALL_SET_GARRISON = 3;
    public const int CALL_CANCEL_GARRISON = 4;
    public const int CALL_CLOSE_BTN_PRESSED = 5;
    public const int CALL_GARRISON_CONTENT_ERROR = 6;
    public const int CALL_GARRISON_CONTENT_SUCCESS = 7;

    /// <summary>
    /// Caller context stored by OpenSelf; attribute is always handed back as the callback's last
    /// argument.
    /// </summary>
    private Util.ChangeUIEventCallBack callback;
    private object sender;
    private ChangeUIEventArgs attribute;

	protected override void Awake()
	{
        base.Awake();
	}

    public override void Init()
	{
        // The listener receives every response from the shared client, so OnResponse must filter
        // by command id.
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);
		
		exitButton.SetValueChangedDelegate(OnPressClose);

		// Each tab's label comes from the key "garrison.info.tabname." plus its index.
		for (int i = 0; i < allTabCtrls.Length; i++)
		{
			allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("garrison.info.tabname." + i));
			
		}

        // The first tab is turned on before the tab change delegates are attached.
        allTabCtrls[0].HoldTab.Value = true;

		SetAllTabValueChangedDelegate();
	}
	
    private void OnResponse(int cmd, Packet param)
    {
        // Replies without a packet are dropped, and command ids not listed below are ignored.
        if (param == null)
        {
            return;
        }
        switch (cmd)
        {
            case CMD_LOAD_ONE_GENERAL_DETAIL:
                LoadFullGeneralInfo(param);
                break;
            case CMD_CITY_GARRISON_CONTENT:
                LoadCityGarrisonContent(param);
                break;
            case CMD_CANCEL_CITY_GARRISON:
                LoadCancelGarrison(param);
                break;
            case CMD_SET_CITY_GARRISON:
                LoadSetGarrison(param);
                break;
        }
    }
    
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
	{
		// Only the garrison tab gets refreshed; any other tab index does nothing.
		int index = GetCurrentTabIndex();
		switch (index)
		{
			case TAB_INDEX_GARRISON:
				allTabCtrls[TAB_INDEX_GARRISON].FlushContent(sender, args);
				break;
		}
	}

    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        QuickCallBack(CALL_COMPLETE_BRING, sender, attribute);
    }

    public override void OnPanelStartDismiss1()
    {
        // The base start-dismiss hook runs first; the base completion logic runs only in
        // OnPanelCompleteDismiss1.
        base.OnPanelStartDismiss1();
        QuickCallBack(CALL_START_DISMISS, sender, attribute);
    }

    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();

        // Clears the open garrison and the caller context, so a later reply cannot reach a caller
        // from an earlier opening.
        garrisonId = -1;
        callback = null;
        sender = null;
        attribute = null;
    }

    private void OnPressClose(IUIObject obj)
    {
        // The caller hears about the close before the panel hides.
        QuickCallBack(CALL_CLOSE_BTN_PRESSED, sender, attribute);
        HidePanel();
    }
	
	public override void OnTabChanged(IUIObject uiObj)
	{
		// Tab radios fire on both select and deselect; only selection is handled.
		if (!(uiObj as UIPanelTab).Value)
		{
			return;
		}
		
		int index = GetTabIndexByUITab(uiObj as UIPanelTab);
		
		switch(index)
		{
			case TAB_INDEX_GARRISON:
				break;
		}
	}
	
	public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        switch (tab.name)
		{
			case "garrison tab": return TAB_INDEX_GARRISON;
			default: return -1;
        }
    }

    public void SendLoadFullGeneralInfo(long cgid)
    {
        Packet param = Packet.NewInstance();
        param.PutLong("cgid", cgid);
        // The same sid value is checked in LoadFullGeneralInfo, so replies to this command that
        // lack it are ignored here.
        param.PutInt("sid", 4);
        client.SendRequest(CMD_LOAD_ONE_GENERAL_DETAIL, param);
    }

    public void LoadFullGeneralInfo(Packet param)
    {
        int sid = param.GetInt("sid");
        if (sid != 4)
        {
            return;
        }

        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadFullGeneralInfo : " + param.GetUtfString("msg"));
            return;
        }

        GeneralInfo gInfo = new GeneralInfo();
        gInfo.LoadFromUJObject(param);
        // Disabled skills are removed before the general is handed to the tab for display.
        gInfo.RemoveDisableSkill();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = gInfo;
        args.Id = CMD_LOAD_ONE_GENERAL_DETAIL;
        ReloadContent(this, args);
    }

    // 打开派遣界面
    public void OpenSelf(long gaid, object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute = null)
    {
        // The panel is not shown here; the tab shows it once the content reply has been loaded.
        this.garrisonId = gaid;
        this.callback = callback;
        this.sender = sender;
        this.attribute = attribute;
        SendCityGarrisonContent(gaid);
    }

    /// <summary>
    /// Returns true only when the callback asked for the panel to close. If it set destroyCallBack,
    /// callback, sender and attribute are cleared, and later events report to nobody.
    /// </summary>
    private bool QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args)
    {
        if (this.callback != null)
        {
            bool destroyCallBack = false, closePanel = false;
            callback(callBackCMD, sender, args, out destroyCallBack, out closePanel, attribute);
            if (destroyCallBack)
            {
                callback = null;
                sender = null;
                attribute = null;
            }
            if (closePanel)
            {
                HidePanel();
                return true;
            }
        }
        return false;
    }

    #region 驻防设置协议发送与接收
    public void SendCityGarrisonContent(long gaid)
    {
        this.garrisonId = gaid;
        Packet param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("gaid", gaid);
        client.SendRequest(CMD_CITY_GARRISON_CONTENT, param);
    }

    public void LoadCityGarrisonContent(Packet param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            // On failure the server message is shown; the caller gets CALL_GARRISON_CONTENT_ERROR
            // only when the tip box runs its callback, and no content is loaded.
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), delegate(object sender, ChangeUIEventArgs args1)
            {
                QuickCallBack(CALL_GARRISON_CONTENT_ERROR, sender, attribute);
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        else
        {
            // The caller is told of success before the data is parsed and passed to the tab.
            QuickCallBack(CALL_GARRISON_CONTENT_SUCCESS, this.sender, attribute);
        }

        GarrisonSetupContentData gcd = new GarrisonSetupContentData();
        gcd.LoadFromUJObject(param);
        // The open garrison id is taken from the first army in the reply.
        this.garrisonId = gcd.Armys[0].Gaid;
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = gcd;
        args.Id = CMD_CITY_GARRISON_CONTENT;
        ReloadContent(this, args);
    }

    /// <summary>
    /// Parallel arrays: curState and genPlan are indexed like generalId, and caid, setCount and
    /// armyplan like aid, so each group must have equal lengths.
    /// </summary>
    public void SendLoadSetGarrison(long gaid, long[] generalId, int[] curState, int[] aid, long[] caid, int[] setCount, int plantype, int[] genPlan, int[] armyplan)
    {
        Packet param = Packet.NewInstance();
        param.PutLong("gaid", gaid);

        UJArray cgdata = UJArray.NewInstance();
        for (int i = 0; i < generalId.Length; i++)
        {
            Packet pack = Packet.NewInstance();
            pack.PutLong("id", generalId[i]);
            pack.PutInt("cursta", curState[i]);
            pack.PutInt("cgaistate", genPlan[i]);
            cgdata.AddUJObject(pack);
        }
        param.PutUJArray("cgdata", cgdata);

        UJArray cadata = UJArray.NewInstance();
        for (int i = 0; i < aid.Length; i++)
        {
            Packet pack = Packet.NewInstance();
            pack.PutInt("aid", aid[i]);
            pack.PutLong("caid", caid[i]);
            pack.PutInt("garcount", setCount[i]);
            pack.PutInt("caaistate", armyplan[i]);
            cadata.AddUJObject(pack);
        }
        param.PutInt("aisetting", plantype);
        param.PutUJArray("cadata", cadata);

        client.SendRequest(CMD_SET_CITY_GARRISON, param);
    }

    public void LoadSetGarrison(Packet param)
    {
        // A failed set is only logged; the caller hears nothing. On success, whether the panel
        // closes depends on the flags the callback returns.
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadSetGarrison : " + param.GetUtfString("msg"));
            return;
        }
        QuickCallBack(CALL_SET_GARRISON, sender, attribute);
    }

    public void SendLoadCancelGarrison(long gaid)
    {
        Packet param = Packet.NewInstance();
        param.PutLong("gaid", gaid);
        client.SendRequest(CMD_CANCEL_CITY_GARRISON, param);
    }

    private void LoadCancelGarrison(Packet param)
    {
        if (param.GetInt("state") == -1)
        {
            // A failed cancel shows the server message and does not notify the caller.
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        QuickCallBack(CALL_CANCEL_GARRISON, sender, attribute);
    }
    #endregion
}
