/*
 * Runs the full chat window, with world, league and private tabs, a scrolling message list, a
 * notice line, an input box and a "say" channel button. Opening through OpenSelf or a tab press
 * goes through ChangeTabLogic: it clears the list, moves the toggles, then has ReloadContent
 * refill the list from ChatListHolder's stored lists. While the panel is shown, ChangeContent is
 * subscribed to ChatListHolder and appends each incoming message that fits the current tab. The
 * say channel is held in channelArgs: SetChatSayIndex writes it, OnSubmitBtnPressed reads it to
 * build and send the message, and OnChatSelectChanged turns a click on another player's message
 * into a private-reply target. Scrolling to the end is put off to the next frame through the
 * needPostionScroll flag, which Update checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
public class ChatManagerPanelCtrl : AbstractBasePanelCtrl
{
    public UIButton exitButton;

    public CustomUIToggle[] tabBtns;

    public UITextField chatInputText;

    public UIButton submitBtn;

    public CustomUIToggle changeTabBtn;

    public CustomUIScrollList scrollList;

    public ChatNoticeCompCtrl chatNoticeCompCtrl;

    public GameObject chatItemPrefab;

    public const int BTN_TOGGLE_OFF = 0;

    public const int BTN_TOGGLE_ON = 1;

    public const int BTN_TOGGLE_CLOSE = 2;

    public const int TAB_INDEX_WORLD = 0;

    public const int TAB_INDEX_LEAGUE = 1;

    public const int TAB_INDEX_PRIVATE = 2;

    public const int ERROR_TAB_INDEX = -1;

    /// <summary>
    /// Cached in Awake from ChatListHolder.Instance; it supplies the per-tab message lists and the
    /// change event, and sends outgoing messages.
    /// </summary>
    private ChatListHolder chatListHolder;

    private ChangeChatTypePanelCtrl changeChatTypePanelCtrl;

    /// <summary>
    /// Set after items are added; Update consumes it once and starts PositionScrollList.
    /// </summary>
    private bool needPostionScroll;

    /// <summary>
    /// Current say channel: Id 0/1/2 is world/league/private, and for private Data holds a
    /// ChatMsgData with the target's name and uid.
    /// </summary>
    private ChangeUIEventArgs channelArgs = new ChangeUIEventArgs();

    public static ChatManagerPanelCtrl Instance()
    {
        // Searches the scene for an active instance, so it returns null when no such panel exists.
        return GameObject.FindObjectOfType(typeof(ChatManagerPanelCtrl)) as ChatManagerPanelCtrl;
    }
    protected override void Awake()
    {
        base.Awake();
        // The three lifecycle callbacks are bound to empty handlers.
        OnPanelCompleteBring = OnPanelCompleteBring1;
        OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
        OnPanelStartDismiss = OnPanelStartDismiss1;

        // Cached here because ShowPanel, HidePanel and OnDestroy use it, and all of them run after
        // Awake.
        chatListHolder = ChatListHolder.Instance;
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void Init()
    {
        exitButton.SetValueChangedDelegate(OnPressClose);
        for (int i = 0; i < tabBtns.Length; i++)
        {
            // Tab i takes its label from key "chat.tabname." + i and stores i in Data, which
            // OnTabSelectChanged casts back to the tab index.
            tabBtns[i].Text = I18NManager.Instance.GetProp("chat.tabname." + i);
            tabBtns[i].Data = i;
            tabBtns[i].SetValueChangedDelegate(OnTabSelectChanged);
        }
        submitBtn.Text = I18NManager.Instance.GetProp("chat.btn.submit");
        submitBtn.SetValueChangedDelegate(OnSubmitBtnPressed);

        changeChatTypePanelCtrl = ChangeChatTypePanelCtrl.Instance();
        changeTabBtn.SetValueChangedDelegate(OnChangeSayChannelBtnPressed);

        chatInputText.SetCommitDelegate(OnChatInputCommit);
    }

    public void OnChatInputCommit(IKeyFocusable control)
    {
        // Removes every newline, then cuts the text to its first 300 characters; a 350-character
        // entry keeps characters 0 to 299, and a 120-character entry is kept whole.
        StringBuilder sb = new StringBuilder(control.Content);
        sb = sb.Replace("\n", string.Empty);
        chatInputText.Text = sb.ToString(0, sb.Length > 300 ? 300 : sb.Length);
    }

    void OnSubmitBtnPressed(IUIObject uiObj)
    {
        if (chatInputText.Text.Length == 0)
        {
            return;
        }

        // Say index 0, 1 or 2 maps to channel 1, 2 or 3; any other index throws.
        int chatSayIndex = channelArgs.Id;

        // A league message is dropped without feedback when the player has no league.
        if (chatSayIndex == 1 && !UserManager.Instance.playerInfo.HasLeague())
        {
            return;
        }
        int channel;
        var data = new ChatMsgData();
        switch (chatSayIndex)
        {
            case 0:
                {
                    channel = 1;
                    data.FromUid = UserManager.Instance.playerInfo.CityId;
                    data.FromUserName = UserManager.Instance.playerInfo.Name;
                } break;
            case 1:
                {
                    channel = 2;
                    data.FromUid = UserManager.Instance.playerInfo.CityId;
                    data.FromUserName = UserManager.Instance.playerInfo.Name;
                    data.ToLid = UserManager.Instance.playerInfo.LeagueId;
                } break;
            case 2:
                {
                    channel = 3;
                    // A private message needs the target stored by SetChatSayIndex; without it
                    // nothing is sent and the input is kept.
                    var chatMsgData = channelArgs.Data as ChatMsgData;
                    if (chatMsgData == null)
                    {
                        Debug.Log("channelArgs.Data  == null");
                        return;
                    }
                    data.ToUserName = chatMsgData.ToUserName;
                    data.ToUid = chatMsgData.ToUid;
                    data.FromUid = UserManager.Instance.playerInfo.CityId;
                    data.FromUserName = UserManager.Instance.playerInfo.Name;
                } break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        data.Channel = channel;
        data.Content = chatInputText.Text;
        data.MsgType = 1;
        data.SendTime = (long)(UserManager.curTime);

        // After sending, the message is also added to the matching local list with the fire flag
        // true, so an open matching tab can show the player's own message through ChangeContent.
        chatListHolder.SendLoadMessageChat(data);
        switch (channel)
        {
            case 1:
                chatListHolder.AddWorldChatFireEvent(1, data, true);
                break;
            case 2:
                chatListHolder.AddLeagueChatFireEvent(2, data, true);
                break;
            case 3:
                chatListHolder.AddPrivateChatFireEvent(3, data, true);
                break;
        }
        // The input is cleared only on a successful send; each early return above leaves the text
        // in place.
        chatInputText.Text = string.Empty;
    }

    /// <summary>
    /// Builds a private-channel message from the current player to the given target, stamped with
    /// UserManager.curTime.
    /// </summary>
    private ChatMsgData CreateChatPrivateSendSelfShowMsg(string toUserName, long toUid, string content)
    {
        return new ChatMsgData
        {
            Channel = 3,
            Content = content,
            FromUid = UserManager.Instance.playerInfo.CityId,
            FromUserName = UserManager.Instance.playerInfo.Name,
            MsgType = 1,
            SendTime = (long)(UserManager.curTime),
            ToUid = toUid,
            ToUserName = toUserName
        };
    }

    /// <summary>
    /// Fills the list for tab args.Id, but only when that tab is the one currently toggled on, so
    /// ChangeTab must have run first. It does not clear the list itself; ChangeTabLogic clears it
    /// beforehand through ReleaseLastPage.
    /// </summary>
    public void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        if (GetSelectTab() != args.Id)
        {
            return;
        }
        changeTabBtn.Data = new ChangeUIEventArgs();
        List<ChatMsgData> datas;
        var data = new ChangeUIEventArgs();
        // The notice line is refreshed from the holder's last notice message each time a tab is
        // loaded; a null message shows the "no content" text.
        data.Data = chatListHolder.ChatLastNoticeMsg;
        chatNoticeCompCtrl.FlushContent(this, data);
        switch (args.Id)
        {
            case 0:
                {
                    // For the world tab only, FirstRunAddCashInfo is called before WorldList is
                    // read.
                    chatListHolder.FirstRunAddCashInfo();
                    datas = chatListHolder.WorldList;
                } break;
            case 1:
                {
                    datas = chatListHolder.LeagueList;
                } break;
            case 2:
                {
                    datas = chatListHolder.PrivateList;
                } break;
            default:
                throw new System.ArgumentOutOfRangeException("no tab index with :" + args.Id);
        }
        for (int i = 0; i < datas.Count; i++)
        {
            // Stored messages are numbered 0, 1, 2, … in list order, and that number goes into the
            // item's name and args.Id.
            var obj = CreateListItem(datas[i], i);
            scrollList.AddItem(obj);
        }

        int num = 0;
        // Clears the input text.
        chatInputText.SetInputText(string.Empty, ref num);
        needPostionScroll = true;
    }

    IEnumerator PositionScrollList()
    {
        // Waits one frame so the scroll happens after the items added this frame, then moves to
        // position 1.
        yield return null;
        scrollList.ScrollListTo(1);
    }

    void Update()
    {
        if (needPostionScroll)
        {
            StartCoroutine(PositionScrollList());
            needPostionScroll = false;
        }
    }

    private void OnChatSelectChanged(IUIObject uiObj)
    {
        // A chat item's Data is its ChatItemCtrl, linked up through the SendDelegate set in
        // CreateListItem.
        ChatItemCtrl chatItemCtrl = ((IEZDragDrop)uiObj).Data as ChatItemCtrl;
        ChatMsgData chatMsgData = chatItemCtrl.MsgData;
        var data = new ChatMsgData();
        switch (chatMsgData.Channel)
        {
            // World messages with MsgType 3 or 4, the player's own messages, and all league
            // messages are ignored; a world or private message from another player makes its
            // sender the private reply target.
            case 1:
                switch (chatMsgData.MsgType)
                {
                    case 3:
                    case 4:
                        return;
                    default:
                        if (UserManager.Instance.playerInfo.CityId == chatMsgData.FromUid)
                        {
                            return;
                        }
                        data.ToUserName = chatMsgData.FromUserName;
                        data.ToUid = chatMsgData.FromUid;
                        break;
                }
                break;
            case 2:
                return;
            case 3:
                if (UserManager.Instance.playerInfo.CityId == chatMsgData.FromUid)
                {
                    return;
                }
                data.ToUserName = chatMsgData.FromUserName;
                data.ToUid = chatMsgData.FromUid;
                break;
        }
        data.MsgType = 1;
        data.Channel = 3;
        // Only channels 1 to 3 reach this point with a target set, and all three switch the say
        // channel to private; any other channel leaves the say channel unchanged.
        switch (chatMsgData.Channel)
        {
            case 1: SetChatSayIndex(2, data); break;
            case 2: SetChatSayIndex(2, data); break;
            case 3: SetChatSayIndex(2, data); break;
        }
    }

    public void ChangeContent(object sender, ChangeUIEventArgs args)
    {
        int select = GetSelectTab();

        if (select == ERROR_TAB_INDEX)
        {
            Debug.LogError("ChangeContent : ERROR_TAB_INDEX");
            return;
        }
        GameObject obj;
        bool flag = false;

        // World tab accepts every message, league tab only args.Id 2, private tab only args.Id 3.
        switch (select)
        {
            case 0:
                {
                    flag = true;
                } break;
            case 1:
                {
                    if (args.Id == 2)
                    {
                        flag = true;
                    }
                } break;
            case 2:
                {
                    if (args.Id == 3)
                    {
                        flag = true;
                    }
                } break;
        }
        ChatMsgData data = args.Data as ChatMsgData;
        if (flag)
        {
            // Keeps the list at 30 items at most: at 30 the oldest (index 0) is removed, leaving
            // 29, then the new one makes 30 again.
            if (scrollList.Count > 29)
            {
                scrollList.RemoveItem(0, true);
            }
            // The index passed for the name is Count + 1, taken after any removal.
            obj = CreateListItem(data, scrollList.Count + 1);
            scrollList.AddItem(obj);
            needPostionScroll = true;
        }
    }

    private GameObject CreateListItem(ChatMsgData data, int count)
    {
        // Each item gets its message, the player's CityId under "userid" and OnChatSelectChanged
        // as its press handler.
        GameObject obj = Instantiate(chatItemPrefab) as GameObject;
        obj.name = "item- " + data.FromUid + " - " + count;
        ChatItemCtrl chatItem = obj.GetComponent<ChatItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        args.Id = count;
        args.Attachment = new Dictionary<string, object>();
        args.Attachment["userid"] = UserManager.Instance.playerInfo.CityId;
        args.SendDelegate = OnChatSelectChanged;
        chatItem.InitItem(this, args);
        return obj;
    }

    void OnPanelCompleteBring1()
    {
    }

    void OnPanelStartDismiss1()
    {
    }

    void OnPanelCompleteDismiss1()
    {
    }

    void OnPressClose(IUIObject obj)
    {
        HidePanel();
        // Closing the full window opens the last-message panel in its place.
        ResourceLoader.Instance.GetObjectOf<ChatLastMsgPanelCtrl>().OpenSelf();
    }

    public override void ShowPanel()
    {
        // ChangeContent is subscribed only while the panel is shown; HidePanel and OnDestroy
        // unsubscribe it, so messages that arrive while hidden appear only on the next
        // ReloadContent.
        chatListHolder.AddChangeShowUIEventHandler(ChangeContent);
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
        chatListHolder.RemoveChangeShowUIEventHandler(ChangeContent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        chatListHolder.RemoveChangeShowUIEventHandler(ChangeContent);
    }

    void OnChangeSayChannelBtnPressed(IUIObject uiObj)
    {
        // Flips the button between toggle states 0 and 1, then opens the channel-choice panel,
        // passing this panel to it.
        changeTabBtn.SetToggleState(changeTabBtn.StateNum == 0 ? 1 : 0, true);
        changeChatTypePanelCtrl.OpenSelf(this);
    }

    private void SetLeagueTabControll()
    {
        // The tab's delegate is taken off while its enabled state is set, then put back.
        tabBtns[1].RemoveValueChangedDelegate(OnTabSelectChanged);
        tabBtns[1].controlIsEnabled = UserManager.Instance.playerInfo.HasLeague();
        tabBtns[1].SetValueChangedDelegate(OnTabSelectChanged);
    }

    /// <summary>
    /// msgData is not used; switching to the world or alliance tab resets the say channel with no
    /// private target, while the private tab keeps the current say channel.
    /// </summary>
    public void OpenSelf(int tabIndex, ChatMsgData msgData)
    {
        if (tabIndex != GetSelectTab() && tabIndex != TAB_INDEX_PRIVATE)
        {
            SetChatSayIndex(tabIndex, null);
        }
        // The league tab can be used only while the player has a league.
        tabBtns[1].controlIsEnabled = UserManager.Instance.playerInfo.HasLeague();
        ChangeTabLogic(tabIndex, true);

        ShowPanel();
    }

    /// <summary>
    /// Index 0 or 1 labels the say button from key "chat.say." + index; index 2 labels it with
    /// msgData.ToUserName, so msgData must not be null there. Other values only update channelArgs.
    /// </summary>
    public void SetChatSayIndex(int sayIndex, ChatMsgData msgData)
    {
        switch (sayIndex)
        {
            case 0:
            case 1:
                changeTabBtn.Text = I18NManager.Instance.GetProp("chat.say." + sayIndex);
                break;
            case 2:
                changeTabBtn.Text = msgData.ToUserName;
                break;
        }
        channelArgs.Id = sayIndex;
        channelArgs.Data = msgData;
    }

    /// <summary>
    /// Returns the first tab whose state is 1 (on), or -1 when none is on.
    /// </summary>
    private int GetSelectTab()
    {
        for (int i = 0; i < tabBtns.Length; i++)
        {
            int index = tabBtns[i].StateNum;
            switch (index)
            {
                case 1: return i;
                default:
                    break;
            }
        }
        return ERROR_TAB_INDEX;
    }

    void OnTabSelectChanged(IUIObject uiObj)
    {
        int selectIndex = (int)((IEZDragDrop)uiObj).Data;
        // Pressing the tab that is already on does nothing.
        if (tabBtns[selectIndex].StateNum == 1)
        {
            return;
        }
        // World and league tabs reset the say channel to match; the private tab keeps the current
        // private target.
        switch (selectIndex)
        {
            case 0:
            case 1:
                SetChatSayIndex(selectIndex, null);
                break;
        }
        ChangeTabLogic(selectIndex, true);
    }
    /// <summary>
    /// 切换前的操作放在这里
    /// </summary>
    private void ChangeTabLogic(int targetTabIndex, bool force)
    {
        // The previous tab is read before ChangeTab moves the toggles; its list is cleared only
        // when some tab was on.
        int lastTabIndex = GetSelectTab();
        switch (lastTabIndex)
        {
            case ERROR_TAB_INDEX:
                break;
            default:
                ReleaseLastPage(lastTabIndex);
                break;
        }
        ChangeTab(targetTabIndex, lastTabIndex, true);
        // If the target tab is in the closed state, ChangeTab leaves it off, so ReloadContent
        // finds a different selected tab and returns, leaving the list empty.
        ReloadContent(this, new ChangeUIEventArgs(targetTabIndex));
    }
    public void ChangeTab(int targetTabIndex, int lastTabIndex, bool force)
    {
        for (int i = 0; i < tabBtns.Length; i++)
        {
            // Tabs in state 2 (closed) are never switched on or off here.
            if(tabBtns[i].StateNum == BTN_TOGGLE_CLOSE)
            {
                continue;
            }

            if (targetTabIndex == i)
            {
                tabBtns[i].SetToggleState(1, force);
            }
            else
            {
                tabBtns[i].SetToggleState(0, force);
            }
        }
    }

    private void ReleaseLastPage(int tabIndex)
    {
        scrollList.ClearList(true);
    }
}
