// The start's scene table, channel part: a channel build's scene 0 holds that channel's gate (the
// GateEntry subclass that GateManager starts) and the objects of its SDK, named after their classes as
// the SDKs' native side sends its callbacks to them by name. The channel is the settings'
// current_stype, or the start's one argument (Program.Main), which replaces it. They are built after
// the gate's GateManager, so that the gate has read the settings when the SDKs' objects start.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable {
	/// <summary>The channel that the start's argument names; null keeps the settings' current_stype.</summary>
	public static string Channel;

	static readonly Dictionary<string, Type[]> channels = new Dictionary<string, Type[]> {
		{ "ANDROID_DRANENEX", new[] { typeof(GateManager4Dranenex) } },
		{ "IOS_DRANENEX", new[] { typeof(GateManager4Dranenex), typeof(GameCenterManager) } },
		{ "ANDROID_TWM_GOOGLE", new[] { typeof(GateManager4TWMADD), typeof(TWMManager), typeof(TWMAndroidPlugin) } },
		{ "ANDROID_TWM", new[] { typeof(GateManager4TWMADD), typeof(TWMManager), typeof(TWMAndroidPlugin) } },
		{ "IOS_TWM", new[] { typeof(GateManager4TWMIOS), typeof(TWMManager), typeof(TWMPlugin), typeof(GameCenterManager) } },
		{ "ANDROID_SAMSUNG", new[] { typeof(GateManager4Samsung), typeof(SgameSamSung) } },
		{ "ANDROID_TSTORE", new[] { typeof(GateManagerTstore), typeof(TStoreAndroidPluginManager), typeof(AdLatteManager), typeof(TnkFactoryPlugin) } },
		{ "ANDROID_DUOKU", new[] { typeof(GateManagerDUOKU), typeof(DuoKuPlugin) } },
		{ "ANDROID_DANGLE", new[] { typeof(GateManagerDangLe), typeof(DangLePlugin) } },
		{ "ANDROID_GALVORIO", new[] { typeof(GateManagerGALVORIO), typeof(WSForGalvoRioPannel), typeof(AndroidGalvoRioPlugin), typeof(AndroidGalvoRioCallBack), typeof(GalvoRioPayPlugin) } },
		{ "ANDROID_LENOVO", new[] { typeof(GateManagerLenovo), typeof(LenovoPlugin) } },
		{ "ANDROID_MI", new[] { typeof(GateManagerMI), typeof(MiPluginManager) } },
		{ "ANDROID_OPPO", new[] { typeof(GateManagerOppo), typeof(AndroidOppoPlugin), typeof(AndroidOppoCallBack) } },
		{ "ANDROID_UC", new[] { typeof(GateManagerUC), typeof(UCAndroidPlugin) } },
		{ "IOS_UC", new[] { typeof(GateManager4UCIOS), typeof(UCIOSPlugin) } },
		{ "ANDROID_VIVO", new[] { typeof(GateManagerVIVO), typeof(VIVOPlugin) } },
		{ "ANDROID_WDJ", new[] { typeof(GateManagerWDJ), typeof(WDJPlugin) } },
		{ "ANDROID_YAYA", new[] { typeof(GateManagerYaYa), typeof(YaYaPlugin) } },
		{ "IOS_PP", new[] { typeof(GateManagerPP), typeof(PPCallBackPlugin), typeof(DuoKuPlugin), typeof(PPNativeSdk) } },
	};

	/// <summary>
	/// The channel's account item in the government panel's info tab: the TWM channels' CityInfoTWMItemCtrl
	/// (which TWMManager finds), DuoKu's CityInfo91ItemCtrl (its buttons call DuoKuPlugin), the UC
	/// channels' CityInfoUCItemCtrl, MI's CityInfoMIItemCtrl, else the WS account's WSAccInfoUI.
	/// </summary>
	static Type AccountItem() {
		string channel = ScopeHolder.globalAttr["current_stype"];
		if (channel.Contains("TWM")) {
			return typeof(CityInfoTWMItemCtrl);
		}
		if (channel == "ANDROID_DUOKU") {
			return typeof(CityInfo91ItemCtrl);
		}
		if (channel.EndsWith("_UC")) {
			return typeof(CityInfoUCItemCtrl);
		}
		return channel == "ANDROID_MI" ? typeof(CityInfoMIItemCtrl) : typeof(WSAccInfoUI);
	}

	/// <summary>
	/// The channel's gate and its SDK's objects, each a root object named after its class; in a debug
	/// build (the settings' debug) also the FPS display.
	/// </summary>
	static void ChannelGate() {
		if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString)) {
			Root("GuiFPS", typeof(GuiFPS));
		}
		if (Channel != null) {
			ScopeHolder.globalAttr["current_stype"] = Channel;
		}
		foreach (Type type in channels[ScopeHolder.globalAttr["current_stype"]]) {
			if (type == typeof(WSForGalvoRioPannel)) {
				GalvoRioPanel();
			} else {
				Root(type.Name, type);
			}
		}
	}

	/// <summary>
	/// The GalvoRio account panel with its panel manager; its UIs, the login UI WSForGalvoRio among
	/// them, are the children named after its fields, each a UIPanel dismissed until brought in.
	/// </summary>
	static void GalvoRioPanel() {
		GameObject go = new GameObject("WSForGalvoRioPannel");
		go.SetActive(false);
		go.AddComponent<UIPanelManager>();
		WSForGalvoRioPannel panel = go.AddComponent<WSForGalvoRioPannel>();
		Toggle(panel.loginUI.rememberPwd);
		foreach (Component ui in new Component[] { panel.loginUI, panel.registerUI, panel.modifyPwdUI, panel.switchAccUI, panel.tempAccTipUI }) {
			ui.gameObject.AddComponent<UIPanel>();
			ui.gameObject.SetActive(false);
		}
		go.SetActive(true);
	}
}
