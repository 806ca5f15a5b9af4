// The messaging jobs typed at the start's console against the server stand-in: mail, chat and
// announcements, as CaoCao, with SunQuan as the other commander on the stand-in.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("engine")]
public class MailTests {
	const string Chat = "ChatManagerPanelCtrl/panel/";
	const string Bar = "PlayerPanelCtrl(Clone)/panel/toolBarScroll/";
	const string MailPanel = "MailManagerPanelCtrl/panel/";
	/// <summary>
	/// Inbox and Send build on MailPanel, so all three follow one panel path.
	/// </summary>
	const string Inbox = MailPanel + "MailAllPanelCtrl/";
	const string Send = MailPanel + "MailSendPanelCtrl/";

	static Mail Seeded(Commander c, string subject) {
		return c.Mails.Find(m => m.Subject == subject);
	}

	static bool Shown(string text) {
		// Screen lines end in " = " followed by the shown text, so this matches any object showing
		// exactly that text, whatever its path.
		return Program.Screen().Any(line => line.EndsWith(" = " + text));
	}

	/// <summary>SunQuan's client sends a command to the stand-in, as a second game would.</summary>
	static void AsSunQuan(Server server, string command) {
		// The session is pointed at SunQuan's account, and its Id goes in jid, so the command runs
		// as him.
		Session session = server.State.SessionOf("");
		session.AccountId = server.State.Commanders[1].Aid;
		// The command is spliced raw after "c":, so callers pass the number, a comma and the "p"
		// object. For example, 1904,"p":{...} yields {"c":1904,"p":{...},"jid":"..."}.
		server.Dispatch("/s1/", null, "{\"c\":" + command + ",\"jid\":\"" + session.Id + "\"}");
	}

	[Fact]
	public void ChatLineShowsInItsChannelAndTheLastBarAndReachesTheOtherCommanderWhoseLinePicksTheWhisperTarget() {
		using (Server server = GameRun.City()) {
			Commander sun = server.State.Commanders[1];
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround", "type " + Chat + "chatInputText Hello Wu", "tap " + Chat + "submitBtn", "wait 1");
			Assert.True(Shown("[#ca794c]I:Hello Wu"));
			Assert.Equal("Hello Wu", (string)sun.ChatQueue.Last()["content"]);
			GameRun.Run("tap " + Chat + "exitButton");
			Assert.Equal("[#ca794c]I:Hello Wu", GameRun.Text("ChatLastMsgPanelCtrl/context"));
			// fcid is SunQuan's city id. The six-second wait lets the line reach CaoCao's
			// last-message bar before it is read.
			AsSunQuan(server, "1904,\"p\":{\"cha\":1,\"mtype\":1,\"content\":\"Hi Cao\",\"stime\":1,\"fname\":\"SunQuan\",\"fcid\":" + sun.CityId + "}");
			GameRun.Run("wait 6");
			Assert.Equal("[#ca794c]SunQuan:Hi Cao", GameRun.Text("ChatLastMsgPanelCtrl/context"));
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround");
			// The row's path is cut from its screen line before "/context", so its backGround can
			// be tapped. That tap sets the whisper target that changeTabBtn then shows.
			string line = Program.Screen().First(l => l.EndsWith("/context = [#ca794c]SunQuan:Hi Cao"));
			GameRun.Run("tap " + line.Substring(0, line.IndexOf("/context")) + "/backGround");
			Assert.Equal("SunQuan", GameRun.Text(Chat + "changeTabBtn"));
		}
	}

	[Fact]
	public void ChatLineArrivingAfterATripToTheCampaignMapShowsOnce() {
		using (Server server = GameRun.City()) {
			Commander sun = server.State.Commanders[1];
			// The trip goes out to the campaign map, into a chapter and back to the city; Until
			// waits up to 2000 frames for each scene.
			GameRun.Run("tap " + Bar + "toolbar 9(Clone)/btn");
			Assert.True(Frames.Until(() => UnityEngine.Application.loadedLevel == 3, 2000));
			GameRun.Run("wait 2", "tap PVEChapterCtrl/scrollList/chapter(Clone)#1/btn", "wait 3", "tap PVEToolbarCtrl/panel/cityItem", "wait 3");
			// The city is back when its first building's object exists and input is unlocked; only
			// then is the line sent.
			Assert.True(Frames.Until(() => Program.FindPath("cb-1-" + server.State.Commanders[0].Buildings[0].Id) != null && !UIManager.instance.IsInputLocked));
			AsSunQuan(server, "1904,\"p\":{\"cha\":1,\"mtype\":1,\"content\":\"Hi Cao\",\"stime\":1,\"fname\":\"SunQuan\",\"fcid\":" + sun.CityId + "}");
			GameRun.Run("wait 6", "tap ChatLastMsgPanelCtrl/backGround");
			// Single fails if the line was added twice after the round trip.
			Assert.Single(Program.Screen(), l => l.StartsWith(Chat) && l.EndsWith("/context = [#ca794c]SunQuan:Hi Cao"));
		}
	}

	[Fact]
	public void LeagueChatLineReachesTheOtherMembersOnly() {
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			Commander cao = server.State.Commanders[0], sun = server.State.Commanders[1];
			server.State.Join(sun.League, cao, 3);
			Assert.True(Frames.Until(() => Program.FindPath("cb-1-" + sun.Buildings[0].Id) != null && !UIManager.instance.IsInputLocked));
			// Tab 1 is the league channel, whose lines show in blue with the sender's name.
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround", "tap " + Chat + "tab 1", "type " + Chat + "chatInputText Wu rises", "tap " + Chat + "submitBtn", "wait 1");
			Assert.True(Shown("[#4d98d2]SunQuan:Wu rises"));
			Assert.Equal("Wu rises", (string)cao.ChatQueue.Last()["content"]);
			// No commander outside SunQuan's league has the line in his queue.
			Assert.DoesNotContain(server.State.Commanders.Where(c => c.League != sun.League), c => c.ChatQueue.Any(l => (string)l["content"] == "Wu rises"));
		}
	}

	[Fact]
	public void PrivateChatFindsTheCommanderByNameAndAnEmptyLineIsNotSent() {
		using (Server server = GameRun.City()) {
			Commander sun = server.State.Commanders[1];
			// The count before the empty submit; an unchanged count afterwards shows nothing was
			// sent.
			int queued = sun.ChatQueue.Count;
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround", "tap " + Chat + "submitBtn", "wait 1");
			Assert.Equal(queued, sun.ChatQueue.Count);
			// "say 2" opens the whisper name dialog. CaoCao's own name is refused with no wait;
			// the unknown name is refused after one.
			GameRun.Run("tap " + Chat + "changeTabBtn", "tap ChangeChatTypePanelCtrl/mainPanel/channels/say 2",
				"type ChatInputDialogCtrl/panel/textField CaoCao", "tap ChatInputDialogCtrl/panel/leftBtn");
			Assert.Equal("You cannot whisper to yourself.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type ChatInputDialogCtrl/panel/textField Nobody", "tap ChatInputDialogCtrl/panel/leftBtn", "wait 1");
			Assert.Equal("No commander named Nobody.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "type ChatInputDialogCtrl/panel/textField SunQuan", "tap ChatInputDialogCtrl/panel/leftBtn", "wait 1");
			Assert.Equal("SunQuan", GameRun.Text(Chat + "changeTabBtn"));
			GameRun.Run("type " + Chat + "chatInputText Psst", "tap " + Chat + "submitBtn", "wait 1", "tap " + Chat + "tab 2");
			Assert.True(Shown("[#8663b4]I>SunQuan:Psst"));
			// The whisper arrives in SunQuan's queue on channel 3.
			Assert.Equal(3, (int)sun.ChatQueue.Last()["cha"]);
		}
	}

	[Fact]
	public void MailBoxesListPagesFromTheServerAndReadingLowersTheUnreadCount() {
		using (Server server = GameRun.City()) {
			GameRun.Run("tap " + Bar + "toolbar 4(Clone)/btn", "wait 1");
			// The inbox starts on page 1 of 2 with five unread. Moving to page 2 and opening the
			// system tab bring the toolbar badge to 4 and then 3.
			Assert.Equal("Page 1 / 2", GameRun.Text(Inbox + "mailBoxShowPage"));
			Assert.Equal("[#000000]SunQuan", GameRun.Text(Inbox + "mailBoxList/mail-0-" + Seeded(server.State.Commanders[0], "Alliance").Id + "/addresserText"));
			Assert.Equal("Unread: 5", GameRun.Text(Inbox + "mailBoxTitle"));
			Assert.Equal("5", GameRun.Text(Bar + "toolbar 4(Clone)/unread/numText"));
			GameRun.Run("tap " + Inbox + "rightArrowBtn", "wait 1");
			Assert.Equal("Page 2 / 2", GameRun.Text(Inbox + "mailBoxShowPage"));
			Assert.Equal("4", GameRun.Text(Bar + "toolbar 4(Clone)/unread/numText"));
			GameRun.Run("tap " + MailPanel + "tabs/tab system", "wait 1");
			// Counts the system tab's rows whose shown text is the black-tagged sender System.
			Assert.Equal(5, Program.Screen().Count(l => l.StartsWith(MailPanel + "MailSystemPanelCtrl/mailBoxList/") && l.EndsWith("[#000000]System")));
			Assert.Equal("3", GameRun.Text(Bar + "toolbar 4(Clone)/unread/numText"));
			GameRun.Run("tap " + MailPanel + "tabs/tab player", "wait 1");
			Assert.Equal("Page 1 / 1", GameRun.Text(MailPanel + "MailPlayerPanelCtrl/mailBoxShowPage"));
		}
	}

	[Fact]
	public void TheLeagueMapsToolbarAndChatBarOpenTheMailAndChatPanels() {
		// As SunQuan, the league map's toolbar 4 opens the same mail panel, and its chat bar opens
		// the chat panel.
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			GameRun.WaitForCity(server, "W100002");
			GameRun.Run("tap " + Bar + "toolbar 9(Clone)/btn");
			Assert.True(Frames.Until(() => UnityEngine.Application.loadedLevel == 3, 2000));
			GameRun.Run("wait 3", "tap PVEToolbarCtrl/panel/leagueBtn");
			Assert.True(Frames.Until(() => UnityEngine.Application.loadedLevel == 15, 2000));
			GameRun.Run("wait 3", "tap LeagueToolbarCtrl/panel/toolBarScroll/toolbar 4(Clone)/btn", "wait 1");
			Assert.Equal("Page 1 / 1", GameRun.Text(Inbox + "mailBoxShowPage"));
			// On the league map the chat bar sits under a panel object, unlike the city's
			// ChatLastMsgPanelCtrl/backGround.
			GameRun.Run("tap ChatLastMsgPanelCtrl/panel/backGround");
			Assert.Equal("Send", GameRun.Text(Chat + "submitBtn"));
		}
	}

	[Fact]
	public void ReadingAMailShowsItsItemsWhichCanBeTakenOnceThenHidesItsButtonAndDeletingRemovesIt() {
		using (Server server = GameRun.City()) {
			Mail gift = Seeded(server.State.Commanders[0], "Welcome gift");
			// The gift's row is opened by its pressedBtn; its text and a "Lv 1" item show.
			GameRun.Run("tap " + Bar + "toolbar 4(Clone)/btn", "wait 1", "tap " + Inbox + "mailBoxList/mail-1-" + gift.Id + "/pressedBtn", "wait 1");
			Assert.True(Shown("[#000000]Take the items of this mail."));
			Assert.True(Shown("Lv 1"));
			Assert.Equal("Take", GameRun.Text(Inbox + "mailContentCtrl/leftBtn"));
			GameRun.Run("tap " + Inbox + "mailContentCtrl/leftBtn", "wait 1");
			Assert.Equal("Taken: Iron sword.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Empty(gift.Items);
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1", "tap " + Inbox + "mailBoxList/mail-1-" + gift.Id + "/pressedBtn", "wait 1");
			// Scaled to zero, the button is neither listed nor pressed: no reply (1105) goes out.
			Assert.Null(Program.FindPath(Inbox + "mailContentCtrl/leftBtn"));
			Assert.DoesNotContain(Program.Screen(), line => line.StartsWith(Inbox + "mailContentCtrl/leftBtn"));
			// The tap on the missing button is still typed; the reply form's subject then must not
			// read "Re: Welcome gift".
			GameRun.Run("tap " + Inbox + "mailContentCtrl/leftBtn", "wait 1");
			Assert.NotEqual("Re: Welcome gift", GameRun.Text(Send + "themeTf"));
			// The right button deletes the mail after the confirm box.
			GameRun.Run("tap " + Inbox + "mailContentCtrl/rightBtn", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			Assert.Equal("1 mail(s) deleted.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.DoesNotContain(gift, server.State.Commanders[0].Mails);
			// The sword is in the bag's first free cell.
			Item sword = server.State.Commanders[0].Bag.Find(i => i.Name == "Iron sword");
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + Bar + "toolbar 2(Clone)/btn", "wait 1");
			Assert.NotNull(Program.FindPath("GeneralEquipmentPanelCtrl/content/bagCtrl/cells/bagcell_4/bagitem-" + sword.Id));
		}
	}

	[Fact]
	public void MailToACommanderPickedFromTheRankListArrivesInHisInboxAndAnUnknownNameIsRefused() {
		using (Server server = GameRun.City()) {
			GameRun.Run("tap " + Bar + "toolbar 0(Clone)/btn", "wait 1");
			string row = Program.Screen().First(l => l.Contains("/playerText = ") && l.EndsWith("SunQuan"));
			// SunQuan's rank row path is cut from the screen line ending with his name; selecting
			// it fills the addressee of the mail form.
			GameRun.Run("tap " + row.Substring(0, row.IndexOf("/playerText")) + "/selectMask", "tap RankManagerPanelCtrl/panel/PlayerRankTabCtrl/sendMailBtn", "wait 1");
			Assert.Equal("SunQuan", GameRun.Text(Send + "addresseeTf"));
			GameRun.Run("type " + Send + "themeTf Hello", "type " + Send + "contentTf March at dawn", "tap " + Send + "sendBtn", "wait 1");
			Assert.Equal("Mail sent to SunQuan.", GameRun.Text("TipBoxCtrl/panel/message"));
			Mail sent = Seeded(server.State.Commanders[1], "Hello");
			Assert.Equal("CaoCao", sent.From);
			Assert.Equal("March at dawn", sent.Content);
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1");
			// After the OK the form is cleared and its send button disabled.
			Assert.Equal("", GameRun.Text(Send + "addresseeTf"));
			Assert.False(Program.FindPath(Send + "sendBtn").GetComponent<UIButton>().controlIsEnabled);
			GameRun.Run("type " + Send + "addresseeTf Nobody", "type " + Send + "themeTf Hello", "type " + Send + "contentTf Hi", "tap " + Send + "sendBtn", "wait 1");
			Assert.Equal("No commander named Nobody.", GameRun.Text("TipBoxCtrl/panel/message"));
		}
	}

	[Fact]
	public void AnnouncementsListFromTheServerAndShowOneText() {
		using (Server server = GameRun.City()) {
			const string Ann = "AnnManagerPanelCtrl/contentPanel/";
			// The announcements badge starts at 2 unread.
			Assert.Equal("2", GameRun.Text(Bar + "toolbar 5(Clone)/unread/numText"));
			GameRun.Run("tap " + Bar + "toolbar 5(Clone)/btn", "wait 1");
			Assert.Equal("Maintenance", GameRun.Text(Ann + "scrollList/itemPrefab(Clone)#1/titleText"));
			Assert.Equal("[#000000]Maintenance on Friday.", GameRun.Text(Ann + "detailScrollList/detailObjectPrefab(Clone)/line 1"));
			// The newest is asked for twice (directly and as its row is selected); the badge and the panel keep the one still unread.
			Assert.Equal("1", GameRun.Text(Bar + "toolbar 5(Clone)/unread/numText"));
			Assert.Equal("Unread: 1", GameRun.Text(Ann + "unreadTitle"));
			// Selecting the second row reads it, which brings the count to 0.
			GameRun.Run("tap " + Ann + "scrollList/itemPrefab(Clone)#2/bgBtn", "wait 1");
			Assert.Equal("Unread: 0", GameRun.Text(Ann + "unreadTitle"));
			// The unread badge object is removed, not just set to 0.
			Assert.Null(Program.FindPath(Bar + "toolbar 5(Clone)/unread"));
			Assert.Equal("[#000000]Build your city.", GameRun.Text(Ann + "detailScrollList/detailObjectPrefab(Clone)/line 2"));
			Assert.Equal(2, server.State.Commanders[0].ReadNotices.Count);
		}
	}
}
