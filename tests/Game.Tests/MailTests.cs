// The messaging jobs typed at the start's console against the server stand-in: mail, chat and
// announcements, as CaoCao, with SunQuan as the other commander on the stand-in.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("engine")]
public class MailTests {
	const string Chat = "ChatManagerPanelCtrl/panel/";

	static bool Shown(string text) {
		return Program.Screen().Any(line => line.EndsWith(" = " + text));
	}

	/// <summary>SunQuan's client sends a command to the stand-in, as a second game would.</summary>
	static void AsSunQuan(Server server, string command) {
		Session session = server.State.SessionOf("");
		session.AccountId = server.State.Commanders[1].Aid;
		server.Dispatch("/s1/", null, "{\"c\":" + command + ",\"jid\":\"" + session.Id + "\"}");
	}

	[Fact]
	public void ChatLineShowsInItsChannelAndTheLastBarAndReachesTheOtherCommander() {
		using (Server server = GameRun.City()) {
			Commander sun = server.State.Commanders[1];
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround", "type " + Chat + "chatInputText Hello Wu", "tap " + Chat + "submitBtn", "wait 1");
			Assert.True(Shown("[#ca794c]I:Hello Wu"));
			Assert.Equal("Hello Wu", (string)sun.ChatQueue.Last()["content"]);
			GameRun.Run("tap " + Chat + "exitButton");
			Assert.Equal("[#ca794c]I:Hello Wu", GameRun.Text("ChatLastMsgPanelCtrl/context"));
			AsSunQuan(server, "1904,\"p\":{\"cha\":1,\"mtype\":1,\"content\":\"Hi Cao\",\"stime\":1,\"fname\":\"SunQuan\",\"fcid\":" + sun.CityId + "}");
			GameRun.Run("wait 6");
			Assert.Equal("[#ca794c]SunQuan:Hi Cao", GameRun.Text("ChatLastMsgPanelCtrl/context"));
		}
	}

	[Fact]
	public void PrivateChatFindsTheCommanderByNameAndAnEmptyLineIsNotSent() {
		using (Server server = GameRun.City()) {
			Commander sun = server.State.Commanders[1];
			int queued = sun.ChatQueue.Count;
			GameRun.Run("tap ChatLastMsgPanelCtrl/backGround", "tap " + Chat + "submitBtn", "wait 1");
			Assert.Equal(queued, sun.ChatQueue.Count);
			GameRun.Run("tap " + Chat + "changeTabBtn", "tap ChangeChatTypePanelCtrl/mainPanel/channels/say 2",
				"type ChatInputDialogCtrl/panel/textField CaoCao", "tap ChatInputDialogCtrl/panel/leftBtn");
			Assert.Equal("You cannot whisper to yourself.", GameRun.Text("TipBoxCtrl/message"));
			GameRun.Run("tap TipBoxCtrl/okBtn", "type ChatInputDialogCtrl/panel/textField Nobody", "tap ChatInputDialogCtrl/panel/leftBtn", "wait 1");
			Assert.Equal("No commander named Nobody.", GameRun.Text("TipBoxCtrl/message"));
			GameRun.Run("tap TipBoxCtrl/okBtn", "type ChatInputDialogCtrl/panel/textField SunQuan", "tap ChatInputDialogCtrl/panel/leftBtn", "wait 1");
			Assert.Equal("SunQuan", GameRun.Text(Chat + "changeTabBtn"));
			GameRun.Run("type " + Chat + "chatInputText Psst", "tap " + Chat + "submitBtn", "wait 1", "tap " + Chat + "tab 2");
			Assert.True(Shown("[#8663b4]I>SunQuan:Psst"));
			Assert.Equal(3, (int)sun.ChatQueue.Last()["cha"]);
		}
	}
}
