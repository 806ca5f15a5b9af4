// The start's scene table: for each scene index that the game loads, the root objects and the game's
// controllers on them, in the plainest form (the scenes themselves are engine data and not written).
// Scene 0 holds the managers that outlive scene loads and the login gate; scene 1 is the login gate
// again, as the account panel reloads it, with only the objects that a load destroys. Order counts:
// Start runs in build order, and WSAccMgr takes its client in Start before GateManager starts the gate.
using System;
using UnityEngine;

public static partial class SceneTable {
	public static void Build(int index) {
		Boxes();
		switch (index) {
		case 0:
			Root("SelveLixManager", typeof(SelveLixManager));
			Root("DetectGlobalArgs", typeof(DetectGlobalArgs));
			Root("WSAccMgr", typeof(WSAccMgr));
			AccountPanel();
			Panel("LevelLoadCtrl", typeof(LevelLoadCtrl));
			LoginGate();
			ChannelGate();
			break;
		case 1:
			LoginGate();
			break;
		case 12:
		case 13:
		case 14:
			MiniGame(index);
			break;
		default:
			City(index);
			break;
		}
	}

	/// <summary>The city scenes (2, 3), in SceneTable.City.cs.</summary>
	static partial void City(int index);

	/// <summary>The login gate's own objects; GateManager starts the gate entry on its first frame.</summary>
	static void LoginGate() {
		Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
		Root("SendBindEmail", typeof(SendBindEmail));
		Root("GateManager", typeof(GateManager));
		RegisterPanel();
	}

	/// <summary>
	/// The shared boxes, in every scene, each its panel holding its controls: the tip, the confirm box,
	/// the speech bubble and the picture help (whose panel is its field contentPanel).
	/// </summary>
	static void Boxes() {
		Panel("TipBoxCtrl", typeof(TipBoxCtrl));
		Panel("ConfirmBoxCtrl", typeof(ConfirmBoxCtrl));
		Panel("BubblePanelCtrl", typeof(BubblePanelCtrl));
		GameObject help = new GameObject("PictureHelpCtrl");
		help.SetActive(false);
		PictureHelpCtrl picture = help.AddComponent<PictureHelpCtrl>();
		picture.okBtn.transform.parent = picture.pic.transform.parent = picture.contentPanel.transform;
		picture.contentPanel.name = "panel";
		help.SetActive(true);
		picture.contentPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// WSAccountPanel with its panel manager; its UIs are the children named after its fields (each a
	/// UIPanel, dismissed until brought in). The account item that opens them is listed in the city's
	/// gov info panel (SceneTable.City.cs).
	/// </summary>
	static void AccountPanel() {
		GameObject go = new GameObject("WSAccountPanel");
		go.SetActive(false);
		go.AddComponent<UIPanelManager>();
		WSAccountPanel panel = go.AddComponent<WSAccountPanel>();
		Toggle(panel.loginUI.rememberPwd);
		Toggle(panel.switchAccUI.rememberPwd);
		foreach (Component ui in new Component[] { panel.loginUI, panel.registerUI, panel.modifyPwdUI, panel.switchAccUI, panel.tempAccTipUI }) {
			ui.gameObject.AddComponent<UIPanel>();
			ui.gameObject.SetActive(false);
		}
		go.SetActive(true);
	}

	/// <summary>The remember-password toggle: state 0 remembers, 1 does not.</summary>
	static void Toggle(CustomUIToggle toggle) {
		toggle.stateNames = new[] { "remember", "forget" };
	}

	/// <summary>
	/// A panel controller whose EZ GUI panel is its first child "panel" (dismissed until shown), holding
	/// the controls that the controller's fields name.
	/// </summary>
	static void Panel(string name, Type controller) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		GameObject panel = new GameObject("panel");
		panel.transform.parent = go.transform;
		panel.AddComponent<UIPanel>();
		go.AddComponent(controller);
		while (go.transform.childCount > 1) {
			go.transform.GetChild(1).parent = panel.transform;
		}
		panel.SetActive(false);
		go.SetActive(true);
	}

	/// <summary>A root object holding the given controllers.</summary>
	static GameObject Root(string name, params Type[] controllers) {
		GameObject go = new GameObject(name);
		foreach (Type type in controllers) {
			go.AddComponent(type);
		}
		return go;
	}
}
