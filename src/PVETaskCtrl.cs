/*
 * Shows the task offer for the player's city and starts it. OpenSelf requests command 905, and the
 * reply is parsed into a PVETaskDetail and shown with its id stored on the OK button. Pressing OK
 * saves that id and the government building level in ScopeHolder.attr before loading scene 3,
 * where PVEMapManager reads the task id.
 */
using UnityEngine;
using SelveLix.Data;
using SelveLix;

public class PVETaskCtrl : AbstractBasePanelCtrl {
	public const int CMD_LOAD_TASK_DETAIL = 905;
	
	public UIButton cancelBtn;
	
	public UIButton okBtn;
	
	public UIPanelBase contentPanel;
	
	public SpriteText taskLordSay;
	
	public SpriteText taskZhe;
	
	public SpriteText taskText;
	
	private NetClient client;
	
	protected override void Awake() {
		base.Awake();
	}

	public override void Init() {
		base.Init();
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		okBtn.SetValueChangedDelegate(OnPressOk);
		cancelBtn.SetValueChangedDelegate(OnPressClose);
		taskLordSay.Text = I18NManager.Instance.GetProp("task.lord.say");
		taskZhe.Text = I18NManager.Instance.GetProp("task.lord.zhe");
		okBtn.Text = I18NManager.Instance.GetProp("task.btn.ok");
		cancelBtn.Text = I18NManager.Instance.GetProp("task.btn.cancel");
	}
	
	private void OnPressClose(IUIObject obj) {
		HidePanel();
	}
	
	private void OnPressOk(IUIObject obj) {
		// The unboxing cast succeeds only if detail.id was stored on the button as a long.
		var cid = (long)((IEZDragDrop)obj).Data;
		ScopeHolder.attr["pvetask.accept.id"] = cid;
		ScopeHolder.attr["citymanager.gov.level"] = CityManager.Instance.GetGoveBuildingLevel ();
		StartCoroutine(Util.LoadScene(3));
	}
	
	private void ReloadContent(object sender, ChangeUIEventArgs args) {
		var detail = args.Data as PVETaskDetail;
		// The colour tag prefix draws the description in black.
		taskText.Text = "[#000000]" + detail.desc;
		okBtn.Data = detail.id;
		// The panel opens only once the detail has arrived, not when OpenSelf is called.
		if (!IsShowing) {
			ShowPanel();
		}
	}
	
	private void OnResponse(int cmd, UJObject param) {
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class PVETaskCtrl.cmd:" + cmd);
			return;
		}
		
		switch (cmd) {
		case CMD_LOAD_TASK_DETAIL:
			LoadTasktDetail(cmd, param);
			break;
		}
	}
	
	private void SendLoadTasktDetail(long cid) {
		UJObject obj = UJObject.NewInstance();
		obj.PutLong("cid", cid);
		client.SendRequest(CMD_LOAD_TASK_DETAIL, obj);
	}
	
	private void LoadTasktDetail(int cmd, UJObject param) {
		int state = param.GetInt("state");
		// A failed reply shows the server message and leaves the panel as it was.
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		var detail = new PVETaskDetail();
		detail.LoadFromUJObject(param);
		var args = new ChangeUIEventArgs();
		args.Data = detail;
		// args.Id carries the command number; ReloadContent reads only Data.
		args.Id = cmd;
		ReloadContent(this, args);
	}
	
	protected override UIPanelBase GetBasePanel() {
		return contentPanel;
	}
	
	public void OpenSelf() {
		var cid = UserManager.Instance.playerInfo.CityId;
		SendLoadTasktDetail(cid);
	}
	
	public override void HidePanel() {
		base.HidePanel();
	}
	
	public override void ShowPanel() {
		base.ShowPanel();
	}
}
