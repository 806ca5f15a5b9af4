/*
 * Shows a button while the server reports unread items of this instance's funType. Update polls
 * command 310 every duration seconds, and each reply shows or hides the panel. Pressing the button
 * opens PVETaskCtrl.
 */
using UnityEngine;
using SelveLix.Data;
using SelveLix;

public class PVETaskBtnCtrl : AbstractBasePanelCtrl {
	public const int CMD_LOAD_TASK_EXIST = 310;
	
	public UIButton btn;
	
	public UIPanelBase contentPanel;
	
	public float duration = 30f;
	
	private NetClient client;
	
	/// <summary>
	/// -1 means nothing has been sent yet, so the first eligible Update sends at once.
	/// </summary>
	private float lastSendTime = -1f;
	
	public int funType;
	
	protected override UIPanelBase GetBasePanel() {
		return contentPanel;
	}
	
	protected override void Awake() {
		base.Awake();
		
		
	}

	public override void Init() {
		base.Init();
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		btn.SetValueChangedDelegate(OnPressBtn);
	}
	
	private void OnPressBtn(IUIObject obj) {
		PVETaskCtrl ctrl = ResourceLoader.Instance.GetObjectOf<PVETaskCtrl>();
		ctrl.OpenSelf();
	}
	
	public void SendLoadUnreadNum(long cid) {
		UJObject obj = UJObject.NewInstance();
		obj.PutInt("type", funType);
		obj.PutLong("cid", cid);
		client.SendRequest(CMD_LOAD_TASK_EXIST, obj, false);
	}
	
	private void OnResponse(int cmd, UJObject param) {
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class PVETaskBtnCtrl.cmd:" + cmd);
			return;
		}
		
		switch (cmd) {
		case CMD_LOAD_TASK_EXIST:
			LoadUnreadNum(cmd, param);
			break;
		}
	}
	
	private void LoadUnreadNum(int cmd, UJObject param) {
		int state = param.GetInt("state");
		if(state != 1){
			Debug.LogWarning("LoadUnreadNum : " + param.GetUtfString("msg"));
			return;
		}
		int type = param.GetInt("type");
		int unread = param.GetInt("unread");
		// Every instance listening on the shared client receives each 310 reply, so replies for
		// another funType are dropped.
		if (funType != type) {
			return;
		}
		if (unread > 0) {
			if (!IsShowing) {
				ShowPanel();
			}
		} else {
			if (IsShowing) {
				HidePanel();
			}
		}
	}
	
	void Update() {
		// No polling while disconnected or on the first frame, when Time.time is 0. With duration
		// 30, a request goes out at start and then each time more than 30 seconds have passed
		// since the last one.
		if (!client.Connected || Time.time == 0) {
			return;
		}
		if (lastSendTime == -1 || Time.time > lastSendTime + duration) {
			lastSendTime = Time.time;
			SendLoadUnreadNum(UserManager.Instance.playerInfo.CityId);
		}
	}
	
	public override void HidePanel() {
		base.HidePanel();
	}
	
	public override void ShowPanel() {
		base.ShowPanel();
	}
}
