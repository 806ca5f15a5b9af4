/*
 * Shows a one-field text dialog with optional left and right buttons and turns its events into
 * calls to a callback supplied by the caller. The caller builds content with CreateChatInputData
 * and passes it to ShowPanel together with a callback and an attribute object. Panel transitions,
 * button presses and lookup results are reported through QuickCallBack with a CB_ code, and the
 * callback's out flags decide whether the callback is dropped and whether the panel hides. The
 * left button sends a player lookup over the shared NetClient; the reply comes back through
 * OnResponse and is reported as CB_USER_EXIST or CB_USER_NO_EXIST.
 */
using System.Collections.Generic;
using SelveLix.Data;
using SelveLix;
using UnityEngine;
public class ChatInputDialogCtrl : AbstractBasePanelCtrl
{

    //################################ key-value ################################
    public const int CMD_USER_INFO = 201;//\\请求玩家信息

    public const string KEY_TIP_MESSAGE = "tip";                       //\\提示消息
    public const string KEY_LEFT_BTN = "left";                         //\\确认按钮
    public const string KEY_RIGHT_BTN = "right";                       //\\退出按钮
    public const string KEY_DEFAULT_CONTENT = "content";               //\\显示内容

    public const int CB_LEFT_BTN = 1;                                   //\\左侧按钮的按下
    public const int CB_RIGTH_BTN = 2;                                  //\\右侧按钮的按下
    public const int CB_START_BRING = 3;                                //\\开始显示动画
    public const int CB_START_DISMISS = 4;                              //\\开始隐藏动画
    public const int CB_COMPLETE_BRING = 5;                             //\\结束显示动画
    public const int CB_COMPLETE_DISMISS = 6;                           //\\结束隐藏动画

    public const int CB_USER_EXIST = 7;                                 //\\玩家搜索存在
    public const int CB_USER_NO_EXIST = 8;                              //\\玩家搜索不存在
    //################################ field ################################
    public SpriteText tipText;
    public UIButton leftBtn;
    public UIButton rightBtn;
    public UITextField textField;

    /// <summary>
    /// Set from args.Id in LoadContent and reset to 0 when the dialog finishes dismissing.
    /// </summary>
    private int maxLength;                                       //\\可输入的最大长度

    /// <summary>
    /// callback, sender and attribute hold one caller's session. It lasts from ShowPanel until a
    /// callback asks to drop it or the dismissal completes.
    /// </summary>
    private Util.ChangeUIEventCallBack callback;
    private object sender;
    private ChangeUIEventArgs attribute;
    private SelveLix.NetClient client;
    //################################ method ################################

    protected override void Awake()
    {
        base.Awake();

        client = SelveLixManager.Instance.Client;
        // The listener stays registered for the object's lifetime, so every response on the shared
        // client passes through OnResponse.
        client.AddResponseListener(this.OnResponse);
    }

    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            return;
        }

        switch (cmd)
        {
            case CMD_USER_INFO:
                {
                    this.LoadUserInfo(cmd, param);
                } break;
        }
    }

    private void LoadUserInfo(int cmd, UJObject param)
    {
        // Only replies carrying sid 1, the value OnLeftBtn sends, count as this dialog's lookup.
        // Other command 201 replies are ignored.
        int sid = param.GetInt("sid");

        if (sid != 1)
        {
            return;
        }
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            //\\玩家不存在
            this.QuickCallBack(CB_USER_NO_EXIST, this, null);
            return;
        }

        // A success reply without a data object reports nothing, so the caller receives neither
        // exist nor not-exist.
        UJObject ji = param.GetUJObject("data");

        if (ji != null)
        {
            PlayerDetailData form = new PlayerDetailData();
            form.LoadFromUJObject(ji);

            ChangeUIEventArgs args = new ChangeUIEventArgs();
            args.Data = form;
            this.QuickCallBack(CB_USER_EXIST, this, args);
        }
    }

    //\\发送查询请求
    private void SendLoadUserInfo(string userName, long cid, int sid)
    {
        // Request body for command 201: the typed name, the asking player's city id, and the sid
        // that the reply echoes back.
        UJObject ret = UJObject.NewInstance();
        ret.PutUtfString("name", userName);
        ret.PutLong("cid", cid);
        ret.PutInt("sid", sid);
        client.SendRequest(CMD_USER_INFO, ret);
    }


    public static ChatInputDialogCtrl Instance()
    {
        return ResourceLoader.Instance.GetObjectOf<ChatInputDialogCtrl>();
    }

    private bool IsHideLeftBtn()
    {
        return IsHideTransform(leftBtn.transform);
    }

    private void HideLeftBtn(bool hide)
    {
        HideTransform(leftBtn.transform, hide);
    }

    private bool IsHideRightBtn()
    {
        return IsHideTransform(rightBtn.transform);
    }

    private void HideRightBtn(bool hide)
    {
        HideTransform(rightBtn.transform, hide);
    }

    public override void Init()
    {
        // Each panel transition is forwarded to the caller under its CB_ code.
        OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
        OnPanelStartBring = OnPanelStartBring1;
        OnPanelStartDismiss = OnPanelStartDismiss1;
        OnPanelCompleteBring = OnPanelCompleteBring1;

        textField.SetCommitDelegate(this.OnInputCommit);
        leftBtn.SetValueChangedDelegate(this.OnLeftBtn);
        rightBtn.SetValueChangedDelegate(this.OnRightBtn);
    }


    private void OnPanelStartBring1()
    {
        QuickCallBack(CB_START_BRING, sender, null);
    }

    private void OnPanelStartDismiss1()
    {
        QuickCallBack(CB_START_DISMISS, sender, null);
    }

    private void OnPanelCompleteBring1()
    {
        QuickCallBack(CB_COMPLETE_BRING, sender, null);
    }

    /// <summary>
    /// The end of the dismissal goes straight to the callback rather than through QuickCallBack.
    /// Its out flags are therefore ignored and the session is always cleared here. The stored
    /// attribute is passed, so anything the caller saved in it is still available.
    /// </summary>
    private void OnPanelCompleteDismiss1()
    {
        if (callback != null)
        {
            bool a, c;
            callback(CB_COMPLETE_DISMISS, sender, null, out a, out c, attribute);
        }
        this.sender = null;
        this.callback = null;
        this.attribute = null;
        this.maxLength = 0;
    }

    /// <summary>
    /// Packs the dialog setup into one args object: the four strings go into Attachment under the
    /// KEY_ constants and the length cap goes into Id. A null button name hides that button, and
    /// null content leaves the field empty.
    /// </summary>
    public ChangeUIEventArgs CreateChatInputData(string inputContent, string leftBtnName, string rightBtnName, string tipMessage, int length)
    {
        ChangeUIEventArgs attr = new ChangeUIEventArgs();
        attr.Attachment = new Dictionary<string, object>();
        attr.Attachment[KEY_TIP_MESSAGE] = tipMessage;
        attr.Attachment[KEY_LEFT_BTN] = leftBtnName;
        attr.Attachment[KEY_RIGHT_BTN] = rightBtnName;
        attr.Attachment[KEY_DEFAULT_CONTENT] = inputContent;
        attr.Id = length;
        return attr;
    }

    /// <summary>
    /// Indexes Attachment directly, so args must contain all four KEY_ entries, which
    /// CreateChatInputData always writes. A missing key throws.
    /// </summary>
    private void LoadContent(object sender, ChangeUIEventArgs args)
    {
        //输入框默认打开
        string content = args.Attachment[KEY_DEFAULT_CONTENT] as string;
        textField.Text = (content == null) ? string.Empty : content;
        //提示信息
        string message = args.Attachment[KEY_TIP_MESSAGE] as string;
        tipText.Text = (message == null) ? string.Empty : message;
        //长度
        maxLength = args.Id;
        //左侧按钮的文本显示
        string leftBtnText = args.Attachment[KEY_LEFT_BTN] as string;
        if (leftBtnText == null)
        {
            this.HideLeftBtn(true);
        }
        else
        {
            this.HideLeftBtn(false);
            leftBtn.Text = leftBtnText;
        }
        //右侧按钮的文本显示
        string rightBtnText = args.Attachment[KEY_RIGHT_BTN] as string;
        if (rightBtnText == null)
        {
            this.HideRightBtn(true);
        }
        else
        {
            this.HideRightBtn(false);
            rightBtn.Text = rightBtnText;
        }
        // The panel is shown only after every field and button has been set.
        this.ShowPanel();
    }

    /// <summary>
    /// The session is stored before LoadContent, because LoadContent ends with ShowPanel, whose
    /// transition callbacks report through the stored callback.
    /// </summary>
    public void ShowPanel(object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args)
    {
        this.callback = callback;
        this.sender = sender;
        this.attribute = attribute;
        this.LoadContent(sender, args);
    }

    /// <summary>
    /// Reports one event to the caller. The first out flag drops the stored callback and attribute,
    /// so later events, including CB_COMPLETE_DISMISS, are not delivered. The second flag hides the
    /// panel. The drop happens before the hide.
    /// </summary>
    private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args)
    {
        if (callback == null)
        {
            return;
        }

        bool a, c;
        this.callback(callBackCMD, sender, args, out c, out a, attribute);

        if (c)
        {
            callback = null;
            sender = null;
            this.attribute = null;
        }

        if (a)
        {
            this.HidePanel();
        }
    }

    private void OnInputCommit(IKeyFocusable control)
    {
        string str = control.Content;
        // Cuts the text to maxLength on commit. With maxLength 10, a 14-character entry keeps its
        // first 10 characters.
        if (str.Length > maxLength)
        {
            textField.Text = str.Substring(0, maxLength);
        }
    }
    //点击左侧按钮后发送查询信息
    private void OnLeftBtn(IUIObject uiObj)
    {
        string str = textField.Text;

        // A lookup of the player's own name is refused with a tip, and no request is sent.
        if (str.Equals(UserManager.Instance.playerInfo.Name))
        {
           TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("chat.input.samename.tip"));
            return;
        }

        // sid 1 matches the filter in LoadUserInfo.
        this.SendLoadUserInfo(str, UserManager.Instance.playerInfo.CityId, 1);
    }

    private void OnRightBtn(IUIObject uiObj)
    {
        // The right button hands the callback a fresh, empty args object.
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        QuickCallBack(CB_RIGTH_BTN, sender, args);
    }


    protected override UIPanelBase GetBasePanel()
    {
        // The panel is the UIPanelBase on this object's first child.
        return transform.GetChild(0).transform.GetComponent<UIPanelBase>();
    }
}
