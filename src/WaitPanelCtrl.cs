using SelveLix;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// The busy panel shown while a request is out. Callers show it after sending and may hide it in
/// their reply handler; any reply from the server also takes it down.
/// </summary>
public class WaitPanelCtrl : AbstractBasePanelCtrl {
	private NetClient client;

	public static WaitPanelCtrl Instance {
		get {
			return ResourceLoader.Instance.GetObjectOf<WaitPanelCtrl>();
		}
	}

	protected override void Awake() {
		base.Awake();
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	private void OnResponse(int cmd, UJObject param) {
		if (IsShowing) {
			HidePanel();
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		client.RemoveResponseListener(OnResponse);
	}
}
