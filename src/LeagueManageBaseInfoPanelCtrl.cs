/*
 * Shows a league's basic details on a tab of the league management panel and offers actions that
 * depend on the player's post. Init fills the fixed labels and routes every button in btnPos to
 * OnBtnPressed. UpdateContent with id 1702 stores the LeagueData in contentData and fills the
 * value fields. It then uses the post in leagueMapManager.SelfLeagueCity: post 1 gets the admin
 * buttons and an editable description, post 3 gets the exit button and read-only text. Presses
 * either send the edit request directly or open a confirm box whose callback sends the dismiss or
 * quit request; ids 1717, 1723 and 1728 come back through UpdateContent as tip boxes.
 */
using UnityEngine;

public class LeagueManageBaseInfoPanelCtrl : AbstractTabPanelCtrl
{
	/// <summary>
	/// CheckBtns writes these values into each visible button's Data and OnBtnPressed reads them
	/// back, so they name an action, not a slot in btnPos.
	/// </summary>
	public const int BTN_INDEX_INTRO = 0;
	public const int BTN_INDEX_DISMISS = 1;
	public const int BTN_INDEX_EXIT = 2;

	public SpriteText mainPanelTitle;

	public SpriteText picLineLeagueMessage;
	public SpriteText picLineLeagueIntroduction;
	public AttributeCompCtrl leagueIDAtt;
	public AttributeCompCtrl leagueNameAtt;
	public AttributeCompCtrl leagueAdminNameAtt;
	public AttributeCompCtrl leguePersonNumAtt;
	public AttributeCompCtrl leagueLevelAtt;
	public AttributeCompCtrl leagueHonourAtt;
	public AttributeCompCtrl legueRankAtt;
	public UITextField managerMemberInput;
	public SpriteText introduction;

	private LeagueData contentData;
	public UIButton[] btnPos;

	/// <summary>
	/// Action lists per post: slot i of btnPos gets the action at position i, and later slots are
	/// hidden. For post 3, btnPos[0] becomes the exit action with Data 2.
	/// </summary>
	private readonly int[] BTNS_POST_ADMIN = {BTN_INDEX_INTRO, BTN_INDEX_DISMISS};
	private readonly int[] BTNS_POST_MEMBER = {BTN_INDEX_EXIT};

	private LeagueMapManager leagueMapManager;
	private LeagueManagePanelCtrl leagueManagePanelCtrl;
	#region implemented abstract members of AbstractPanelCtrl
	protected override void Awake ()
	{
		base.Awake();
		// Both references are cached for the handlers and tip-box callbacks; leagueManagePanelCtrl
		// is null if the owning panel is not a LeagueManagePanelCtrl.
		leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
		leagueManagePanelCtrl = managerPanelCtrl as LeagueManagePanelCtrl;
	}

	public override void Init ()
	{
		base.Init();
		
		mainPanelTitle.Text = I18NManager.Instance.GetProp("lea.manage.panel.0");

		picLineLeagueMessage.Text = I18NManager.Instance.GetProp("lea.manage.base.pic.message");
		picLineLeagueIntroduction.Text = I18NManager.Instance.GetProp("lea.manage.base.pic.intro");
		leagueIDAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.id"));
		leagueNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.name"));
		leagueAdminNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.adminname"));
		leguePersonNumAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.personnum"));
		leagueLevelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.level"));
		leagueHonourAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.honour"));
		legueRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.base.league.rank"));
		
		for (int i = 0; i < btnPos.Length; i++) {
			btnPos[i].SetValueChangedDelegate(OnBtnPressed);
		}
	}

	private void OnBtnPressed (IUIObject uiObj)
	{
		int index = (int)((IEZDragDrop)uiObj).Data;
		switch (index) {
		case BTN_INDEX_INTRO:
			// Sends the current text of managerMemberInput with contentData.Id, so it relies on an
			// earlier 1702 update having set contentData.
			leagueManagePanelCtrl.SendLoadEditLeagueIntroduction(contentData.Id, managerMemberInput.Content);
			break;
		case BTN_INDEX_DISMISS:
			// The confirm text embeds the formatted lock-end time from the player info. Dismiss
			// and exit both pass their index in ChangeUIEventArgs so the shared callback can tell
			// them apart.
			string dismissLimitTimeCountStr = DateTimeUtil.GetTimeStr(UserManager.Instance.playerInfo.LeagueDismissLockEnd, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_MINUTE_FENZHONG);
			ConfirmBoxCtrl.Instance.OpenSelf(OnQuitLeagueCallBack, string.Format(I18NManager.Instance.GetProp("lea.manage.base.dismiss.confrim"), dismissLimitTimeCountStr), new ChangeUIEventArgs(index));
			break;
		case BTN_INDEX_EXIT:
			string quitLimitTimeCountStr = DateTimeUtil.GetTimeStr(UserManager.Instance.playerInfo.LeagueQuitLockEnd, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_MINUTE_FENZHONG);
			ConfirmBoxCtrl.Instance.OpenSelf(OnQuitLeagueCallBack, string.Format(I18NManager.Instance.GetProp("lea.manage.base.quit.confrim"), quitLimitTimeCountStr), new ChangeUIEventArgs(index));
			break;
		}
	}

	private void OnQuitLeagueCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr){
		// Both out flags start false, so any callBackCMD other than 1 or 2 keeps the callback and
		// the box. With 2 the request matching attr.Id is sent and both flags are set; with 1 only
		// the flags are set.
		destoryCallBack = closePanel = false;
		if(callBackCMD == 2){
			destoryCallBack = closePanel = true;
			switch (attr.Id) {
			case BTN_INDEX_DISMISS:
				leagueManagePanelCtrl.SendDismissLeague();
				break;
			case BTN_INDEX_EXIT:
				leagueManagePanelCtrl.SendLoadQuitLeague();
				break;
			}
		}
		else if(callBackCMD == 1){
			destoryCallBack = closePanel = true;
		}
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id) {
		case 1702:
			break;
		case 1717:
			break;
		}
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id) {
		case 1702:
			contentData = args.Data as LeagueData;

			// Each value is prefixed with the [#000000] colour code; the member count reads as
			// MemberNum/MemberMax, e.g. 12/30.
			leagueIDAtt.SetRightText("[#000000]" +contentData.Id);
			leagueNameAtt.SetRightText("[#000000]" +contentData.Name);
			leagueAdminNameAtt.SetRightText("[#000000]" +contentData.AdminName);
			leguePersonNumAtt.SetRightText("[#000000]" + contentData.MemberNum + "/" + contentData.MemberMax);
			leagueLevelAtt.SetRightText("[#000000]" +contentData.LeagueLevel);
			leagueHonourAtt.SetRightText("[#000000]" +contentData.LeagueHonor);
			legueRankAtt.SetRightText("[#000000]" +contentData.Rank);
			switch (leagueMapManager.SelfLeagueCity.Post) {
			case 1://军长 
				CheckBtns(btnPos, BTNS_POST_ADMIN);
				for(int i = 0; i < btnPos.Length ; i++)
				{
					if (i < BTNS_POST_ADMIN.Length)
					{
						HideTransform(btnPos[i].transform, false);
						btnPos[i].Text = I18NManager.Instance.GetProp("lea.manage.base.btn." + BTNS_POST_ADMIN[i]);
						btnPos[i].Data = BTNS_POST_ADMIN[i];
					}
					else
					{
						HideTransform(btnPos[i].transform, true);
					}
				}

				introduction.Text = string.Empty;
				break;
			case 3://member 
				CheckBtns(btnPos, BTNS_POST_MEMBER);
				break;
			}

			// Post 1 gets the input preloaded with Desc and the 40-character commit handler; post
			// 3 hides the input and shows Desc as plain text. Any other post leaves both widgets
			// as they were.
			switch (leagueMapManager.SelfLeagueCity.Post) {
			case 1://军长 
				introduction.Text = string.Empty;
				managerMemberInput.Text = contentData.Desc;
				if(IsHideTransform(managerMemberInput.transform))
				{
					HideTransform(managerMemberInput.transform, false);
				}
				managerMemberInput.SetCommitDelegate(OnManagerMemberInput);
				break;
			case 3://member 
				if(!IsHideTransform(managerMemberInput.transform))
				{
					HideTransform(managerMemberInput.transform, true);
				}
				managerMemberInput.Text = string.Empty;
				introduction.Text = "[#000000]" + contentData.Desc;
				break;
			}
			// The panel is opened only once base-info data has been applied.
			if(!leagueManagePanelCtrl.IsShowing)
			{
				leagueManagePanelCtrl.ShowPanel();
			}
			break;
		case 1717:
			// Closing this tip reloads base info for the league in contentData, which must already
			// be set.
			TipBoxCtrl.Instance.Show(args.Name,(sender1, args1) => {
				leagueManagePanelCtrl.SendLoadBaseInfoContent(contentData.Id);
			},this);
			break;
		// 1728 and 1723 take the same path: after the tip, the player is reloaded from the account
		// and DoQuitLeague is called.
		case 1728:
			TipBoxCtrl.Instance.Show(args.Name,(sender1, args1) => {

				UserManager.Instance.InitPlayerByAccount (false);
				leagueMapManager.DoQuitLeague();
			},this);
			break;
		case 1723:
			TipBoxCtrl.Instance.Show(args.Name,(sender1, args1) => {
				UserManager.Instance.InitPlayerByAccount (false);
				leagueMapManager.DoQuitLeague();
			},this);
			break;
		}
	}
	#endregion

	void OnManagerMemberInput (IKeyFocusable control)
	{
		string input = control.Content;
		// Caps the description at 40 characters and puts the caret at the end. For example, 45
		// typed characters leave the first 40 with pos = 40, and shorter input is written back
		// unchanged.
		if (input.Length > 40) {
			input = input.Substring(0, 40);
		}
		int pos = input.Length;
		control.SetInputText(input, ref pos);
	}

	/// <summary>
	/// 根据个数检查按钮
	/// </summary>
	/// <param name="btnPos">Button position.</param>
	/// <param name="postBtnIndexs">Post button indexs.</param>
	private void CheckBtns(UIButton[] btnPos, int[] postBtnIndexs) {
		// With n actions and m slots, slots 0..n-1 are shown, labelled from the
		// lea.manage.base.btn.<action> key and given the action as Data. Slots n..m-1 are hidden,
		// and actions beyond m get no slot.
		for(int i = 0; i < btnPos.Length ; i++)
		{
			if (i < postBtnIndexs.Length)
			{
				HideTransform(btnPos[i].transform, false);
				btnPos[i].Text = I18NManager.Instance.GetProp("lea.manage.base.btn." + postBtnIndexs[i]);
				btnPos[i].Data = postBtnIndexs[i];
			}
			else
			{
				HideTransform(btnPos[i].transform, true);
			}
		}
	}

	#region implemented abstract members of AbstractTabPanelCtrl
	protected override void OnTabPanelChange ()
	{
		base.OnTabPanelChange ();
	}
	
	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed ();
	}
	
	protected override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1 ();
	}
	
	protected override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();
	}
	
	protected override void OnPanelStartBring1 ()
	{
		base.OnPanelStartBring1 ();
	}
	
	protected override void ReleaseTabResource ()
	{
		base.ReleaseTabResource ();
	}
	#endregion
}
