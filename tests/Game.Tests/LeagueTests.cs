// The league jobs typed at the start's console against the server stand-in: CaoCao (player@example.com,
// no league) reaches the league list by the player panel's toolbar; SunQuan (second@example.com), who
// leads Wu, reaches his league map by the campaign map's league button.
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LeagueTests {
	const string List = "LeagueListManagePanelCtrl/panel/LeagueListTabCtrl/";
	/// <summary>
	/// Path prefix of the create tab; the tests append the name field (with the typed text after a
	/// space) or createBtn.
	/// </summary>
	const string Create = "LeagueCreateManagerCtrl/panel/LeagueCreateTabCtrl/";
	/// <summary>
	/// Ends in "toolbar " with a trailing space, so appending an index and "(Clone)/btn" names one
	/// button. For example, Bar + "0(Clone)/btn" is the first button, which the helpers also wait
	/// for as the sign that the league map has its toolbar.
	/// </summary>
	const string Bar = "LeagueToolbarCtrl/panel/toolBarScroll/toolbar ";

	/// <summary>CaoCao's city, then the league button of the player panel's toolbar.</summary>
	static Server LeagueList() {
		// The default sign-in; the tests below treat this commander as CaoCao, who has no league
		// in the seeded state.
		Server server = GameRun.City();
		// For a commander without a league, toolbar button 7 opens the league list. For a member,
		// the same button loads the league map (scene 15), as the member tests below wait for.
		GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 7(Clone)/btn", "wait 1");
		return server;
	}

	/// <summary>SunQuan's city, the campaign map, then its league button: his league Wu's map (scene 15).</summary>
	static Server SunQuanLeague() {
		return SunQuanLeagueWith(server => { });
	}

	/// <summary>As SunQuanLeague, with the stand-in's state set first.</summary>
	static Server SunQuanLeagueWith(System.Action<Server> seed) {
		// The key/value pairs set the stored account id and password to the second seeded account,
		// so the client signs in as SunQuan rather than as the default commander.
		Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2");
		seed(server);
		GameRun.WaitForCity(server, "W100002");
		// Toolbar 9 leads to the campaign map; after three seconds its league button takes
		// SunQuan, who leads Wu, to his league's map.
		GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 9(Clone)/btn", "wait 3", "tap PVEToolbarCtrl/panel/leagueBtn");
		// The scene index alone is not enough: callers tap league toolbar buttons next, so the
		// first button must exist too. Until returns false if the condition is not met in time,
		// which fails the assert.
		Assert.True(Frames.Until(() => Application.loadedLevel == 15 && Program.FindPath(Bar + "0(Clone)/btn") != null));
		GameRun.Run("wait 1");
		return server;
	}

	static League Wu(Server server) {
		return server.State.Leagues.First(l => l.Name == "Wu");
	}

	[Fact]
	public void LeagueListShowsLeaguesAndDetailsAndApplyingIsKept() {
		using (Server server = LeagueList()) {
			// Names in these lists carry a black colour tag, so expected texts include it.
			Assert.Equal("[#000000]Wu", GameRun.Text(List + "boxScrollList/item0/leagueName"));
			Assert.Equal("[#000000]Shu", GameRun.Text(List + "boxScrollList/item1/leagueName"));
			Assert.Equal("[#000000]SunQuan", GameRun.Text(List + "detailCtrl/leagueAdminNameAtt/rightContent"));
			GameRun.Run("tap " + List + "boxScrollList/item1/bgBtn", "wait 1");
			Assert.Equal("[#000000]LiuBei", GameRun.Text(List + "detailCtrl/leagueAdminNameAtt/rightContent"));
			GameRun.Run("tap " + List + "detailCtrl/join", "wait 1");
			Assert.Equal("Applied to join Shu.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + List + "detailCtrl/join", "wait 1");
			Assert.Equal("already applied", GameRun.Text("TipBoxCtrl/panel/message"));
			// Single fails on zero or on two entries, so this shows the first apply was recorded
			// and the refused second one added nobody.
			Assert.Equal("CaoCao", server.State.Leagues.First(l => l.Name == "Shu").Applicants.Single().Name);
		}
	}

	/// <summary>
	/// A one-letter name is refused with no wait in between. The taken name Shu is refused only
	/// after a wait. The accepted name Wei moves CaoCao onto the new league's map.
	/// </summary>
	[Fact]
	public void CreateRefusesShortAndTakenNamesThenLoadsTheNewLeaguesMap() {
		using (Server server = LeagueList()) {
			GameRun.Run("tap " + List + "detailCtrl/create", "wait 1", "type " + Create + "leagueNameTf W", "tap " + Create + "createBtn");
			Assert.Equal("The name takes at least 2 characters.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + Create + "leagueNameTf Shu", "tap " + Create + "createBtn", "wait 1");
			Assert.Equal("league name already used", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + Create + "leagueNameTf Wei", "tap " + Create + "createBtn");
			// Both the scene index and slot 0's city object are waited for, because the next
			// assert reads the city's name label.
			Assert.True(Frames.Until(() => Application.loadedLevel == 15 && Program.FindPath("pos_all/pos_0/city-1") != null));
			Assert.Equal("CaoCao", GameRun.Text("city name(Clone)/nameText"));
			Commander caoCao = server.State.Commanders[0];
			Assert.Equal("Wei", caoCao.League.Name);
			Assert.Equal(4000, caoCao.Gold);
		}
	}

	/// <summary>
	/// Slot 0 of Wu's map is SunQuan's own city. From the league toolbar, button 9 goes back to the
	/// campaign map (scene 3). The campaign map's league button returns to scene 15, and button 8
	/// leads to the city (scene 2).
	/// </summary>
	[Fact]
	public void LeagueMapShowsCitiesAndDetailsAndTheToolbarLeadsBack() {
		using (Server server = SunQuanLeague()) {
			GameRun.Run("tap pos_all/pos_0/btnCollider-0", "wait 1");
			Assert.Equal("SunQuan", GameRun.Text("LeagueCityDetailPanelCtrl/panel/playerAtt/rightContent"));
			Assert.Equal("Wu", GameRun.Text("LeagueCityDetailPanelCtrl/panel/joinLeagueAtt/rightContent"));
			Assert.Equal("Wu", GameRun.Text("LeagueDescPanelCtrl/leagueNameAtt/rightContent"));
			GameRun.Run("tap LeagueMutiPVE", "wait 1");
			// The tip is compared with the localized string rather than a literal, so the check
			// holds for whichever language table is loaded.
			Assert.Equal(I18NManager.Instance.GetProp("lea.muti.pve.tip"), GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn");
			GameRun.Run("tap " + Bar + "9(Clone)/btn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 3));
			GameRun.Run("wait 3", "tap PVEToolbarCtrl/panel/leagueBtn");
			// Waits for button 8 specifically, since that is the one tapped next.
			Assert.True(Frames.Until(() => Application.loadedLevel == 15 && Program.FindPath(Bar + "8(Clone)/btn") != null));
			GameRun.Run("tap " + Bar + "8(Clone)/btn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2));
		}
	}

	/// <summary>
	/// Buttons 3, 5, 7, 6 and 2 open the garrison, ranking, PVP, league list and report history
	/// panels. Each of the first three panels is closed by its exit button before the next tap, so
	/// only the panel being checked is open when its paths are read.
	/// </summary>
	[Fact]
	public void EachToolbarButtonOfTheLeagueMapOpensItsPanelWithItsContent() {
		using (Server server = SunQuanLeague()) {
			GameRun.Run("tap " + Bar + "3(Clone)/btn", "wait 2");
			Assert.NotNull(Program.FindPath("GarrisonManagerPanelCtrl/panel/GarrisonTabPanelCtrl/gensScrollList/gen - 100040 - 0"));
			GameRun.Run("tap GarrisonManagerPanelCtrl/panel/exitButton", "tap " + Bar + "5(Clone)/btn", "wait 2");
			Assert.Equal("[#000000]CaoCao", GameRun.Text("RankManagerPanelCtrl/panel/PlayerRankTabCtrl/row 1/rankItemPrefab(Clone)/playerText"));
			// With the seeded commanders the player ranking fits on one page, with CaoCao in row
			// 1.
			Assert.Equal("Page 1 / 1", GameRun.Text("RankManagerPanelCtrl/panel/PlayerRankTabCtrl/page"));
			GameRun.Run("tap RankManagerPanelCtrl/panel/exitButton", "tap " + Bar + "7(Clone)/btn", "wait 2");
			Assert.Equal("LiuBei", GameRun.Text("PVPManagerPanelCtrl/panel/curEnemyScroll/item- 100068 - 2/playerItemCompCtrl/nameText"));
			GameRun.Run("tap PVPManagerPanelCtrl/panel/exitButton", "tap " + Bar + "6(Clone)/btn", "wait 2");
			Assert.Equal("[#000000]Shu", GameRun.Text(List + "boxScrollList/item1/leagueName"));
			GameRun.Run("tap " + Bar + "2(Clone)/btn", "wait 1");
			Assert.NotNull(Program.FindPath("ReportHistoryPanelCtrl/panel/backBtn"));
		}
	}

	/// <summary>
	/// Path prefix of the league manage panel shared by the remaining tests; its tabs are named
	/// "tab point N/tab N".
	/// </summary>
	const string Manage = "LeagueManagePanelCtrl/panel/";

	[Fact]
	public void ManageEditsTheNoticeAdmitsAnApplicantAndExpelsHim() {
		using (Server server = SunQuanLeague()) {
			Wu(server).Applicants.Add(server.State.Commanders[0]);
			GameRun.Run("tap " + Bar + "0(Clone)/btn", "wait 1");
			Assert.Equal("[#000000]SunQuan", GameRun.Text(Manage + "LeagueManageBaseInfoPanelCtrl/leagueAdminNameAtt/rightContent"));
			GameRun.Run("type " + Manage + "LeagueManageBaseInfoPanelCtrl/managerMemberInput Hold the river.",
				"tap " + Manage + "LeagueManageBaseInfoPanelCtrl/btn 0", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
			Assert.Equal("Hold the river.", Wu(server).Desc);
			// Tab 2 holds the applicants; btnPass admits the one seeded applicant.
			GameRun.Run("tap " + Manage + "tab point 2/tab 2", "wait 1", "tap " + Manage + "LeagueManageApplicantPanelCtrl/btnPass", "wait 1");
			Assert.Equal("CaoCao joined the league.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + Manage + "tab point 1/tab 1", "wait 1");
			string member = Manage + "LeagueManageMemberPanelCtrl/";
			Assert.Equal("[#000000]CaoCao", GameRun.Text(member + "scrollList/item- 100002 - 1/cityName"));
			GameRun.Run("tap " + member + "scrollList/item- 100002 - 1/btn", "wait 1");
			// The tapped member's job shows the localized name of post 3.
			Assert.Equal("[#000000]" + I18NManager.Instance.GetProp("league.post.3"), GameRun.Text(member + "leagueJob/rightContent"));
			GameRun.Run("tap " + member + "0", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			Assert.Equal("CaoCao was expelled.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Null(server.State.Commanders[0].League);
		}
	}

	/// <summary>
	/// Join makes CaoCao a member of Wu before he opens the toolbar, so button 7 now loads the
	/// league map instead of the list.
	/// </summary>
	[Fact]
	public void AMemberHasNoLeadersTabsLeavesAndIsBackInHisCity() {
		using (Server server = GameRun.City()) {
			server.State.Join(Wu(server), server.State.Commanders[0], 3);
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 7(Clone)/btn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 15 && Program.FindPath(Bar + "0(Clone)/btn") != null));
			GameRun.Run("wait 1", "tap " + Bar + "0(Clone)/btn", "wait 1");
			// A member's tab 2 carries the lea.manage.tab.4 label. There is no tab 3, which for
			// the leader is the invite tab.
			Assert.Equal(I18NManager.Instance.GetProp("lea.manage.tab.4"), GameRun.Text(Manage + "tab point 2/tab 2"));
			Assert.Null(Program.FindPath(Manage + "tab point 3/tab 3"));
			// For a member, button 0 of base info is leave rather than save; after the confirm and
			// the OK he is back in scene 2.
			GameRun.Run("tap " + Manage + "LeagueManageBaseInfoPanelCtrl/btn 0", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			Assert.Equal("You left the league.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2));
			Assert.Single(Wu(server).Members);
		}
	}

	[Fact]
	public void AMemberExpelledMeanwhileIsToldAndLeavesTheMap() {
		using (Server server = GameRun.City()) {
			server.State.Join(Wu(server), server.State.Commanders[0], 3);
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 7(Clone)/btn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 15 && Program.FindPath(Bar + "0(Clone)/btn") != null));
			GameRun.Run("wait 1", "tap " + Bar + "0(Clone)/btn", "wait 1");
			server.State.Leave(server.State.Commanders[0], "was expelled");
			GameRun.Run("tap " + Manage + "tab point 1/tab 1", "wait 1");
			Assert.Equal("You are no longer in a league.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2));
		}
	}

	[Fact]
	public void InviteByNameShowsInEventsAndTheInvitedAcceptsByMail() {
		using (Server server = SunQuanLeague()) {
			string invite = Manage + "LeagueManageInvitePanelCtrl/";
			// Tab 3 is the invite tab: CaoCao is searched by name, then invited.
			GameRun.Run("tap " + Bar + "0(Clone)/btn", "wait 1", "tap " + Manage + "tab point 3/tab 3", "wait 1",
				"type " + invite + "searchInputText CaoCao", "tap " + invite + "btnSearch", "wait 1", "tap " + invite + "btnInvite", "wait 1");
			Assert.Equal("CaoCao is invited.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + invite + "btnInvite", "wait 1");
			Assert.Equal("CaoCao is invited already", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + Manage + "tab point 4/tab 4", "wait 1");
			Assert.Equal("SunQuan invited CaoCao.", GameRun.Text(Manage + "LeagueManageEventPanelCtrl/scrollList/itemPrefab(Clone)/message"));
		}
		using (Server server = GameRun.City()) {
			Session sunQuan = server.State.SessionOf("");
			sunQuan.AccountId = server.State.Commanders[1].Aid;
			// The command carries CaoCao's city id as icid; the system mail read below comes from
			// this dispatch.
			server.Dispatch("/s1/", null, "{\"c\":1726,\"p\":{\"icid\":" + server.State.Commanders[0].CityId + "},\"jid\":\"" + sunQuan.Id + "\"}");
			string mail = "MailManagerPanelCtrl/panel/MailSystemPanelCtrl/mailContentCtrl/";
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 4(Clone)/btn", "wait 1", "tap MailManagerPanelCtrl/panel/tabs/tab system", "wait 1");
			Assert.Equal("[#000000]SunQuan invites you to join Wu.", GameRun.Text(mail + "scrollContent/normalMailContentPrefab(Clone)/mailContext"));
			GameRun.Run("tap " + mail + "leftBtn", "wait 1");
			Assert.Equal("You joined Wu.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal("Wu", server.State.Commanders[0].League.Name);
		}
	}

	[Fact]
	public void PresentGivesResourcesToAMembersCityAndTheServerRefusesMoreThanTheCap() {
		// Seeding CaoCao into Wu before the map loads puts his city at slot 1 of Wu's map.
		using (Server server = SunQuanLeagueWith(s => s.State.Join(Wu(s), s.State.Commanders[0], 3))) {
			string present = "LeaguePresentManagerPanelCtrl/panel/LeaguePresentTabCtrl/";
			GameRun.Run("tap pos_all/pos_1/btnCollider-1", "wait 1", "tap LeagueCityDetailPanelCtrl/panel/msgSendResourceBtn", "wait 1");
			Assert.Equal("[#000000]Present resources to CaoCao.", GameRun.Text(present + "mailPanelTitle"));
			GameRun.Run("type " + present + "contentScrollList/itemPrefab(Clone)#1/slider 0.1", "type " + present + "contentScrollList/itemPrefab(Clone)#2/slider 1",
				"tap " + present + "btnAssign", "wait 1");
			Assert.Equal("the present is refused", GameRun.Text("TipBoxCtrl/panel/message"));
			// The panel is reopened, and this time only row #1 is set to 0.1 before sending.
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap pos_all/pos_1/btnCollider-1", "wait 1", "tap LeagueCityDetailPanelCtrl/panel/msgSendResourceBtn", "wait 1",
				"type " + present + "contentScrollList/itemPrefab(Clone)#1/slider 0.1", "tap " + present + "btnAssign", "wait 1");
			Assert.Equal("The present is sent to CaoCao.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal(5500, server.State.Commanders[0].Gold);
			Assert.Equal(4500, server.State.Commanders[1].Gold);
		}
	}

	/// <summary>
	/// Toolbar 1 opens the oppose panel, with Shu in row 0 and no wins. The conquer tab's enter
	/// button loads Shu's map, whose city reads LiuBei, and myLeagueBtn brings SunQuan back to Wu's
	/// map.
	/// </summary>
	[Fact]
	public void OpposedAndConquerableLeaguesListedAndEnteringLoadsThatLeaguesMap() {
		using (Server server = SunQuanLeague()) {
			string oppose = "LeagueOpposeManagerCtrl/panel/";
			GameRun.Run("tap " + Bar + "1(Clone)/btn", "wait 1");
			Assert.Equal("[#000000]Shu", GameRun.Text(oppose + "LeagueOpposeTabCtrl/row 0/leagueOpposeCompPrefab(Clone)/nameText"));
			Assert.Equal("[#000000]0", GameRun.Text(oppose + "LeagueOpposeTabCtrl/row 0/leagueOpposeCompPrefab(Clone)/winText"));
			GameRun.Run("tap " + oppose + "tabs/tab conquer", "wait 1");
			Assert.Equal("[#000000]Shu", GameRun.Text(oppose + "LeagueConquerTabCtrl/row 0/leagueConquerCompPrefab(Clone)/nameText"));
			GameRun.Run("tap " + oppose + "LeagueConquerTabCtrl/row 0/leagueConquerCompPrefab(Clone)/selectMask", "tap " + oppose + "LeagueConquerTabCtrl/enterBtn");
			// Waits for myLeagueBtn, which exists on the other league's map and is tapped next.
			Assert.True(Frames.Until(() => Program.FindPath("LeagueMyLeagueBtnCtrl/panel/myLeagueBtn") != null));
			Assert.Equal("LiuBei", GameRun.Text("city name(Clone)/nameText"));
			GameRun.Run("wait 1", "tap LeagueMyLeagueBtnCtrl/panel/myLeagueBtn");
			Assert.True(Frames.Until(() => Program.FindPath(Bar + "0(Clone)/btn") != null));
			Assert.Equal("SunQuan", GameRun.Text("city name(Clone)/nameText"));
		}
	}

	[Fact]
	public void ListSearchRefusesBlankTextAndFindsByNameAndTheRankingOrdersByHonour() {
		using (Server server = LeagueList()) {
			// The search text is three spaces; a blank-only text gets the invalid-search tip.
			GameRun.Run("type " + List + "searchText   ", "tap " + List + "searchBtn");
			Assert.Equal(I18NManager.Instance.GetProp("lea.lealist.search.text.invalid"), GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type " + List + "searchText Sh", "tap " + List + "searchBtn", "wait 1");
			Assert.Equal("[#000000]Shu", GameRun.Text(List + "boxScrollList/item0/leagueName"));
			// Searching "Sh" leaves Shu as the only row: item1 does not exist.
			Assert.Null(Program.FindPath(List + "boxScrollList/item1"));
			// After closing the list, toolbar 0 opens the ranking; its league tab orders Wu above
			// Shu.
			GameRun.Run("tap LeagueListManagePanelCtrl/panel/closeBtn", "wait 1", "tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 0(Clone)/btn", "wait 1",
				"tap RankManagerPanelCtrl/panel/tabs/tab league rank", "wait 1");
			Assert.Equal("Wu", GameRun.Text("RankManagerPanelCtrl/panel/LeagueRankTabCtrl/row 1/rankItemPrefab(Clone)/nameText"));
			Assert.Equal("Shu", GameRun.Text("RankManagerPanelCtrl/panel/LeagueRankTabCtrl/row 2/rankItemPrefab(Clone)/nameText"));
		}
	}

	[Fact]
	public void TheLeaderDismissesTheLeagueAndItsMembersAreOut() {
		// With CaoCao seeded as a member, the test checks that dismissing clears his league too,
		// not only the leader's.
		using (Server server = SunQuanLeagueWith(s => s.State.Join(Wu(s), s.State.Commanders[0], 3))) {
			// For the leader, button 1 of base info dismisses the league after the confirm box.
			GameRun.Run("tap " + Bar + "0(Clone)/btn", "wait 1", "tap " + Manage + "LeagueManageBaseInfoPanelCtrl/btn 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			Assert.Equal("The league is dismissed.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2));
			Assert.DoesNotContain(server.State.Leagues, l => l.Name == "Wu");
			Assert.Null(server.State.Commanders[0].League);
		}
	}
}
