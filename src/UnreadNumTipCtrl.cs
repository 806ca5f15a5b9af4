using SelveLix;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// Unread-count badge on a function button. It asks the server for the unread count of its
/// funType once connected, panels ask again through SendUnreadNum or pass a new count to
/// OnUnreadNumChanged; the badge is hidden while the count is 0.
/// </summary>
public class UnreadNumTipCtrl : MonoBehaviour {
	public const int CMD_LOAD_UNREAD_NUM = PVETaskBtnCtrl.CMD_LOAD_TASK_EXIST;
	/// <summary>
	/// funType of the mail badge.
	/// </summary>
	public const int CROSS_CTRL_MAIL = 1;

	public int funType;
	public SpriteText numText;

	private NetClient client;
	private bool asked;

	void Awake() {
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	}

	void Start() {
		SetNum(0);
	}

	void Update() {
		if (!asked && client.Connected) {
			SendUnreadNum(UserManager.Instance.playerInfo.CityId);
		}
	}

	void OnDestroy() {
		client.RemoveResponseListener(OnResponse);
	}

	public void SendUnreadNum(long cid) {
		asked = true;
		UJObject obj = UJObject.NewInstance();
		obj.PutInt("type", funType);
		obj.PutLong("cid", cid);
		client.SendRequest(CMD_LOAD_UNREAD_NUM, obj, false);
	}

	/// <summary>
	/// Counts for another funType are ignored, since every badge hears every count.
	/// </summary>
	public void OnUnreadNumChanged(int type, int num) {
		if (funType != type) {
			return;
		}
		SetNum(num);
	}

	private void SetNum(int num) {
		numText.Text = num.ToString();
		transform.localScale = num > 0 ? Vector3.one : Vector3.zero;
	}

	private void OnResponse(int cmd, UJObject param) {
		if (cmd != CMD_LOAD_UNREAD_NUM || param == null) {
			return;
		}
		if (param.GetInt("state") != 1) {
			Debug.LogWarning("UnreadNumTipCtrl : " + param.GetUtfString("msg"));
			return;
		}
		OnUnreadNumChanged(param.GetInt("type"), param.GetInt("unread"));
	}
}
