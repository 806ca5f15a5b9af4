/*
 * Fills one chat list row from a ChatMsgData. It picks a type icon, a time label and a
 * color-tagged line of text according to the channel and message type. It then grows the
 * background and shifts the content and divider to fit the number of wrapped lines. Rows for type
 * 1 messages from other users get the press delegate passed in by the list. The row stores itself
 * on the background button so that delegate can read MsgData.
 */
using System.Text;
using UnityEngine;
using SelveLix.Data;
using SelveLix;

public class ChatItemCtrl : AbstractCommonListItemCtrl
{
    //################################ field ################################
    private const int BACKGROUND_HEIGHT = 23;   //\\一行背景的高度
    private const int LINE_COUNT_2_OFFSET = 10;

    public SpriteText context;                      
    public SpriteText timeText;
    
    public UIButton backGround;
    public SimpleSprite chatType;
    public Transform backMover;
    public Transform contentMover;
    public Transform lineMover;

    private EZValueChangedDelegate OnBtnPressedFunction;
    private ChatMsgData msgData;

    //################################ method ################################

    public ChatMsgData MsgData
    {
        get
        {
            return this.msgData;
        }
    }

    /// <summary>
    /// args.Data must be a ChatMsgData and args.SendDelegate the press handler. args.Attachment
    /// must hold the local user id under userid as a boxed long, because it is cast directly.
    /// </summary>
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        this.msgData = args.Data as ChatMsgData;

        OnBtnPressedFunction = args.SendDelegate as EZValueChangedDelegate;

        backGround.Data = this;
        //判断频道的类型
        StringBuilder str = new StringBuilder();
        //改变背景图的布局
        Vector3 v3;
        int offsetHight;
        int displayLine;

        // Channel 1 with type 3 or 5, and channel 3 with type 3, show the content alone with icon
        // 2 and no time. Channel 2, and any other type in channels 1 and 3, prefix a sender phrase
        // and show the time. Any other channel leaves the text empty.
        switch (msgData.Channel)
        {
            case 1:
                {
                    switch (msgData.MsgType)
                    {
                        case 3:
                        case 5:
                            {
                                this.SetChatType(2);
                                timeText.Text = string.Empty;
                                str.Append("[#6da54a]" + msgData.Content);
                            } break;
                        default:
                            {
                                this.SetChatType(1);
                                this.UpdateTime("[#ca794c]");

                                // Own messages show the localized key for "I" in place of the
                                // sender's name.
                                if (msgData.FromUid == UserManager.Instance.playerInfo.CityId)
                                {
                                    str.Append("[#ca794c]").Append(I18NManager.Instance.GetProp("chat.item.char.i")).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(msgData.Content);
                                }
                                else
                                {
                                    str.Append("[#ca794c]").Append(msgData.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(msgData.Content);
                                }
                            } break;
                    }
                } break;
            case 2:
                {
                    this.SetChatType(5);
                    this.UpdateTime("[#4d98d2]");
                    str.Append("[#4d98d2]").Append(msgData.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(msgData.Content);
                } break;
            case 3:
                {
                    switch (msgData.MsgType)
                    {
                        case 3:
                            {
                                this.SetChatType(2);
                                timeText.Text = string.Empty;
                                str.Append("[#6da54a]" + msgData.Content);
                            } break;
                        default:
                            {
                                this.SetChatType(4);
                                this.UpdateTime("[#8663b4]");
                                if (msgData.FromUid == UserManager.Instance.playerInfo.CityId)
                                {
                                    // Own messages here name the receiver. Messages from others
                                    // name the sender, followed by the key for "you".
                                    str.Append("[#8663b4]").Append(I18NManager.Instance.GetProp("chat.item.char.i")).Append(I18NManager.Instance.GetProp("chat.item.char.treat")).Append(msgData.ToUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(msgData.Content);
                                }
                                else
                                {
                                    str.Append("[#8663b4]").Append(msgData.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.treat")).Append(I18NManager.Instance.GetProp("chat.item.char.you")).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(msgData.Content);
                                }
                            } break;
                    }
                } break;
        }

        context.Text = str.ToString();
        displayLine = context.GetDisplayLineCount();

        // Each extra line adds 23 units. With 3 display lines the offset is 46: the background
        // grows by 46, the content moves up 23 and the divider moves down 23. The halving is
        // integer division, so 2 lines give an offset of 23 and a shift of 11.
        offsetHight = (displayLine - 1) * BACKGROUND_HEIGHT;
        v3 = this.backMover.localPosition;
        this.backGround.SetSize(this.backGround.width, this.backGround.height + offsetHight);
        //消息内容位置修改
        v3 = contentMover.localPosition;
        contentMover.localPosition = new Vector3(v3.x, v3.y + offsetHight / 2, v3.z);
        //消息分割线
        v3 = lineMover.localPosition;
        lineMover.localPosition = new Vector3(v3.x, v3.y - offsetHight / 2, v3.z);

        // Only messages from other users can be clicked, and among them only type 1 gets the
        // handler.
        if (msgData.FromUid != (long)args.Attachment["userid"])
        {
            switch (msgData.MsgType)
            {
                case 1:
                    {
                        backGround.SetValueChangedDelegate(this.OnBtnPressedFunction);
                    } break;
                case 2:
                case 3:
                case 4:
                case 5:
                    {
                    } break;
            }
        }
        // Called last, after the text, size and positions are final.
        this.GetCustomUIListItemContainer().ScanChildren();
    }
    /// <summary>
    /// 设定聊天额类型样式
    /// </summary>
    public void SetChatType(int iconIndex)
    {
        // Icons load from Resources under chat/type icon/, named by the index. The texture
        // replaces the first material's texture, and the UVs are set to cover the whole texture.
        Texture2D typeTex = Resources.Load("chat/type icon/" + iconIndex) as Texture2D;
        this.chatType.renderer.materials[0].mainTexture = typeTex;
        this.chatType.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
       //\\暂时不需要
    }

    public void UpdateTime(string colStr)
    {
        // Formats the negated result of Util.GetCompareTime for the send time in the chat time
        // style, prefixed with the given color tag.
        string timeStr = DateTimeUtil.GetTimeStr((0 - Util.GetCompareTime(msgData.SendTime)), DateTimeUtil.TIME_FORMAT_STYLE.CHAT_TIME);
        timeText.Text = colStr + timeStr;
    }
}
