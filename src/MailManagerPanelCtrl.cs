/*
 * Runs the mail panel's four tabs (all, system, player, write) and its traffic with the server
 * over the shared NetClient. Send* methods pack a UJObject with short keys and send it under a
 * command id. OnResponse routes each reply by that id to a Load* handler. Handlers treat state -1
 * as failure and show the message; otherwise they build data objects and pass them to
 * ReloadContent, which flushes the right tab controller. OpenSelf must be called before the panel
 * is shown, since the bring and dismiss hooks read the currentEnterArgs it sets.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

//
// catgory msg :    mail
// description :    发送邮件、读取邮件请求包格式所定义
//
// send to server, receive from server
//
public class MailManagerPanelCtrl : AbstractManagerPanelCtrl
{
    /// <summary>
    /// The tab values index allTabCtrls and are also the return values of GetTabIndexByUITab.
    /// </summary>
    public const int TAB_ALL = 0;
    public const int TAB_SYSTEM = 1;
    public const int TAB_PLAYER = 2;
    public const int TAB_SEND = 3;
    
    /// <summary>
    /// Each id is sent as the request command and comes back as cmd in OnResponse, which uses it to
    /// pick the handler.
    /// </summary>
    public const int CMD_LOAD_MAIL_BOX = 1101;
    public const int CMD_LOAD_MAIL_CONTENT = 1102;
    public const int CMD_SEND_MAIL = 1103;
    public const int CMD_DELETE_MAIL = 1104;
    public const int CMD_REPLY_MAIL = 1105;
    public const int CMD_GET_MAIL_ITEM = 1106;
    
    public const int CMD_INVITE_MAIL = 1729;
    public const int PAGE_SETTING_ALL = 0;
    
    /// <summary>
    /// These negative ids are never sent to the server. ReloadContent uses them, like
    /// CMD_REPLY_MAIL, to force the write tab.
    /// </summary>
    public const int CMD_VALUE_CHANGE = -1;
    public const int CMD_PVP_REPLY = -2;
    
    /// <summary>
    /// Stored in currentEnterArgs.Id. ENTER_NEED_HIDE changes the main camera's culling mask while
    /// the panel is up.
    /// </summary>
    public const int ENTER_NORMAL = 0;
    public const int ENTER_NEED_HIDE = 1;
    
    public UIButton exitButton;
    
    private NetClient client;
    /// <summary>
    /// Set by OpenSelf and cleared in OnPanelCompleteDismiss1, so it is only valid between opening
    /// and full dismissal.
    /// </summary>
    private ChangeUIEventArgs currentEnterArgs;
    
    /// <summary>
    /// Set by SendDeleteMailPage and SendReceiveMailBox. After a successful delete reply it is
    /// handed to the tip box, which passes it back to ReloadContent.
    /// </summary>
    private ChangeUIEventArgs lastSendArgs;
    
    #region MonoBehaviour or ManagerPanelBase
    
    protected override void Awake()
    {
        base.Awake();
        AddResponseListener();
    }

    private void AddResponseListener()
    {
        // The null check makes listener registration happen only once, even if this runs again.
        if (client == null)
        {
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
        }
    }

    /// <summary>
    /// Maps by the tab GameObject's name. An unknown name returns -1, which OnTabChanged ignores.
    /// </summary>
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        switch (tab.name)
        {
            case "tab all":
                return TAB_ALL;
            case "tab system":
                return TAB_SYSTEM;
            case "tab player":
                return TAB_PLAYER;
            case "tab send mail":
                return TAB_SEND;
            default:
                return -1;
        }
    }

    private void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A destroyed panel no longer handles replies from the shared client.
        if (client != null)
        {
            client.RemoveResponseListener(OnResponse);
            client = null;
        }
    }

    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        // Reads currentEnterArgs, which is null unless OpenSelf ran before the panel was brought
        // in.
        switch(currentEnterArgs.Id)
        {
            case ENTER_NORMAL:
                break;
            case ENTER_NEED_HIDE:
                Util.FindMainCameraAndModifyCullingMask(0);
                break;
        }
    }

    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        switch (currentEnterArgs.Id)
        {
            case ENTER_NORMAL:
                break;
            case ENTER_NEED_HIDE:
                // Sets the mask to every layer except layers 8 and 15 when the panel starts to
                // close. This undoes the mask of 0 set when the panel opened.
                Util.FindMainCameraAndModifyCullingMask(~((1 << 8) | (1 << 15)));
                break;
        }
    }

    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();
        lastSendArgs = null;
        currentEnterArgs = null;
    }
    
    protected override UIPanelBase GetBasePanel()
	{
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	public override void HidePanel()
	{
		base.HidePanel();
        // Tells the tab that was open at close time that the panel is closing.
        allTabCtrls[GetCurrentTabIndex()].OnTabPanelClosed();
	}
    
    public override void ShowPanel()
	{
		base.ShowPanel();
	}

	/// <summary>
	/// Names each tab from "mail.tabname." plus its index. It selects tab 0 and dismisses tabs 1–3,
	/// so allTabCtrls must hold at least four controllers.
	/// </summary>
	public override void Init()
	{
		base.Init();

        exitButton.SetValueChangedDelegate(OnPressClose);

        for (int i = 0; i < allTabCtrls.Length; i++)
        {
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("mail.tabname." + i));
        }
        
        allTabCtrls[0].HoldTab.Value = true;
        allTabCtrls[1].HoldTab.Value = false;
        allTabCtrls[2].HoldTab.Value = false;
        allTabCtrls[3].HoldTab.Value = false;

        allTabCtrls[1].DismissPanel();
        allTabCtrls[2].DismissPanel();
        allTabCtrls[3].DismissPanel();
        
        SetAllTabValueChangedDelegate();
	}
	
    #endregion

    #region Networking

    /// <summary>
    /// Name is a recipient city name, where null or empty means open the mailbox. Id takes
    /// ENTER_NORMAL or ENTER_NEED_HIDE.
    /// </summary>
    public static ChangeUIEventArgs CreateArgs(string sendCityName, int needHideMainCamera)
    {
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Name = sendCityName;
        args.Id = needHideMainCamera;
        return args;
    }

    //SEND
    public void OpenSelf(ChangeUIEventArgs args)
    {
        // With no name it opens the all tab and requests page 0, type 0 for the player's city.
        // With a name it opens the write tab and passes the name on a CMD_PVP_REPLY reload.
        currentEnterArgs = args;
        Start();
        if (string.IsNullOrEmpty(args.Name))// Mail Box
        {
            TabChangeValue(TAB_ALL, true);
            SendReceiveMailBox(0,0,ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
        }
        else // Write Mail
        {
            TabChangeValue(TAB_SEND, true);
            // send to user
            ReloadContent(this,new ChangeUIEventArgs(CMD_PVP_REPLY,null,args.Name));
        }
    }
    /// <summary>
    /// Write-tab commands (CMD_PVP_REPLY, CMD_VALUE_CHANGE, CMD_REPLY_MAIL) first switch to the
    /// write tab and then flush it. Any other id flushes whichever tab is current. For example, a
    /// CMD_LOAD_MAIL_BOX (1101) reply refreshes the open list tab.
    /// </summary>
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        int index = GetCurrentTabIndex();
        switch(args.Id)
        {
            case CMD_PVP_REPLY:
            case CMD_VALUE_CHANGE:
            case CMD_REPLY_MAIL:
                if (index != TAB_SEND)
                {
                    TabChangeValue(TAB_SEND, true);
                }
                allTabCtrls[TAB_SEND].FlushContent(this, args);
                break;
            default:
                // Each case flushes the controller at the current index; an index outside the four
                // tabs flushes nothing.
                switch (index)
                {
                    case TAB_ALL:
                        allTabCtrls[TAB_ALL].FlushContent(this, args);
                        break;
                    case TAB_PLAYER:
                        allTabCtrls[TAB_PLAYER].FlushContent(this, args);
                        break;
                    case TAB_SYSTEM:
                        allTabCtrls[TAB_SYSTEM].FlushContent(this, args);
                        break;
                    case TAB_SEND:
                        allTabCtrls[TAB_SEND].FlushContent(this, args);
                        break;
                }
                    break;
        }
    }
    
    public override void OnTabChanged(IUIObject uiObj)
    {
        base.OnTabChanged(uiObj);
        // Tab change events also fire for the tab being deselected; only the newly selected tab
        // triggers a request.
        if(!(uiObj as UIPanelTab).Value) {return;}
        
        // The list tabs request type 0 (all), 1 (system) or 2 (player), which matches their tab
        // constants. The write tab only refreshes locally and sends nothing.
        switch(GetTabIndexByUITab(uiObj as UIPanelTab))
        {
            case TAB_ALL:
                SendReceiveMailBox(0,0,ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId); // get all
                break;
            case TAB_PLAYER:
                SendReceiveMailBox(0,2,ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_SEND:
                ReloadContent(this,new ChangeUIEventArgs(CMD_VALUE_CHANGE,null,null));
                break;
            case TAB_SYSTEM:
                SendReceiveMailBox(0,1,ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
                break;
            default:
                break;
        }
    }

    // RESPONSE
    // main listener recive dispatch by cmd
    private void OnResponse(int cmd, UJObject param)
    {
        // A null reply shows an error naming the command and stops. Command ids not listed below
        // are ignored.
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class MailManagerPanelCtrl .cmd:" + cmd);
            return;
        }
        if (cmd == CMD_LOAD_MAIL_BOX) // read all
        {
            LoadReceiveMailBox(param,cmd);
        }
        else if (cmd == CMD_LOAD_MAIL_CONTENT) // read one
        {
            LoadContentMail(param,cmd);
        }
        else if (cmd == CMD_SEND_MAIL)
        {
            LoadSendMail(param,cmd);
        }
        else if (cmd == CMD_DELETE_MAIL)
        {
            LoadDeleteMail(param,cmd);
        }
        else if (cmd == CMD_REPLY_MAIL)
        {
            LoadReplyMail(param,cmd);
        }
        else if(cmd == CMD_GET_MAIL_ITEM)
        {
            LoadGetMailItem(param,cmd);
        }
        else if(cmd == CMD_INVITE_MAIL)
        {
            LoadInviteMailItem(param,cmd);
        }
    }
    
    public void SendLoadInviteMailItem(long mailId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("eid",mailId);
        client.SendRequest(CMD_INVITE_MAIL, param);
    }
    
    /// <summary>
    /// Unlike the other handlers it does not check for state -1. The message goes in Name and the
    /// state in Data, and the 1729 id makes ReloadContent refresh the current tab.
    /// </summary>
    private void LoadInviteMailItem(UJObject param,int cmd)
    {
        ChangeUIEventArgs arg = new ChangeUIEventArgs(cmd);
        arg.Name = param.GetUtfString("msg");
        arg.Data = param.GetInt("state");
        ReloadContent(this,arg);
    }
    
    public void SendLoadGetMailItem(long mailId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("id",mailId);
        client.SendRequest(CMD_GET_MAIL_ITEM,param);
    }
    
    private void LoadGetMailItem(UJObject param,int cmd)
    {
        // State -1 marks a failed request: the message is logged and shown, and nothing is
        // reloaded. The other Load* handlers follow the same rule.
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadGetMailItem : " + param.GetUtfString("msg"));
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        ChangeUIEventArgs arg = new ChangeUIEventArgs(cmd);
        arg.Name = param.GetUtfString("msg");
        ReloadContent(this,arg);
    }
    
    /// <summary>
    /// Requests one mail by id, with its type and city id; LoadContentMail handles the reply.
    /// </summary>
    public void SendLoadContentMail(long mailBoxId, int type, long cid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("id", mailBoxId);
        param.PutInt("type",type);
        param.PutLong("cid",cid);
        
        client.SendRequest(CMD_LOAD_MAIL_CONTENT, param);
    }
    
    private void LoadContentMail(UJObject param, int cmd)
    {
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadContentMail : " + param.GetUtfString("msg"));
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        MailContentData data = new MailContentData();
        data.LoadFromUJObject(param);
        
        ChangeUIEventArgs contextArgs = new ChangeUIEventArgs(cmd,data);
        
        ReloadContent(this,contextArgs);
    }
    
    /// <summary>
    /// Packs the ids into the "data" array. lastSendArgs.Boolean is true only when at least one id
    /// was given, though an empty array is still sent.
    /// </summary>
    public void SendDeleteMailPage(long[] ids)
    {
        UJObject param = UJObject.NewInstance();
        UJArray jsonArray = UJArray.NewInstance();
        foreach (long id in ids)
        {
            jsonArray.AddLong(id);
        }
        param.PutUJArray("data", jsonArray);
        
        lastSendArgs = new ChangeUIEventArgs(CMD_DELETE_MAIL);
        lastSendArgs.Boolean = ids.Length == 0 ? false : true;
        
        client.SendRequest(CMD_DELETE_MAIL, param);
    }
    
    public void SendReceiveMailBox(int page, int type,ChangeUIEventArgs args,long cid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutInt("page", page);
        param.PutInt("type", type);
        
        param.PutLong("cid",cid);
        
        lastSendArgs = args;
        
        client.SendRequest(CMD_LOAD_MAIL_BOX, param);
    }
    
    /// <summary>
    /// The "sentim" value is the current client time converted to server time.
    /// </summary>
    public void SendMailToUser(string toCityName,string title,string content,int type,long cid)
    {
        UJObject sendMailJson = UJObject.NewInstance();
        sendMailJson.PutUtfString("to", toCityName);
        sendMailJson.PutUtfString("sub", title);
        sendMailJson.PutUtfString("con", content);
        sendMailJson.PutInt("type",type);
        sendMailJson.PutLong("sentim", DateTimeUtil.ClientTimeToServerTime(UserManager.curTime));
        
        sendMailJson.PutLong("cid",cid);
        
        client.SendRequest(CMD_SEND_MAIL, sendMailJson);
    }
    
    private void LoadReceiveMailBox(UJObject param, int cmd)
    {
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadReceiveMailBox : " + param.GetUtfString("msg"));
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        MailReceiveBoxData receiveData = new MailReceiveBoxData();
        receiveData.LoadFromUJObject(param);
        
        ChangeUIEventArgs receiveArgs = new ChangeUIEventArgs(cmd,receiveData);
        
        ReloadContent(this,receiveArgs);
    }
    
    public void SendToReplyMail(long mailId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("id",mailId);
        client.SendRequest(CMD_REPLY_MAIL,param);
    }
    
    private void LoadSendMail(UJObject param, int cmd)
    {
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadSendMail : " + param.GetUtfString("msg"));
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // On success the message is shown, and once the tip box completes, OnLoadSendMail
        // refreshes the write tab.
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnLoadSendMail, this, ChangeUIEventArgs.Empty);
    }
    
    private void OnLoadSendMail(object sender,ChangeUIEventArgs args)
    {
        // Write Tab
        ReloadContent(this,new ChangeUIEventArgs(CMD_VALUE_CHANGE));
    }
    
    private void LoadDeleteMail(UJObject param, int cmd)
    {
        if (param.GetInt("state") == -1)
        {
            Debug.LogWarning("LoadDeleteMail : " + param.GetUtfString("msg"));
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // The tip box returns lastSendArgs on completion, so the reload carries the delete context
        // recorded at send time.
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"),OnCompleteLoadDeleteMail, this,lastSendArgs);
    }
    
    private void OnCompleteLoadDeleteMail(object sender,ChangeUIEventArgs args)
    {
        ReloadContent(this,args);
    }
    
    private void LoadReplyMail(UJObject param, int cmd)
    {
        if (param.GetInt("state") == -1)
        {
            // A failed reply is only logged; no tip box is shown.
            Debug.LogWarning("LoadReplyMail : " + param.GetUtfString("msg"));
            return;
        }
        
        MailSendData sendData = new MailSendData();
        sendData.LoadFromUJObject(param);
        
        ChangeUIEventArgs loadReplyArgs = new ChangeUIEventArgs(cmd, sendData);
        // ReloadContent would also switch to the write tab for CMD_REPLY_MAIL, so the tab is
        // already current when the reply data is flushed into it.
        TabChangeValue(TAB_SEND, true);// Write Mail
        ReloadContent(this, loadReplyArgs);
    }
    
    #endregion
}
