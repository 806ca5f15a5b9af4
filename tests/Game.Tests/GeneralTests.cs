// The generals' hall typed at the start against the server stand-in: searching finds a general for the
// recruit list, recruiting pays and stops at the hall's cap with the server's tip (one is then laid off),
// my generals show their attributes and skill, the wounded wait for treatment, a general is appointed to
// a function (a held one refused) and dismissed from it, and a skill is raised with skill points.
using GameServerStandIn;
using Xunit;

/// <summary>
/// Shares the "engine" collection, so these tests never run in parallel with the other engine
/// tests.
/// </summary>
[Collection("engine")]
public class GeneralTests {
	const string Gen = "GeneralManagerPanelCtrl/panel/";

	[Fact]
	public void SearchFindsAGeneralRecruitingStopsAtTheCapAndOneIsDismissed() {
		// Building prototype 8 is the generals' hall; Manage opens its panel and returns the
		// commander.
		Commander c = GameRun.Manage(8);
		Assert.Equal("XiahouDun", GameRun.Text(Gen + "GeneralSearchTabCtrl/genSelectGenCompCtrl/genMyIconCtrl/nameText"));
		// A search costs 100 gold, so 5000 drops to 4900, and the bubble names the general that
		// was found.
		GameRun.Run("tap " + Gen + "GeneralSearchTabCtrl/beginSearchBtn", "wait 1");
		Assert.Equal("YueJin", GameRun.Text("BubblePanelCtrl/panel/genName"));
		Assert.Equal(5000 - 100, c.Gold);
		GameRun.Run("tap " + Gen + "tabs/tab recruit", "wait 1");
		// The found general is Recruits[2], and its row is named "gen-2-" plus its Cgrid.
		Assert.Equal("YueJin", GameRun.Text(Gen + "GeneralRecruitPanelCtrl/genScroll/gen-2-" + c.Recruits[2].Cgrid + "/nameText"));
		GameRun.Run("tap " + Gen + "GeneralRecruitPanelCtrl/recruitBtn", "wait 1");
		// Each recruit answers with a tip, which must be dismissed with okBtn before the next tap
		// reaches the panel.
		Assert.Equal("ZhangLiao joins your generals.", GameRun.Text("TipBoxCtrl/panel/message"));
		GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1", "tap " + Gen + "GeneralRecruitPanelCtrl/recruitBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
		// Two recruits bring the count to 4, the hall's cap, so the account starts with two
		// generals.
		Assert.Equal(4, c.Generals.Count);
		GameRun.Run("tap " + Gen + "GeneralRecruitPanelCtrl/recruitBtn", "wait 1");
		Assert.Equal("The generals' hall holds 4 generals; dismiss one first.", GameRun.Text("TipBoxCtrl/panel/message"));
		Assert.Equal(4, c.Generals.Count);
		// Laying off goes through the My tab and a confirm box, which drops the count to 3 and
		// updates the label.
		GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1", "tap " + Gen + "tabs/tab my", "wait 1", "tap " + Gen + "GeneralMyPanelCtrl/layoffBtn", "wait 1",
			"tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Equal(3, c.Generals.Count);
		Assert.Equal("Generals: 3", GameRun.Text(Gen + "GeneralMyPanelCtrl/personNum"));
	}

	[Fact]
	public void MyGeneralsShowAttributesAndTheWoundedWaitForTreatment() {
		Commander c = GameRun.Manage(8);
		GameRun.Run("tap " + Gen + "tabs/tab my", "wait 1");
		string att = Gen + "GeneralMyPanelCtrl/contentScrollList/generalMyAttItemPrefab(Clone)/genMyAttCompCtrl/";
		// The panel's texts carry a colour tag before the value, and the assertions match it
		// exactly.
		Assert.Equal("[#000000]lv3", GameRun.Text(att + "nameAndLevel/rightContent"));
		Assert.Equal("[#000000]150", GameRun.Text(att + "genAttCompCtrl/upLimit/rightContent"));
		GameRun.Run("tap " + Gen + "tabs/tab treat", "wait 1");
		// Treat rows are named "gen - <id> - 0" with spaces, and Generals[1] is the wounded one at
		// 50 of 100 HP.
		string row = Gen + "GeneralTreatPanelCtrl/contentList/gen - " + c.Generals[1].Id + " - 0/";
		Assert.Equal("[#000000]XuChu", GameRun.Text(row + "genName"));
		Assert.Equal("50 / 100", GameRun.Text(row + "lifeBarLabel/rightContent"));
	}

	[Fact]
	public void TreatingAWoundedGeneralIsSpedUpForCashUntilHeIsHealed() {
		Commander c = GameRun.Manage(8);
		// With 200 cash, the first speed-up item costs 2 (200 to 198) and leaves under an hour
		// with HP unchanged; the second costs 150 (198 to 48), heals fully and removes the row.
		c.Cash = 200;
		string row = Gen + "GeneralTreatPanelCtrl/contentList/gen - " + c.Generals[1].Id + " - 0/";
		// The speed-up items are told apart by a "#n" suffix on their shared clone name.
		string speed = "SpeedUpPanelCtrl/panel/itemList/itemPrefab(Clone)#";
		GameRun.Run("tap " + Gen + "tabs/tab treat", "wait 1", "tap " + row + "treatBtn", "wait 1", "tap " + speed + "1/btn", "wait 1");
		Assert.Equal(198, c.Cash);
		Assert.StartsWith("00:59:", GameRun.Text("SpeedUpPanelCtrl/panel/remainTimeText"));
		Assert.Equal(50, c.Generals[1].Hp);
		GameRun.Run("tap " + speed + "2/btn", "wait 2");
		Assert.Equal(48, c.Cash);
		Assert.Equal(c.Generals[1].HpMax, c.Generals[1].Hp);
		Assert.Null(Program.FindPath(row + "genName"));
	}

	[Fact]
	public void AGeneralIsAppointedToAFunctionAndDismissed() {
		Commander c = GameRun.Manage(8);
		string row = Gen + "GeneralFunctionTabCtrl/scrollListFunction/func-0-1/";
		GameRun.Run("tap " + Gen + "tabs/tab function", "wait 1", "tap " + row + "commissionBtn", "wait 1");
		// Functions maps function id 1 to the appointed general's id.
		Assert.Equal(c.Generals[0].Id, c.Functions[1]);
		// The Appoint button still shows until the list reloads: the next candidate is refused the held post.
		GameRun.Run("tap " + Gen + "GeneralFunctionTabCtrl/genSelectGenCompCtrl/btnRight", "wait 1", "tap " + row + "commissionBtn", "wait 1");
		// The refused appointment leaves the first general in the post.
		Assert.Equal(c.Generals[0].Id, c.Functions[1]);
		// After the bubble's command button, the row shows the holder, XiahouDun.
		GameRun.Run("tap BubblePanelCtrl/panel/commandBtn", "wait 1");
		Assert.Equal("XiahouDun", GameRun.Text(row + "generalMyIconCtrl/nameText"));
		// A second tap on the same row dismisses the holder, so Functions empties and the button
		// reads "Appoint" again.
		GameRun.Run("tap " + row + "commissionBtn", "wait 1");
		Assert.Empty(c.Functions);
		Assert.Equal("Appoint", GameRun.Text(row + "commissionBtn"));
	}

	[Fact]
	public void ASkillIsRaisedWithSkillPointsUntilNoneAreLeft() {
		Commander c = GameRun.Manage(8);
		string my = Gen + "GeneralMyPanelCtrl/";
		string skill = my + "contentScrollList/generalMySkillItemPrefab(Clone)/";
		GameRun.Run("tap " + Gen + "tabs/tab my", "wait 1", "tap " + skill + "mustLearnBtn", "wait 1");
		// One raise takes the skill to level 2 and leaves 1 point, while the next level needs 2,
		// shown in red, so the learn button is disabled.
		Assert.Equal("2", GameRun.Text(skill + "skillCompCtrl/skillLevel"));
		Assert.Equal("[#000000]1", GameRun.Text(my + "skillPoint/rightContent"));
		Assert.Equal("[#ff0000]2", GameRun.Text(skill + "needSkillPoint/labelText"));
		Assert.False(Program.FindPath(skill + "mustLearnBtn").GetComponent<UIButton>().controlIsEnabled);
		// Switching to Generals[1], whose level is too low, gets the client's tip and spends no
		// skill point.
		GameRun.Run("tap " + my + "scrollMyGens/gen-1-" + c.Generals[1].Id + "/btn", "wait 1", "tap " + skill + "mustLearnBtn", "wait 1");
		Assert.Equal("The general's level is too low to raise this skill.", GameRun.Text("TipBoxCtrl/panel/message"));
		Assert.Equal(1, c.SkillPoints);
	}
}
