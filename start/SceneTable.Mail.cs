// The start's scene table, messaging part: in the city (scene 2) the unread badges of the toolbar's mail
// and announcement buttons; in the city and on the league map (scene 15) the mail panel with its four
// tabs (the three boxes and the send tab, named as GetTabIndexByUITab reads them), the chat panel with
// its three channel tabs, the channel picker and the name dialog, and the announcements panel, with the
// arrays their code indexes. Rows and contents are copies of placeholder prefabs that get their
// controllers on first use.
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static void Messaging(CityManager city) {
		GameObject[] toolbar = city.playerPanelPrefab.GetComponent<PlayerPanelCtrl>().allBtnsPrefab;
		Child(toolbar[4], "unread").AddComponent<UnreadNumTipCtrl>().funType = UnreadNumTipCtrl.CROSS_CTRL_MAIL;
		Child(toolbar[5], "unread").AddComponent<UnreadNumTipCtrl>().funType = 5;
		MessagingPanels();
	}

	/// <summary>The mail, chat and announcement panels, in the city and on the league map (scene 15), whose toolbar and chat bar open them too.</summary>
	static void MessagingPanels() {
		AbstractManagerPanelCtrl mail = ManagerPanel(typeof(MailManagerPanelCtrl), new[] { "tab all", "tab system", "tab player", "tab send mail" },
			typeof(MailAllPanelCtrl), typeof(MailSystemPanelCtrl), typeof(MailPlayerPanelCtrl), typeof(MailSendPanelCtrl));
		for (int i = 0; i < 3; i++) {
			MailContentCtrl content = mail.allTabCtrls[i].transform.Find("mailContentCtrl").GetComponent<MailContentCtrl>();
			MailEquipContentItemCtrl equip = content.equipMailContentPrefab.AddComponent<MailEquipContentItemCtrl>();
			equip.normalRewardCells = new[] { RewardRow(equip.gameObject, "row 1"), RewardRow(equip.gameObject, "row 2") };
			Child(equip.bagItemPrefab, "level").AddComponent<SpriteText>();
			GameObject icon = Child(equip.bagItemPrefab, "icon");
			icon.AddComponent<Renderer>();
			icon.AddComponent<SimpleSprite>();
			equip.bagItemPrefab.AddComponent<UIStateToggleBtn>();
			equip.transform.parent = prefabs.transform;
		}
		Activate(mail);

		Panel("ChatManagerPanelCtrl", typeof(ChatManagerPanelCtrl));
		ChatManagerPanelCtrl chat = (ChatManagerPanelCtrl)Object.FindObjectOfType(typeof(ChatManagerPanelCtrl));
		chat.tabBtns = new CustomUIToggle[3];
		for (int i = 0; i < 3; i++) {
			chat.tabBtns[i] = Child(chat.transform.GetChild(0).gameObject, "tab " + i).AddComponent<CustomUIToggle>();
			chat.tabBtns[i].stateNames = new[] { "off", "on", "close" };
		}
		chat.changeTabBtn.stateNames = new[] { "off", "on" };

		GameObject type = new GameObject("ChangeChatTypePanelCtrl");
		type.SetActive(false);
		ChangeChatTypePanelCtrl picker = type.AddComponent<ChangeChatTypePanelCtrl>();
		picker.changePanels = new UIPanelBase[] { Child(picker.mainPanel.gameObject, "channels").AddComponent<UIPanel>() };
		picker.changePanelBtns = new UIButton[3];
		for (int i = 0; i < 3; i++) {
			picker.changePanelBtns[i] = Child(picker.changePanels[0].gameObject, "say " + i).AddComponent<UIButton>();
		}
		picker.maskBtn.transform.parent = picker.mainPanel.transform;
		type.SetActive(true);
		picker.mainPanel.gameObject.SetActive(false);
		Panel("ChatInputDialogCtrl", typeof(ChatInputDialogCtrl));

		GameObject ann = new GameObject("AnnManagerPanelCtrl");
		ann.SetActive(false);
		AnnManagerPanelCtrl annCtrl = ann.AddComponent<AnnManagerPanelCtrl>();
		foreach (Transform child in ann.transform.Cast<Transform>().ToList()) {
			if (child != annCtrl.contentPanel.transform) {
				child.parent = annCtrl.contentPanel.transform;
			}
		}
		AnnContentCtrl detail = annCtrl.detailObjectPrefab.AddComponent<AnnContentCtrl>();
		detail.contentLinesText = new SpriteText[10];
		for (int i = 0; i < 10; i++) {
			detail.contentLinesText[i] = Child(detail.gameObject, "line " + (i + 1)).AddComponent<SpriteText>();
		}
		detail.transform.parent = prefabs.transform;
		ann.SetActive(true);
		annCtrl.contentPanel.gameObject.SetActive(false);
	}

	/// <summary>A row of four cells, cell_1 to cell_4.</summary>
	static Transform RewardRow(GameObject parent, string name) {
		GameObject row = Child(parent, name);
		for (int i = 1; i <= 4; i++) {
			Child(row, "cell_" + i);
		}
		return row.transform;
	}
}
