/*
 * Shows the chat window's single notice line with a type icon. A null data argument shows icon 3
 * and the localized "no content" text in orange; a channel 4 message with MsgType 3 shows icon 3
 * and its content in the same colour. Any other message leaves the text empty and the icon
 * unchanged.
 */
using System.Text;
using UnityEngine;

public class ChatNoticeCompCtrl : AbstractCompCtrl
{
    public SpriteText context;

    public SimpleSprite chatType;

    private ChatMsgData msgData;

    public ChatMsgData MsgData
    {
        get { return msgData; }
    }

    public void SetChatType(int iconIndex)
    {
        // Loads the icon texture named by the index from the "chat/type icon" resources folder and
        // maps the whole texture onto the sprite.
        var texture = Resources.Load("chat/type icon/" + iconIndex) as Texture2D;
        chatType.renderer.materials[0].mainTexture = texture;
        chatType.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        if (args.Data == null)
        {
            SetChatType(3);
            context.Text = "[#f86324]" + I18NManager.Instance.GetProp("chat.notice.no.content");

            return;
        }
        // msgData, exposed through MsgData, is replaced only when non-null data arrives.
        msgData = args.Data as ChatMsgData;
        StringBuilder sb = new StringBuilder();
        switch (msgData.Channel)
        {
            case 4:
                {
                    switch (msgData.MsgType)
                    {
                        case 3:
                            {
                                SetChatType(3);
                                sb.Append("[#f86324]" + msgData.Content);
                            }
                            break;
                    }
                };
                break;
        }
        context.Text = sb.ToString();
    }
}
