/*
 * Lets the player pick a chat channel (world, league or private) and reports the choice to the
 * ChatManagerPanelCtrl given to OpenSelf. Init wires the three channel buttons and the mask
 * button. The world and league buttons report an index at once. The private button opens
 * ChatInputDialogCtrl and waits for its callbacks to deliver a checked player, then reports index
 * 2 with a prepared ChatMsgData. Each choice, and a press on the mask, dismisses the sub panels;
 * the end of their Dismiss Back transition hides the whole panel, and its completed dismissal
 * flips the owner's changeTabBtn toggle.
 */
using System;
using UnityEngine;

public class ChangeChatTypePanelCtrl : AbstractBasePanelCtrl
{
    //################################ field ################################

    public UIPanelBase mainPanel;
    /// <summary>
    /// Sub panels animated in after the main panel has come in, and animated out before it hides.
    /// Only index 0 carries the transition callback.
    /// </summary>
    public UIPanelBase[] changePanels;
    /// <summary>
    /// Must hold at least three buttons in world, league, private order, because Init indexes 0, 1
    /// and 2 directly.
    /// </summary>
    public UIButton[] changePanelBtns;
    public UIButton maskBtn;

    /// <summary>
    /// Set only by OpenSelf. Every button handler and the dismiss callback dereference it, so
    /// OpenSelf must run before the panel is used.
    /// </summary>
    private ChatManagerPanelCtrl chatManagerPanelCtrl;

    //################################ method ################################

    public static ChangeChatTypePanelCtrl Instance()
    {
        return ResourceLoader.Instance.GetObjectOf<ChangeChatTypePanelCtrl>();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Init()
    {
        base.Init();

        this.OnPanelCompleteBring = this.OnPanelCompleteBring1;
        this.OnPanelStartBring = this.OnPanelStartBring1;
        this.OnPanelStartDismiss = this.OnPanelStartDismiss1;
        this.OnPanelCompleteDismiss = this.OnPanelCompleteDismiss1;

        maskBtn.SetValueChangedDelegate(this.OnMaskBtnPressed);

        for (int i = 0; i < changePanelBtns.Length; i++)
        {
            // Labels come from the keys chat.say.0, chat.say.1 and so on, one per button index.
            changePanelBtns[i].Text = I18NManager.Instance.GetProp("chat.say." + i);
        }

        changePanelBtns[0].SetValueChangedDelegate(this.OnWorldBtnPressed);
        changePanelBtns[1].SetValueChangedDelegate(this.OnLeagueBtnPressed);
        changePanelBtns[1].controlIsEnabled = false;//\\盟地聊天关闭
        changePanelBtns[2].SetValueChangedDelegate(this.OnPrivateBtnPressed);
    }

    private void OnPrivateBtnPressed(IUIObject uiObj)
    {
        ChatInputDialogCtrl ctrl = ChatInputDialogCtrl.Instance();
        // The null content makes the dialog's field start empty, and the last argument caps the
        // typed name at 10 characters on commit. The separate empty ChangeUIEventArgs passed as
        // attribute is handed back on every callback, so it carries state from one callback to the
        // next.
        ChangeUIEventArgs args = ctrl.CreateChatInputData(null, I18NManager.Instance.GetProp("chat.input.dialog.leftbtn"), I18NManager.Instance.GetProp("chat.input.dialog.rightbtn"),
                                                        I18NManager.Instance.GetProp("chat.input.dialog.tip"), 10);
        ctrl.ShowPanel(this, this.InputCallBack, new ChangeUIEventArgs(), args);
    }

    /// <summary>
    /// Runs on each dialog event. A found player arrives as CB_USER_EXIST: its data goes into attr
    /// and attr.Boolean is set, and the dialog closes but keeps the callback. CB_COMPLETE_DISMISS
    /// therefore still arrives here, and only then is index 2 sent. The right button clears
    /// attr.Boolean, so that dismissal reports nothing.
    /// </summary>
    public void InputCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = false;
        destoryCallBack = false;
        switch (callBackCMD)
        {
            case ChatInputDialogCtrl.CB_RIGTH_BTN:
                {
                    closePanel = true;
                    destoryCallBack = false;
                    attr.Boolean = false;
                } break;
            case ChatInputDialogCtrl.CB_COMPLETE_DISMISS:
                {
                    destoryCallBack = true;
                    //判断是否是attr.Data中的boolean值
                    if (attr.Boolean)//\\说明外界已经收到了检查后的玩家信息
                    {
                        // attr.Data was filled from the dialog's lookup in the CB_USER_EXIST
                        // branch. The sender is the local player; the receiver's CityId and
                        // CityName come from the found player.
                        PlayerDetailData toPlayerData = attr.Data as PlayerDetailData;
                        ChatMsgData msgData = new ChatMsgData();
                        msgData.FromUserName = UserManager.Instance.playerInfo.Name;
                        msgData.FromUid = UserManager.Instance.playerInfo.CityId;
                        msgData.ToUid = toPlayerData.CityId;
                        msgData.ToUserName = toPlayerData.CityName;
                        // MsgType 1 is the only type ChatItemCtrl makes clickable when the message
                        // comes from another user.
                        msgData.MsgType = 1;
                        msgData.Channel = 3;
                        chatManagerPanelCtrl.SetChatSayIndex(2, msgData);
                        this.DoDisMissChangePanelLogic();
                    }
                } break;
            case ChatInputDialogCtrl.CB_USER_EXIST:
                {
                    attr.Data = args.Data;
                    attr.Boolean = true;
                    closePanel = true;
                    destoryCallBack = false;
                } break;
            case ChatInputDialogCtrl.CB_LEFT_BTN:
            case ChatInputDialogCtrl.CB_START_BRING:
            case ChatInputDialogCtrl.CB_START_DISMISS:
            case ChatInputDialogCtrl.CB_USER_NO_EXIST:
                break;
        }
    }

    private void OnLeagueBtnPressed(IUIObject uiObj)
    {
        chatManagerPanelCtrl.SetChatSayIndex(1,null);
        this.DoDisMissChangePanelLogic();
    }

    private void OnWorldBtnPressed(IUIObject uiObj)
    {
        //点击世界按钮逻辑
        chatManagerPanelCtrl.SetChatSayIndex(0,null);
        //点击后隐藏
        this.DoDisMissChangePanelLogic();
    }

    private void OnMaskBtnPressed(IUIObject uiObj)
    {
        //点击空白区域
        this.DoDisMissChangePanelLogic();
    }

    private void DoDisMissChangePanelLogic()
    {
        // Only the first sub panel gets the temporary callback, so hiding follows its transition
        // alone.
        changePanels[0].AddTempTransitionDelegate(this.OnChangePanelsTransitionComplete);

        for (int i = 0; i < changePanels.Length; i++)
        {
            changePanels[i].StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        }

    }

    /// <summary>
    /// Hides the whole panel when the first sub panel reports its Dismiss Back transition. Any
    /// other transition re-registers this handler so that the end of the dismissal is still caught.
    /// </summary>
    public void OnChangePanelsTransitionComplete(UIPanelBase panel, EZTransition transition)
    {

        switch (transition.name)
        {
            case "Dismiss Back":
                {
                    this.HidePanel();

                } break;
            default:
                {
                    changePanels[0].AddTempTransitionDelegate(this.OnChangePanelsTransitionComplete);
                } break;
        }
    }

    /// <summary>
    /// Sub panels slide in only after the main panel has finished coming in.
    /// </summary>
    private void OnPanelCompleteBring1()
    {
        for (int i = 0; i < changePanels.Length; i++)
        {
            changePanels[i].StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
    }
    private void OnPanelStartBring1()
    {

    }
    private void OnPanelStartDismiss1()
    {

    }

    //\\整个面板的隐藏动画
    private void OnPanelCompleteDismiss1()
    {
        // Flips the owner's toggle between states 0 and 1: state 0 becomes 1, and any other state
        // becomes 0.
        CustomUIToggle toggle = chatManagerPanelCtrl.changeTabBtn;

        int indexClick;
        if (chatManagerPanelCtrl.changeTabBtn.StateNum == 0)
        {
            indexClick = 1;
        }
        else
        {
            indexClick = 0;
        }                                                                                                                                                                                                 
        
        toggle.SetToggleState(indexClick, true);
    }

    protected override UIPanelBase GetBasePanel()
    {

        return mainPanel;
    }

    public void OpenSelf(ChatManagerPanelCtrl chatManagerPanelCtrl)
    {
        
        // Stored before ShowPanel so that the transition and button callbacks can reach the owner.
        this.chatManagerPanelCtrl = chatManagerPanelCtrl;

        this.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }
}
