// The quick menu's jobs and the ranks, typed at the start's console in the city of player@example.com
// (CaoCao) against the server stand-in: missions, daily sign-in, the prize draw, the shop, redeem codes.
using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ShopTests {
	/// <summary>
	/// Path prefix for the quick menu's buttons, which open the mission, sign-in, draw and shop
	/// panels.
	/// </summary>
	const string Quick = "quick menu panel(Clone)/panel/";

	/// <summary>
	/// Shorthand for GameRun.Text, so the many assertions in this class stay short.
	/// </summary>
	static string Text(string path) {
		return GameRun.Text(path);
	}

	/// <summary>
	/// FindPath gives null for a path that isn't on screen, so here a missing control throws
	/// instead of giving false.
	/// </summary>
	static bool Enabled(string path) {
		return Program.FindPath(path).GetComponent<ControlBase>().controlIsEnabled;
	}

	static int Cash() {
		return UserManager.Instance.CityResourceData.CashAmount;
	}

	/// <summary>The city's gold, food, wood and cash together, as the game last loaded them.</summary>
	static int Total() {
		CityResourceData res = UserManager.Instance.CityResourceData;
		// Cash is part of the sum, so a cost paid in cash and a prize paid in any of the four
		// resources can be compared in one number.
		return res.GoldAmount + res.FoodAmount + res.WoodAmount + res.CashAmount;
	}

	[Fact]
	public void MissionsListDoneRewardTakenUnfinishedRefusedAndTheHarvestDoesTheDailyOne() {
		using (Server server = GameRun.City()) {
			Commander me = server.State.Commanders[0];
			GameRun.Run("tap " + Quick + "missionQuickBtn", "wait 1");
			string tab = "mission manager panel(Clone)/panel/MissionMainTabCtrl/", diary = "mission manager panel(Clone)/panel/MissionDiaryTabCtrl/";
			// Missions[0] is already done and Missions[1] is open. Rows are found by paths holding
			// each mission's Ctid.
			long done = me.Missions[0].Ctid, open = me.Missions[1].Ctid;
			Assert.Equal("[#000000]Take Hulao Pass", Text(tab + "missBoxList/miss-1-" + open + "/titleText"));
			Assert.Equal("[#000000]+500", Text(tab + "missContentScroll/miss-" + done + "/rewards 0/reward 0/resIconPrefab(Clone)/count"));
			GameRun.Run("tap " + tab + "getRewardBtn", "wait 1");
			// 5500 is the +500 shown on the done mission added to 5000 gold.
			Assert.Equal(5500, UserManager.Instance.CityResourceData.GoldAmount);
			// Once the reward is taken, the open mission's row is renamed from "miss-1-" to
			// "miss-0-", so the old path finds nothing.
			Assert.Null(Program.FindPath(tab + "missBoxList/miss-1-" + open));
			Assert.Equal("[#000000]Take Hulao Pass", Text(tab + "missBoxList/miss-0-" + open + "/titleText"));
			Assert.False(Enabled(tab + "getRewardBtn"));
			GameRun.Run("tap mission manager panel(Clone)/panel/tabs/tab diary", "wait 1");
			Assert.Equal("[#000000]Daily harvest", Text(diary + "missBoxList/miss-0-" + me.Missions[1].Ctid + "/titleText"));
			Assert.False(Enabled(diary + "getRewardBtn"));
			// The farm's ripe crop harvested today does the daily harvest.
			GameRun.Run("tap mission manager panel(Clone)/panel/exitButton", "wait 1", "tap cb-3-" + me.Buildings.Find(b => b.Bid == 3).Id, "wait 1",
				"tap " + Quick + "missionQuickBtn", "wait 1", "tap mission manager panel(Clone)/panel/tabs/tab diary", "wait 1");
			Assert.True(Enabled(diary + "getRewardBtn"));
		}
	}

	[Fact]
	public void SigninMarksTodayOnceAndASecondSigninIsRefused() {
		using (Server server = GameRun.City()) {
			string panel = "SigninPanelCtrl/panel/";
			// Replies to the city's other requests (the chat's poll) come in while the sign-in's tip waits.
			GameRun.Run("wait 3", "tap " + Quick + "signinBtn", "wait 1");
			Assert.Equal("1", Text(panel + "signDayPanel/signDayPrefab(Clone)#1/spriteText"));
			GameRun.Run("tap " + panel + "signToggleBtn", "wait 1");
			Assert.Equal("Signed in: day 1, 100 gold.", Text("TipBoxCtrl/panel/message"));
			// StateNum 1 is the state a signed day's cell takes.
			Assert.Equal(1, Program.FindPath(panel + "signDayPanel/signDayPrefab(Clone)#1").GetComponent<UIStateToggleBtn>().StateNum);
			Assert.False(Enabled(panel + "signToggleBtn"));
			// Closing and reopening the panel shows the sign-in stays refused after the panel is
			// built again, not only on the panel that was tapped.
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + panel + "exitButton", "wait 1", "tap " + Quick + "signinBtn", "wait 1");
			Assert.False(Enabled(panel + "signToggleBtn"));
			Assert.Equal(1, server.State.Commanders[0].SignedDays);
		}
	}

	[Fact]
	public void RankTabsOrderCommandersByTheirMeasureWithThePlayersOwnPlaceAndTheSearch() {
		// The city is started from a login, so the commander can be changed before the city loads.
		// WaitForCity then waits for it.
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			string rank = "RankManagerPanelCtrl/panel/", bar = "PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 0(Clone)/btn";
			Commander cao = server.State.Commanders[0];
			cao.Fame = 40;
			cao.PvpWon = 2;
			cao.PvpLost = 1;
			// Fight times are Unix seconds. The three fights lie 1, 10 and 40 days back.
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			cao.PvpFought.Add(new KeyValuePair<long, bool>(now - 86400, true));
			cao.PvpFought.Add(new KeyValuePair<long, bool>(now - 10 * 86400, false));
			cao.PvpFought.Add(new KeyValuePair<long, bool>(now - 40 * 86400, true));
			GameRun.WaitForCity(server, "W100002");
			GameRun.Run("tap " + bar, "wait 1");
			Assert.Equal("[#000000]CaoCao", Text(rank + "PlayerRankTabCtrl/row 1/rankItemPrefab(Clone)/playerText"));
			Assert.Equal("[#000000]4", Text(rank + "PlayerRankTabCtrl/mineRank/rightContent"));
			Assert.Equal("Leader", Text(rank + "PlayerRankTabCtrl/row 4/rankItemPrefab(Clone)/positionText"));
			GameRun.Run("type " + rank + "PlayerRankTabCtrl/searchInputText Liu", "tap " + rank + "PlayerRankTabCtrl/searchRankBtn", "wait 1");
			Assert.Equal("[#000000]LiuBei", Text(rank + "PlayerRankTabCtrl/row 1/rankItemPrefab(Clone)/playerText"));
			// The search result keeps its rank of 2 from the full list; it is not renumbered to 1.
			Assert.Equal("[#000000]2", Text(rank + "PlayerRankTabCtrl/row 1/rankItemPrefab(Clone)/rankText"));
			Assert.Null(Program.FindPath(rank + "PlayerRankTabCtrl/row 2/rankItemPrefab(Clone)"));
			GameRun.Run("tap " + rank + "tabs/tab pvp rank", "tap " + rank + "PvpRankTabCtrl/type 0", "wait 1");
			Assert.Equal("2", Text(rank + "PvpRankTabCtrl/row 1/rankItemPrefab(Clone)/winText"));
			Assert.Equal("1", Text(rank + "PvpRankTabCtrl/row 1/rankItemPrefab(Clone)/loseText"));
			GameRun.Run("tap " + rank + "PvpRankTabCtrl/type 2", "wait 1");
			// Type 2 counts only the win from one day back, giving 1 won and 0 lost. The 10- and
			// 40-day fights fall outside it. Type 0 shows the totals 2 and 1.
			Assert.Equal("1", Text(rank + "PvpRankTabCtrl/row 1/rankItemPrefab(Clone)/winText"));
			Assert.Equal("0", Text(rank + "PvpRankTabCtrl/row 1/rankItemPrefab(Clone)/loseText"));
			GameRun.Run("type " + rank + "PvpRankTabCtrl/searchInputText Sun", "tap " + rank + "PvpRankTabCtrl/searchRankBtn", "wait 1");
			// Searching "Sun" leaves a single row.
			Assert.Null(Program.FindPath(rank + "PvpRankTabCtrl/row 2/rankItemPrefab(Clone)"));
			// A tab switch drops the name searched for, so the search button then lists everyone.
			GameRun.Run("tap " + rank + "PvpRankTabCtrl/type 0", "wait 1", "tap " + rank + "PvpRankTabCtrl/searchRankBtn", "wait 1");
			Assert.NotNull(Program.FindPath(rank + "PvpRankTabCtrl/row 2/rankItemPrefab(Clone)"));
			GameRun.Run("tap " + rank + "tabs/tab fightingCapacity rank", "tap " + rank + "FightingCapacityRankTabCtrl/searchRankBtn", "wait 1");
			Assert.Equal("[#000000]1", Text(rank + "FightingCapacityRankTabCtrl/mineRank/rightContent"));
		}
	}

	[Fact]
	public void DrawTakesItsCostTheServerPicksThePrizeAndADrawWithoutCashIsRefused() {
		using (Server server = GameRun.City()) {
			Commander me = server.State.Commanders[0];
			string panel = "LotteryExPanelCtrl/panel/", card = panel + "itemsGroup/lotteryExPrefab(Clone)#3/";
			GameRun.Run("tap " + Quick + "lotteryBtn", "wait 1");
			Assert.Equal("Draw: 20 cash", Text(panel + "startCostLabel"));
			Assert.Equal("600 wood", Text(card + "title"));
			// A refresh changes card 3's prize from 600 wood to 30 cash. Only after it does the
			// refresh cost show as 10.
			GameRun.Run("tap " + panel + "refresh/refreshBtn", "wait 2");
			Assert.Equal("30 cash", Text(card + "title"));
			Assert.Equal("Refresh: 10 cash", Text(panel + "refreshCostLabel"));
			// The total is taken after the refresh, so only the draw's cost and the prize are in
			// the comparison.
			int before = Total();
			GameRun.Run("tap " + panel + "start/startBtn", "wait 3", "tap " + card + "backFaceBtn", "wait 2");
			Prize won = me.Prizes.Find(p => p.Opened);
			Assert.Equal(won.Title, Text(card + "title"));
			Assert.Equal(before - 20 + won.Amount, Total());
			// The next draw costs 30 instead of 20.
			Assert.Equal("Draw: 30 cash", Text(panel + "startCostLabel"));
			// Cash of 10 is below the 30 a draw now costs, so the draw is refused.
			me.Cash = 10;
			GameRun.Run("tap " + panel + "start/startBtn", "wait 1");
			Assert.Equal("Not enough cash to draw.", Text("TipBoxCtrl/panel/message"));
		}
	}

	[Fact]
	public void PvpReportDrawRulesCardsOutForCashAndPaysThePickedPrize() {
		using (Server server = GameRun.City()) {
			Commander me = server.State.Commanders[0];
			string panel = "LotteryPanelCtrl/panel/";
			// Same route to a won battle as the PVP tests: warning #1, archers then spearmen on
			// YuanShao's archers.
			GameRun.Run("wait 3", "tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1", "tap BattleWarningPanelCtrl/panel/scroll/warning(Clone)#1/button", "wait 3",
				"draw self Archers > remote YuanShao Archers", "wait 8", "draw self Spearmen > remote YuanShao Archers", "wait 25");
			Assert.Equal("Draws left: 1", Text("BattleReportV2Ctrl/panel/lottery/lotteryText"));
			me.Cash = 15;
			// Tapping paiChuBtn rules out cards 1 and 2. Card 3 shows the amount of PvpPrizes[3],
			// so card numbers index that list directly.
			GameRun.Run("tap BattleReportV2Ctrl/panel/lottery/lotteryBtn", "wait 2", "tap LotteryPanelCtrl/card 1/paiChuBtn", "tap LotteryPanelCtrl/card 2/paiChuBtn");
			Assert.Equal(me.PvpPrizes[3].Amount.ToString(), Text("LotteryPanelCtrl/card 3/curNum"));
			GameRun.Run("tap " + panel + "lotteryBtn");
			// With 15 cash, ruling out two cards costs too much.
			Assert.Equal("Not enough cash to rule these cards out.", Text("TipBoxCtrl/panel/message"));
			Prize prize = me.PvpPrizes[3];
			int before = me.Gold + me.Food + me.Wood + me.Cash;
			// huiFuBtn brings card 2 back, so only card 1 stays ruled out. The 10 taken below is
			// what that costs, within the 15 held.
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap LotteryPanelCtrl/card 2/huiFuBtn", "tap " + panel + "lotteryBtn", "wait 6", "tap LotteryPanelCtrl/card 3/frame", "wait 2");
			Assert.Equal(before - 10 + prize.Amount, me.Gold + me.Food + me.Wood + me.Cash);
			// The one draw the report offered has been used.
			Assert.Equal(0, me.PvpDraws);
			GameRun.Run("tap " + panel + "backBtn", "wait 5");
			Assert.Equal(2, Application.loadedLevel);
		}
	}

	[Fact]
	public void RedeemCodeGivesItsRewardOnceUnknownAndUsedRefused() {
		using (Server server = GameRun.City()) {
			string tab = "ShopManagerPanelCtrl/panel/ShopRedeemTabCtrl/";
			GameRun.Run("tap " + Quick + "shopQuickBtn", "wait 1", "tap ShopManagerPanelCtrl/panel/tabs/tab redeem");
			GameRun.Run("type " + tab + "redeemCodeTF NOSUCHCODE", "tap " + tab + "redeemBtn", "wait 1");
			Assert.Equal("Unknown code.", Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + tab + "redeemCodeTF WELCOME100", "tap " + tab + "redeemBtn", "wait 1");
			Assert.Equal("Redeemed: 100 cash.", Text("TipBoxCtrl/panel/message"));
			// 200 is the 100 cash the city starts with plus the code's 100.
			Assert.Equal(200, Cash());
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + tab + "redeemBtn", "wait 1");
			Assert.Equal("This code has been used.", Text("TipBoxCtrl/panel/message"));
			Assert.Equal(200, server.State.Commanders[0].Cash);
		}
	}

	[Fact]
	public void ShopListsGoodsAndTheMonthlyCardIsBoughtWithCashOrTheTipSaysTooLittle() {
		using (Server server = GameRun.City()) {
			string shop = "ShopManagerPanelCtrl/panel/", vip = shop + "VIPTabPanelCtrl/";
			GameRun.Run("tap " + Quick + "shopQuickBtn", "wait 1");
			Assert.Equal("[#000000]980 cash", Text(shop + "ShopTabCtrl/shopPaymentList/shopPaymentItemPrefab(Clone)#3/desc"));
			GameRun.Run("tap " + shop + "tabs/tab recovery", "wait 1");
			Assert.Equal("[#000000]cash300", Text(shop + "ShopRecoveryTabCtrl/recoveryBoxScroll/redata-0/info"));
			Assert.Equal("[#000000]30CNY", Text(shop + "ShopRecoveryTabCtrl/recoveryBoxScroll/redata-0/price"));
			GameRun.Run("tap " + shop + "tabs/tab vip", "wait 1", "tap " + vip + "confirmBtn");
			// The starting 100 cash is below the card's 300, so a confirm box offers to buy cash.
			// "no" closes it.
			Assert.Equal("Not enough cash: the monthly card costs 300. Buy cash?", Text("ConfirmBoxCtrl/panel/message"));
			GameRun.Run("tap ConfirmBoxCtrl/panel/noBtn");
			server.State.Commanders[0].Cash = 400;
			GameRun.Run("tap " + shop + "tabs/tab redeem", "type " + shop + "ShopRedeemTabCtrl/redeemCodeTF HARVEST", "tap " + shop + "ShopRedeemTabCtrl/redeemBtn", "wait 1");
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + shop + "tabs/tab vip", "wait 1", "tap " + vip + "confirmBtn", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			// 100 is the 400 less the card's 300.
			Assert.Equal(100, Cash());
			Assert.Equal("You are VIP now.", Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1");
			Assert.Equal("Active", Text(vip + "userStateText/rightContent"));
			// Once the card is active, its confirm button is disabled.
			Assert.False(Enabled(vip + "confirmBtn"));
		}
	}
}
