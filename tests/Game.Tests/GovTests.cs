// The government building's jobs as the start runs them: the city info tab with the account item and
// the rename, the sound switch kept over a restart, the market, and the wall's defences and improvement.
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the "engine" collection, so these tests never run in parallel with the other engine
/// tests.
/// </summary>
[Collection("engine")]
public class GovTests {
	public const string Info = "GovManagerPanelCtrl/panel/CityInfoPanelCtrl/";
	/// <summary>
	/// The account item is the clone in the info tab's scroll list, and its buttons and texts
	/// change with the channel.
	/// </summary>
	public const string Account = Info + "contentScrollList/account item(Clone)/";

	/// <summary>Opens the government panel (its info tab) of the commander of the account from its building.</summary>
	public static void OpenGov(Server server, string account = "W100001") {
		// Finds the commander by the same "ACC-WS-" Lid that GameRun.WaitForCity uses, and
		// Buildings[0] is the government building, named with the cb-1- prefix.
		Commander c = server.State.Commanders.Find(x => x.Lid == "ACC-WS-" + account);
		// A building tap opens the two-button panel, and its manage button opens the building's
		// panel.
		GameRun.Run("tap cb-1-" + c.Buildings[0].Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
	}

	[Fact]
	public void InfoTabListsTheAccountItemAndRenamesTheCity() {
		using (Server server = GameRun.City()) {
			OpenGov(server);
			Assert.Equal("CaoCao", GameRun.Text(Info + "nameText"));
			Assert.Equal("E-mail: player@example.com", GameRun.Text(Account + "accInfo"));
			Assert.Equal("Change password", GameRun.Text(Account + "btn1"));
			GameRun.Run("type " + Info + "nameText LiuBei", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal("name already used", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + Info + "nameText Mengde", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal("Mengde", server.State.Commanders[0].Name);
			Assert.Equal("Mengde", GameRun.Text("PlayerPanelCtrl(Clone)/panel/nickname"));
			Assert.Equal("50", GameRun.Text("resourcePanelPrefab(Clone)/cash"));
			// The second rename leaves 0 cash; the third is stopped at the client with the code's tip.
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1", "type " + Info + "nameText Xiangguo", "tap " + Info + "editNameBtn", "wait 1",
				"tap TipBoxCtrl/panel/okBtn", "wait 1", "type " + Info + "nameText Weiwang", "tap " + Info + "editNameBtn", "wait 1");
			Assert.Equal(I18NManager.Instance.GetProp("gov.info.rename.nocash"), GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal("Xiangguo", server.State.Commanders[0].Name);
		}
	}

	[Fact]
	public void SoundOffIsKeptAndReadAtTheNextStart() {
		using (Server server = GameRun.City()) {
			OpenGov(server);
			Assert.Equal("[#541b00]Sound on", GameRun.Text(Info + "sound on/planText"));
			// A StateNum of 2 marks the chosen side of the sound toggle and 1 the other, as the
			// asserts after the restart show.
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
			// Building prototype 10 is the market; the sliders buy food at 0.3 and wood at 0.1 of
			// their range.
			GameRun.Run("tap cb-10-" + c.Buildings.Find(b => b.Bid == 10).Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1",
				"type " + market + "buyPanelCtrl/slider food 0.3", "type " + market + "buyPanelCtrl/slider wood 0.1");
			// The preview of 4350 gold left equals the gold after the purchase.
			Assert.Equal("[#000000]4350", GameRun.Text(market + "buyPanelCtrl/resGold"));
			GameRun.Run("tap " + market + "buyPanelCtrl/confirmBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
			Assert.Equal("3300", GameRun.Text("resourcePanelPrefab(Clone)/food"));
			Assert.Equal("4350", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			Assert.Equal("99", GameRun.Text("resourcePanelPrefab(Clone)/cash"));
			GameRun.Run("tap " + market + "Tab Sell", "wait 1", "type " + market + "sellPanelCtrl/slider wood 1",
				"tap " + market + "sellPanelCtrl/confirmBtn", "wait 1");
			Assert.Equal("You do not hold that much food or wood.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal(3100, c.Wood);
			// With wood reset to 0, selling food at 0.1 takes food from 3300 to 2800 and gold from
			// 4350 to 4850.
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + market + "sellPanelCtrl/slider wood 0", "type " + market + "sellPanelCtrl/slider food 0.1",
				"tap " + market + "sellPanelCtrl/confirmBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
			Assert.Equal("2800", GameRun.Text("resourcePanelPrefab(Clone)/food"));
			Assert.Equal("4850", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
		}
	}

	const string Wall = "WallManagerCtrl/panel/";

	/// <summary>
	/// Building prototype 12 is the wall.
	/// </summary>
	static void OpenWall(Server server) {
		GameRun.Run("tap cb-12-" + server.State.Commanders[0].Buildings.Find(b => b.Bid == 12).Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
	}

	[Fact]
	public void WallQueuesADefenceAndCountsItWhenItsTimeIsUp() {
		using (Server server = GameRun.City()) {
			OpenWall(server);
			// The count's maximum is 50, so a slider at 0.2 orders 10 towers.
			Assert.Equal("[#000000]50", GameRun.Text(Wall + "WallDefPrcCtrl/sliderCount/rightContent"));
			GameRun.Run("type " + Wall + "WallDefPrcCtrl/slider 0.2", "tap " + Wall + "WallDefPrcCtrl/btnProduce", "wait 1");
			Assert.Equal("Producing 10 Arrow Tower.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1");
			long order = server.State.Commanders[0].WallQueue[0].Id;
			Assert.Equal("Count: 10", GameRun.Text(Wall + "CityDefingPanelCtrl/scrollList/defence order(Clone)-" + order + "/count"));
			Assert.Equal("2700", GameRun.Text("resourcePanelPrefab(Clone)/wood"));
			// A second order while the wall is busy is refused with the server's tip.
			GameRun.Run("tap " + Wall + "tabs/tab wall produce", "wait 1", "type " + Wall + "WallDefPrcCtrl/slider 0.1", "tap " + Wall + "WallDefPrcCtrl/btnProduce", "wait 1");
			Assert.Equal("The wall is still producing its last order.", GameRun.Text("TipBoxCtrl/panel/message"));
			Thread.Sleep(2100);
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + Wall + "tabs/tab produce list", "wait 1", "tap " + Wall + "tabs/tab wall produce", "wait 1");
			Assert.Equal(10, server.State.Commanders[0].Defences[101]);
			Assert.EndsWith("Troops: 10", GameRun.Text(Wall + "WallDefPrcCtrl/selectScrollList/wall defence(Clone)#1/count"));
		}
	}

	[Fact]
	public void WallCapsTheCountAndTheImprovementAtWhatTheCityCanAfford() {
		// Start is used instead of City so that gold can be cut to 10 before the city's data
		// loads.
		using (Server server = GameRun.Start("dranenex_id", "W100001", "dranenex_wsPassword", "secret1")) {
			server.State.Commanders[0].Gold = 10;
			GameRun.WaitForCity(server, "W100001");
			OpenWall(server);
			// With 10 gold against a cost of 20, the cost shows in red, the maximum count is 0,
			// and both the slider and the produce button are disabled.
			Assert.Equal("[#ff0000]20", GameRun.Text(Wall + "WallDefPrcCtrl/gold"));
			Assert.Equal("[#000000]0", GameRun.Text(Wall + "WallDefPrcCtrl/sliderCount/rightContent"));
			Assert.False(Program.FindPath(Wall + "WallDefPrcCtrl/slider").GetComponent<UISlider>().controlIsEnabled);
			Assert.False(Program.FindPath(Wall + "WallDefPrcCtrl/btnProduce").GetComponent<UIButton>().controlIsEnabled);
			GameRun.Run("tap " + Wall + "tabs/tab improve", "wait 1");
			// The improvement's cost of 300 is also above the 10 gold held, so the submit button
			// stays disabled.
			Assert.Equal("[#ff0000]300", GameRun.Text(Wall + "CityImproveTabCtrl/condCostGold/labelText"));
			Assert.False(Program.FindPath(Wall + "CityImproveTabCtrl/submitBtn").GetComponent<UIButton>().controlIsEnabled);
		}
	}

	[Fact]
	public void WallImprovementIsBoughtAndRisesWhenItsTimeIsUp() {
		using (Server server = GameRun.City()) {
			string improve = Wall + "CityImproveTabCtrl/";
			OpenWall(server);
			GameRun.Run("tap " + Wall + "tabs/tab improve", "wait 1");
			Assert.Equal("[#000000]300", GameRun.Text(improve + "condCostGold/labelText"));
			GameRun.Run("tap " + improve + "submitBtn", "wait 1");
			// Buying the improvement takes 300 from 5000 gold, and its button turns into the
			// speed-up text.
			Assert.Equal("4700", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			Assert.Equal(I18NManager.Instance.GetProp("improve.btn.speed"), GameRun.Text(improve + "submitBtn"));
			Thread.Sleep(2100);
			GameRun.Run("tap " + Wall + "tabs/tab wall produce", "wait 1", "tap " + Wall + "tabs/tab improve", "wait 1");
			// Once its time has run out and the tab reloads, the wall improvement
			// (Improvements[4]) is at level 2 and the next level costs 600.
			Assert.Equal(2, server.State.Commanders[0].Improvements[4].Level);
			Assert.Equal("[#000000]600", GameRun.Text(improve + "condCostGold/labelText"));
		}
	}

	[Fact]
	public void VipBoughtInTheShopShowsOnThePlayerPanel() {
		// W100003 is the guest account, logged in with an empty password.
		using (Server server = GameRun.City("W100003", "")) {
			string shop = "ShopManagerPanelCtrl/panel/";
			Assert.Null(Program.FindPath("PlayerPanelCtrl(Clone)/panel/vipIcon"));
			GameRun.Run("tap quick menu panel(Clone)/panel/shopQuickBtn", "wait 1", "tap " + shop + "tabs/tab vip", "wait 1");
			Assert.Equal("Faster building", GameRun.Text(shop + "VIPTabPanelCtrl/vipBoxScroll/vip-0/vipTitle"));
			GameRun.Run("tap " + shop + "VIPTabPanelCtrl/confirmBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
			// The VIP icon, missing before the purchase, is shown at full scale afterwards.
			Assert.Equal(Vector3.one, Program.FindPath("PlayerPanelCtrl(Clone)/panel/vipIcon").transform.localScale);
		}
	}

	[Fact]
	public void TwmChannelListsItsOwnAccountItem() {
		// The channel is set before the start; the finally block restores it and clears globalAttr
		// so that nothing of this channel's settings carries into later tests.
		SceneTable.Channel = "ANDROID_TWM";
		try {
			using (Server server = GameRun.Start()) {
				// The start is waited on until the register panel fills its user input, by which
				// point req_auth_key is set.
				Assert.True(Frames.Until(() => !string.IsNullOrEmpty(GameRun.Text("RegisterPanelCtrl/panel/userInputText"))));
				// The device has played before: its commander is on the server and its war guide is done, so the
				// next start opens the city.
				string lid = (string)ScopeHolder.attr["req_auth_key"];
				Commander c = server.State.AddCommander(lid, 1, "GuanPing", 1);
				PlayerPrefs.DeleteKey("uid-" + lid + ".undo_war_guide");
				Frames.Fresh();
				GameRun.Boot(server);
				Assert.True(Frames.Until(() => Application.loadedLevel == 2 && Program.FindPath("cb-1-" + c.Buildings[0].Id) != null && !UIManager.instance.IsInputLocked));
				GameRun.Run("tap cb-1-" + c.Buildings[0].Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
				// On this channel the account item's controller is CityInfoTWMItemCtrl, with
				// Register and Log out buttons.
				Assert.NotNull(Program.FindPath(Account).GetComponent<CityInfoTWMItemCtrl>());
				Assert.Equal("Register", GameRun.Text(Account + "btn1"));
				Assert.Equal("Log out", GameRun.Text(Account + "btn2"));
			}
		} finally {
			SceneTable.Channel = null;
			ScopeHolder.globalAttr.Clear();
		}
	}
}
