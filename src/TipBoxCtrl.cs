using UnityEngine;

/// <summary>
/// The shared message box with one OK button. Show fills the message and brings the box in; OK
/// dismisses it, and once the dismiss has ended the caller's handler gets the sender and args
/// that were given to Show.
/// </summary>
public class TipBoxCtrl : AbstractBasePanelCtrl {
	public SpriteText message;
	public UIButton okBtn;

	private Util.UIEventHandler callback;
	private object sender;
	private ChangeUIEventArgs args;

	public static TipBoxCtrl Instance {
		get {
			return ResourceLoader.Instance.GetObjectOf<TipBoxCtrl>();
		}
	}

	public override void Init() {
		base.Init();
		OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
		okBtn.SetValueChangedDelegate(OnPressOk);
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	public void Show(string msg) {
		Show(msg, null, null, ChangeUIEventArgs.Empty);
	}

	public void Show(string msg, Util.UIEventHandler callback) {
		Show(msg, callback, null, ChangeUIEventArgs.Empty);
	}

	public void Show(string msg, Util.UIEventHandler callback, object sender) {
		Show(msg, callback, sender, ChangeUIEventArgs.Empty);
	}

	/// <summary>
	/// A Show while the box is up replaces the text and the pending handler.
	/// </summary>
	public void Show(string msg, Util.UIEventHandler callback, object sender, ChangeUIEventArgs args) {
		this.callback = callback;
		this.sender = sender;
		this.args = args;
		message.Text = msg;
		ShowPanel();
	}

	private void OnPressOk(IUIObject obj) {
		HidePanel();
	}

	private void OnPanelCompleteDismiss1() {
		// Cleared before the call, so the handler may Show the box again with a new handler.
		Util.UIEventHandler handler = callback;
		object handlerSender = sender;
		ChangeUIEventArgs handlerArgs = args;
		callback = null;
		sender = null;
		args = null;
		if (handler != null) {
			handler(handlerSender, handlerArgs);
		}
	}
}
