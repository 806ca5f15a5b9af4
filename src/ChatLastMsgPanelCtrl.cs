/*
 * Shows the newest chat line in a small clickable panel. Init subscribes LoadContent to
 * ChatListHolder's change event, so every message the holder announces is rendered here. OpenSelf
 * renders the holder's most recent feed entry before showing the panel, and OnDestroy
 * unsubscribes. LoadContent builds one colored, localized line for each channel and picks the
 * matching type icon through SetChatType. Pressing the background hides this panel and opens the
 * chat manager.
 */
using UnityEngine;

public class ChatLastMsgPanelCtrl : AbstractBasePanelCtrl
{
	public SpriteText context;
	public UIButton backGround;
	public SimpleSprite chatType;
	
	public ChatLastMsgPanelCtrl() {}

    protected override void Awake()
    {
        base.Awake();
    }

    public static ChatLastMsgPanelCtrl Instance()
    {
        return ResourceLoader.Instance.GetObjectOf<ChatLastMsgPanelCtrl>();
    }

    /// <summary>
    /// Caches the holder and binds the four panel lifecycle delegates to empty handlers. It also
    /// routes background presses to OnBtnPressed and subscribes LoadContent to the holder's change
    /// event, which OnDestroy undoes.
    /// </summary>
    public override void Init()
    {
        base.Init();
        chatListHolder = ChatListHolder.Instance;
        OnPanelCompleteDismiss = new AbstractBasePanelCtrl.PanelCompleteDismissDelegate(OnPanelCompleteDismiss1);
        OnPanelStartBring = new AbstractBasePanelCtrl.PanelStartBringDelegate(OnPanelStartBring1);
        OnPanelStartDismiss = new AbstractBasePanelCtrl.PanelStartDismissDelegate(OnPanelStartDismiss1);
        OnPanelCompleteBring = new AbstractBasePanelCtrl.PanelCompleteBringDelegate(OnPanelCompleteBring1);
        this.backGround.SetValueChangedDelegate(OnBtnPressed);
       	chatListHolder.AddChangeShowUIEventHandler(LoadContent); 
    }
	
    private EZValueChangedDelegate OnBtnPressedFunction;
    private void OnBtnPressed(IUIObject uiObj)
    {
       	OpenChatManagerPanel();
    }
    
    // 打开管理界面
    public void OpenChatManagerPanel()
    {
       	// Hides this panel before the manager opens, so the two are not shown at the same time.
       	HidePanel();
       	chatManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<ChatManagerPanelCtrl>();
       	chatManagerPanelCtrl.OpenSelf(0, null);
    }
    
    private void OnPanelStartBring1()
    {
    }

    private void OnPanelStartDismiss1()
    {
    }

    private void OnPanelCompleteBring1()
    {
    }

    private void OnPanelCompleteDismiss1()
    {
    }
    
	/// <summary>
	/// Rebuilds the label from scratch from args.Data. The channel picks the bracketed hex color
	/// prefix and the icon; for world and private chat, the message type and whether FromUid equals
	/// the player's CityId pick the wording. A channel other than world, league and private leaves
	/// the builder empty, so the label is cleared and the icon is kept.
	/// </summary>
	private void LoadContent(object sender, ChangeUIEventArgs args)
	{
		ChatMsgData data = args.Data as ChatMsgData;
		System.Text.StringBuilder myBuilder = new System.Text.StringBuilder();		
		switch (data.Channel)
		{
			case ChatChannel.CHANEL_WORLD:
				switch (data.MsgType)
				{
					// World notices and chat notices use icon 2 and show only the content after
					// the color tag.
					case ChatChannel.MSG_TYPE_NOTICE:
 					case ChatChannel.MSG_TYPE_CHAT_NOTICE:
                        SetChatType(2);
 						myBuilder.Append("[#6da54a]" + data.Content);
 						break;
 					default:
 						SetChatType(1);
 						// The player's own world message reads as the localized "I" plus "say"
 						// instead of a sender name, followed by ":" and the content.
 						if (data.FromUid == UserManager.Instance.playerInfo.CityId)
 						{
 							myBuilder.Append("[#ca794c]").Append(I18NManager.Instance.GetProp("chat.item.char.i")).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(data.Content);
 						}
 						else
 						{
 							myBuilder.Append("[#ca794c]").Append(data.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(data.Content);
 						}
 						break;
				}
 				
				break;
			case ChatChannel.CHANEL_LEAGUE:
                // League messages are not split by message type: every one gets icon 5 and the
                // sender-name form.
                SetChatType(5);
				myBuilder.Append("[#4d98d2]").Append(data.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(data.Content);
				break;
			case ChatChannel.CHANEL_PRIVATE:
				switch (data.MsgType)
				{
 					// Private notices reuse icon 2; all other private messages use icon 4.
 					case ChatChannel.MSG_TYPE_NOTICE:
                        SetChatType(2);
 						myBuilder.Append("[#6da54a]" + data.Content);
 						break;
 					default:
                        SetChatType(4);
 						// An outgoing private message names the recipient (ToUserName). An
 						// incoming one names the sender and uses the localized "you" as the
 						// target.
 						if (data.FromUid == UserManager.Instance.playerInfo.CityId)
 						{
 							myBuilder.Append("[#8663b4]").Append(I18NManager.Instance.GetProp("chat.item.char.i")).Append(I18NManager.Instance.GetProp("chat.item.char.treat")).Append(data.ToUserName).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(data.Content);
 						}
 						else
 						{
 							myBuilder.Append("[#8663b4]").Append(data.FromUserName).Append(I18NManager.Instance.GetProp("chat.item.char.treat")).Append(I18NManager.Instance.GetProp("chat.item.char.you")).Append(I18NManager.Instance.GetProp("chat.item.char.say")).Append(":").Append(data.Content);
 						}
 						break;
  				}
 
  				break;	
 		}
      	context.Text = myBuilder.ToString();
	}
	
	//在open 时候检查是否有最新消息
	public void OpenSelf()
	{
		chatListHolder = ChatListHolder.Instance;
       	// The holder's world list also collects league and private messages, so the entry shown
       	// can come from any of the three channels. With an empty list the panel opens with
       	// whatever text it last had.
       	ChatMsgData lastInfo = chatListHolder.GetLastWorldListMsg();	
       	if (lastInfo == null)
        {
           	ShowPanel();
            return ;
        }
       	ChangeUIEventArgs args = new ChangeUIEventArgs();
       	args.Data = lastInfo;      
       	LoadContent(this,args);						
       	ShowPanel();
	}
	
     /// <summary>
     /// Unsubscribes LoadContent so the holder, which survives scene loads, does not call into a
     /// destroyed panel.
     /// </summary>
     protected override void OnDestroy()
     {
        base.OnDestroy();
        chatListHolder.RemoveChangeShowUIEventHandler(LoadContent);
     }

    public override void ShowPanel()
    {           
       	base.ShowPanel();      
    }

    public override void HidePanel()
    {
       	base.HidePanel();
    }
    
    /// <summary>
    /// The panel base lives on the first child of this object, not on the object itself.
    /// </summary>
    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    /// <summary>
    /// Loads the texture named by the index from the Resources folder "chat/type icon" and puts it
    /// on the sprite's first material. It then resets the UVs to the full 0..1 rectangle so the
    /// whole texture is shown.
    /// </summary>
    public void SetChatType(int iconIndex)
	{
		Texture2D tex = Resources.Load("chat/type icon/"+iconIndex) as Texture2D;
		chatType.renderer.materials[0].mainTexture = tex;
		chatType.SetUVs(Rect.MinMaxRect (0f,0f,1f,1f));
	}
    
    private ChatListHolder chatListHolder;
    private ChatManagerPanelCtrl chatManagerPanelCtrl;
    
}
