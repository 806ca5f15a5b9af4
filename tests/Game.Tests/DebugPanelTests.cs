// The debug build's overlays: the FPS display that the settings' debug turns on, and the hidden
// settings panel (four fingers held 15 seconds) that opens the log of Debug.msgQueue and switches the
// game's log off.
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class DebugPanelTests {
	[Fact]
	public void DebugBuildShowsFpsAndTheHiddenPanelOpensTheLogAndSwitchesLoggingOff() {
		if (ScopeHolder.globalAttr.Count == 0) {
			Util.ReadDictionary(((TextAsset)Resources.Load("global_config")).text, ScopeHolder.globalAttr);
		}
		ScopeHolder.globalAttr["debug"] = bool.TrueString;
		try {
			using (Server server = GameRun.Start()) {
				GameRun.Run("wait 1");
				Assert.Contains("Build version", GUI.Shown);
				Assert.Contains(GUI.Shown, s => float.TryParse(s, out float fps) && fps > 0);

				GameRun.Run("touch 10 10", "touch 20 10", "touch 30 10", "wait 10");
				Assert.DoesNotContain("[exit]", GUI.Shown);
				GameRun.Run("touch 40 10", "wait 16", "release", "wait 1");
				Assert.Contains("debug=True", GUI.Shown);
				GameRun.Run("press open log:False", "press exit");
				Assert.DoesNotContain("[exit]", GUI.Shown);
				Assert.Contains(GUI.Shown, s => s.StartsWith("======//Channel Info: ANDROID_TSTORE"));

				int logged = Debug.msgQueue.Count;
				GameRun.Run("touch 10 10", "touch 20 10", "touch 30 10", "touch 40 10", "wait 16", "release", "press Debug:True", "press exit");
				Debug.Log("not kept");
				Assert.False(Debug.enable);
				Assert.DoesNotContain(Debug.msgQueue, l => l.msg == "not kept");
			}
		} finally {
			ScopeHolder.globalAttr["debug"] = bool.FalseString;
			Debug.enable = true;
		}
	}
}
