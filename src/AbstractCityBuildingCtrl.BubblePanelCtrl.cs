/*
 * Single-button dialog showing a tip, an avatar texture and a name, driven by a caller's callback.
 * OpenSelf stores the callback, sender and attribute, then LoadContent fills the widgets from args
 * built by CreateArgs. Panel transitions and the button reach the callback as CALL_* codes through
 * QuickCallBack. QuickCallBack drops the callback when the caller sets destoryCallBack and hides
 * the panel when closePanel is set. A completed dismiss clears the stored state after notifying,
 * so each OpenSelf binds one session.
 */
using System.Collections.Generic;
using UnityEngine;
public class BubblePanelCtrl : AbstractBasePanelCtrl {
	//尽量使用大写标记所有常量
	//use uppercase to mark all constants
	public const int CALL_START_BRING=1;
	public const int CALL_COMPLETE_BRING=2;
	public const int CALL_START_DISMISS=3;
	public const int CALL_COMPLETE_DISMISS=4;
	public const int CALL_CONFIRM=5;

	public UIButton commandBtn;
	public SpriteText tipText;
	public SimpleSprite avatar;
	public SpriteText genName;

	/// <summary>
	/// While this is null, every panel event and button press is dropped.
	/// </summary>
	private Util.ChangeUIEventCallBack callback;//进行动态传参
	private object sender;
	private ChangeUIEventArgs attribute;

	public static BubblePanelCtrl Instance(){
		return ResourceLoader.Instance.GetObjectOf<BubblePanelCtrl>();
	}

	protected override void Awake ()
	{
		base.Awake();
	}

	public override void HidePanel ()
	{
		base.HidePanel ();
	}
	public override void Init(){
		base.Init();
		// Calling Init more than once would subscribe these handlers again, and each event would
		// then reach the callback twice.
		this.OnPanelCompleteBring+=OnPanelCompleteBring1;
		this.OnPanelCompleteDismiss+=OnPanelCompleteDismiss1;
		this.OnPanelStartBring+=OnPanelStartBring1;
		this.OnPanelStartDismiss+=OnPanelStartDismiss1;
		this.commandBtn.SetValueChangedDelegate(OnPressCommandBtn);
	}
	private void OnPanelStartDismiss1(){
		QuickCallBack(CALL_START_DISMISS,sender,null);
	}
	private void OnPanelStartBring1(){
		QuickCallBack(CALL_START_BRING,sender,null);
	}
	private void OnPanelCompleteBring1(){
		QuickCallBack(CALL_COMPLETE_BRING,sender,null);
	}

	private void OnPanelCompleteDismiss1(){
		// The callback is invoked before the fields are cleared, so it still receives the dismiss
		// code.
		QuickCallBack(CALL_COMPLETE_DISMISS,sender,null);
		this.callback=null;
		sender =null;
		attribute=null;
	}
	//destoy the parameters;
	private void QuickCallBack(int callBackCMD,object sender,ChangeUIEventArgs args){
		if(this.callback != null){
			bool destoryCallBack,closePanel;
			this.callback(callBackCMD,sender,args,out destoryCallBack,out closePanel,this.attribute);
			if(destoryCallBack){
				this.callback=null;
				sender=null;
				this.attribute=null;
			}
			if(closePanel){
				this.HidePanel();
			}
		}
	}
	protected override UIPanelBase GetBasePanel ()
	{
		return this.transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	public override void ShowPanel(){
		base.ShowPanel();
	}

	/// <summary>
	/// Data holds the tip text and Name the button label. The "genname" and "genicon" keys must
	/// match the lookups in LoadContent.
	/// </summary>
	public static ChangeUIEventArgs CreateArgs(string tipText,string btnName,Texture genIcon,string genName){
		ChangeUIEventArgs args=new ChangeUIEventArgs();
		args.Data=tipText;
		args.Name=btnName;
		args.Attachment=new Dictionary<string, object>();
		args.Attachment["genname"]=genName;
		args.Attachment["genicon"]=genIcon;
		return args;
	}
	public void LoadContent(object sender,ChangeUIEventArgs args){
		// Both attachment keys must exist, or the dictionary indexer throws. A texture that is not
		// a Texture2D yields null, which leaves the previous avatar and logs a warning.
		Texture2D tex2D=args.Attachment["genicon"] as Texture2D;
		if(tex2D != null){
			this.avatar.renderer.materials[0].mainTexture=tex2D;
		}else{
			Debug.LogWarning("icon  is null use default");
		}
		
		this.genName.Text=args.Attachment["genname"] as string;
		this.tipText.Text=args.Data as string;
		this.commandBtn.Text=args.Name;
		// The panel is shown only when hidden, so a second LoadContent just refreshes the text.
		if(!this.IsShowing){
			this.ShowPanel();
		}
	}

	private void OnPressCommandBtn(IUIObject obj){
		// Confirm passes this panel as sender, whereas the transition events pass the sender
		// stored by OpenSelf.
		QuickCallBack(CALL_CONFIRM,this,null);
	}

	public void OpenSelf(object sender,Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute,ChangeUIEventArgs args){
		// An earlier callback is replaced without being notified.
		this.callback=callback;
		this.sender=sender;
		this.attribute=attribute;
		this.LoadContent(null,args);
	}
}
