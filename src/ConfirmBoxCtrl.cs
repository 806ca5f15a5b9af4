using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared yes/no box. OpenSelf fills it from CreateSelfArgs and binds one caller callback:
/// the no button reports 1, the yes button 2, and the callback's out flags say whether to drop
/// the binding and whether to close the box. The close button dismisses the box; a binding still
/// held when the dismiss ends gets 3 and is dropped.
/// </summary>
public class ConfirmBoxCtrl : AbstractBasePanelCtrl {
	public const int CMD_CANCEL_CALLBACK = DefaultButtonID.CLOSE_BUTTON;
	public const int CMD_CONFIRM_CALLBACK = DefaultButtonID.SECOND_BUTTON;
	public const int CMD_CLOSE_PANEL_CALLBACK = DefaultButtonID.THIRD_BUTTON;
	public const int CONFIRM_BTN_CMD_CANCEL = CMD_CANCEL_CALLBACK;
	public const int CONFIRM_BTN_CMD_OK = CMD_CONFIRM_CALLBACK;
	public const int CONFIRM_PANEL_QUIT = CMD_CLOSE_PANEL_CALLBACK;

	private const string KEY_YES = "yes";
	private const string KEY_NO = "no";

	public SpriteText title;
	public SpriteText message;
	public UIButton yesBtn;
	public UIButton noBtn;
	public UIButton closeBtn;

	private Util.ChangeUIEventCallBack callback;
	private object sender;
	private ChangeUIEventArgs attribute;

	public static ConfirmBoxCtrl Instance {
		get {
			return ResourceLoader.Instance.GetObjectOf<ConfirmBoxCtrl>();
		}
	}

	public static ChangeUIEventArgs CreateSelfArgs(string content) {
		return CreateSelfArgs(null, content, null, null);
	}

	public static ChangeUIEventArgs CreateSelfArgs(string title, string content) {
		return CreateSelfArgs(title, content, null, null);
	}

	/// <summary>
	/// Title in Name, content in Data, button labels in Attachment; a null label keeps the
	/// btn.yes / btn.no text.
	/// </summary>
	public static ChangeUIEventArgs CreateSelfArgs(string title, string content, string yesText, string noText) {
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Name = title;
		args.Data = content;
		args.Attachment = new Dictionary<string, object>();
		args.Attachment[KEY_YES] = yesText;
		args.Attachment[KEY_NO] = noText;
		return args;
	}

	public override void Init() {
		base.Init();
		OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
		yesBtn.SetValueChangedDelegate(OnPressYes);
		noBtn.SetValueChangedDelegate(OnPressNo);
		closeBtn.SetValueChangedDelegate(OnPressClose);
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	public void OpenSelf(Util.ChangeUIEventCallBack callback, string content, ChangeUIEventArgs attribute) {
		OpenSelf(null, callback, attribute, CreateSelfArgs(content));
	}

	/// <summary>
	/// attribute comes back to the callback as its last argument; args is built by CreateSelfArgs.
	/// </summary>
	public void OpenSelf(object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args) {
		this.callback = callback;
		this.sender = sender;
		this.attribute = attribute;
		title.Text = args.Name ?? string.Empty;
		message.Text = args.Data as string ?? string.Empty;
		yesBtn.Text = GetLabel(args, KEY_YES, "btn.yes");
		noBtn.Text = GetLabel(args, KEY_NO, "btn.no");
		ShowPanel();
	}

	private static string GetLabel(ChangeUIEventArgs args, string key, string defaultKey) {
		object text;
		if (args.Attachment != null && args.Attachment.TryGetValue(key, out text) && text != null) {
			return (string)text;
		}
		return I18NManager.Instance.GetProp(defaultKey);
	}

	private void OnPressYes(IUIObject obj) {
		QuickCallBack(CMD_CONFIRM_CALLBACK, sender, ChangeUIEventArgs.Empty);
	}

	private void OnPressNo(IUIObject obj) {
		QuickCallBack(CMD_CANCEL_CALLBACK, sender, ChangeUIEventArgs.Empty);
	}

	private void OnPressClose(IUIObject obj) {
		HidePanel();
	}

	private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args) {
		if (callback == null) {
			return;
		}
		bool destoryCallBack, closePanel;
		callback(callBackCMD, sender, args, out destoryCallBack, out closePanel, attribute);
		if (destoryCallBack) {
			ClearBinding();
		}
		if (closePanel) {
			HidePanel();
		}
	}

	private void OnPanelCompleteDismiss1() {
		// The box is already closed, so the flags of this last call are not used.
		Util.ChangeUIEventCallBack last = callback;
		object lastSender = sender;
		ChangeUIEventArgs lastAttribute = attribute;
		ClearBinding();
		if (last != null) {
			bool destoryCallBack, closePanel;
			last(CMD_CLOSE_PANEL_CALLBACK, lastSender, ChangeUIEventArgs.Empty, out destoryCallBack, out closePanel, lastAttribute);
		}
	}

	private void ClearBinding() {
		callback = null;
		sender = null;
		attribute = null;
	}
}
