// The government building's jobs as the start runs them: the city info tab with the account item and
// the rename, the sound switch kept over a restart, and the market.
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GovTests {
	public const string Info = "GovManagerPanelCtrl/panel/CityInfoPanelCtrl/";
	public const string Account = Info + "contentScrollList/account item(Clone)/";

	/// <summary>Opens the government panel (its info tab) of the commander of the account from its building.</summary>
	public static void OpenGov(Server server, string account = "W100001") {
		Commander c = server.State.Commanders.Find(x => x.Lid == "ACC-WS-" + account);
		GameRun.Run("tap cb-1-" + c.Buildings[0].Id, "tap CityTwoBtnUICtrl/panel/manage", "wait 1");
	}

	[Fact]
	public void InfoTabListsTheAccountItemAndRenamesTheCity() {
		using (Server server = GameRun.City()) {
			OpenGov(server);
			Assert.Equal("CaoCao", GameRun.Text(Info + "nameText"));
			Assert.Equal("E-mail: player@example.com", GameRun.Text(Account + "accInfo"));
			Assert.Equal("Change password", GameRun.Text(Account + "btn1"));
			GameRun.Run("type " + Info + "nameText LiuBei", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal("name already used", GameRun.Text("TipBoxCtrl/message"));
			GameRun.Run("tap TipBoxCtrl/okBtn", "type " + Info + "nameText Mengde", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal("Mengde", server.State.Commanders[0].Name);
			Assert.Equal("Mengde", GameRun.Text("PlayerPanelCtrl(Clone)/panel/nickname"));
			Assert.Equal("50", GameRun.Text("resourcePanelPrefab(Clone)/cash"));
			// The second rename leaves 0 cash; the third is stopped at the client with the code's tip.
			GameRun.Run("tap TipBoxCtrl/okBtn", "wait 1", "type " + Info + "nameText Xiangguo", "tap " + Info + "editNameBtn", "wait 1",
				"tap TipBoxCtrl/okBtn", "wait 1", "type " + Info + "nameText Weiwang", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal(I18NManager.Instance.GetProp("gov.info.rename.nocash"), GameRun.Text("TipBoxCtrl/message"));
			Assert.Equal("Xiangguo", server.State.Commanders[0].Name);
		}
	}

	[Fact]
	public void SoundOffIsKeptAndReadAtTheNextStart() {
		using (Server server = GameRun.City()) {
			OpenGov(server);
			Assert.Equal("[#541b00]Sound on", GameRun.Text(Info + "sound on/planText"));
			Assert.Equal(2, Program.FindPath(Info + "sound on/stateToggle").GetComponent<CustomUIToggle>().StateNum);
			GameRun.Run("tap " + Info + "sound off/maskBtn");
			Assert.False(SoundManager.Instance.Open);
			Frames.Fresh();
			GameRun.Boot(server);
			GameRun.WaitForCity(server, "W100001");
			OpenGov(server);
			Assert.Equal(2, Program.FindPath(Info + "sound off/stateToggle").GetComponent<CustomUIToggle>().StateNum);
			Assert.Equal(1, Program.FindPath(Info + "sound on/stateToggle").GetComponent<CustomUIToggle>().StateNum);
		}
	}

	[Fact]
	public void MarketBuysAndSellsAndRefusesASaleAboveWhatIsHeld() {
		using (Server server = GameRun.City()) {
			Commander c = server.State.Commanders[0];
			string market = "MarketManagerPanelCtrl/panel/";
			GameRun.Run("tap cb-10-" + c.Buildings.Find(b => b.Bid == 10).Id, "tap CityTwoBtnUICtrl/panel/manage", "wait 1",
				"type " + market + "buyPanelCtrl/slider food 0.3", "type " + market + "buyPanelCtrl/slider wood 0.1");
			Assert.Equal("[#000000]4350", GameRun.Text(market + "buyPanelCtrl/resGold"));
			GameRun.Run("tap " + market + "buyPanelCtrl/confirmBtn", "wait 1", "tap TipBoxCtrl/okBtn", "wait 1");
			Assert.Equal("3300", GameRun.Text("resourcePanelPrefab(Clone)/food"));
			Assert.Equal("4350", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			Assert.Equal("99", GameRun.Text("resourcePanelPrefab(Clone)/cash"));
			GameRun.Run("tap " + market + "Tab Sell", "wait 1", "type " + market + "sellPanelCtrl/slider wood 1",
				"tap " + market + "sellPanelCtrl/confirmBtn", "wait 1");
			Assert.Equal("You do not hold that much food or wood.", GameRun.Text("TipBoxCtrl/message"));
			Assert.Equal(3100, c.Wood);
			GameRun.Run("tap TipBoxCtrl/okBtn", "type " + market + "sellPanelCtrl/slider wood 0", "type " + market + "sellPanelCtrl/slider food 0.1",
				"tap " + market + "sellPanelCtrl/confirmBtn", "wait 1", "tap TipBoxCtrl/okBtn", "wait 1");
			Assert.Equal("2800", GameRun.Text("resourcePanelPrefab(Clone)/food"));
			Assert.Equal("4850", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
		}
	}
}
