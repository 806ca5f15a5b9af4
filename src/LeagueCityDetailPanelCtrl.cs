/*
 * Shows the details of one city on the league map and offers the actions that can be taken on it.
 * OpenSelf asks LeagueMapManager for the city's member detail, and a one-shot handler turns the
 * reply into PlayerDetailData for LoadContent. LoadContent fills the value side of the rows,
 * starts the protection and no-war countdowns, and picks the button layout. The layout depends on
 * whether the map is the player's own league and whether the city is the player's own city. Update
 * ticks the countdowns each frame and reloads the detail when one runs out, while every action
 * button funnels into OnCmdPressed, which dispatches on the integer code in each button's Data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueCityDetailPanelCtrl : AbstractBasePanelCtrl
{
	/// <summary>
	/// Command codes stored in each button's Data and read back by OnCmdPressed; the scout button
	/// is reused to carry BTN_ENTER when the city is the player's own.
	/// </summary>
	private const int BTN_MAIL = 1;
	
	private const int BTN_SCOUT = 2;
	
	private const int BTN_BATTLE = 3;
	
	private const int BTN_ENTER = 4;
	
	private const int BTN_RESOURCE = 5;
	
	public UIButton closeBtn;
	
	public SpriteText picLineText;
	
	public AttributeCompCtrl playerAtt;//玩家名字
	
	public AttributeCompCtrl levelAtt;//玩家等级
	
	public AttributeCompCtrl joinLeagueAtt;//所属联盟
	
	public AttributeCompCtrl selfHonourAtt;//自己的声望

	public AttributeCompCtrl heroRankAtt; //英雄榜排名

	public TextureAndContentCompCtrl winCountComp;//战胜场数
	
	public TextureAndContentCompCtrl loseCountComp;//战败场数
	
	public AttributeCompCtrl playerPrestigeAtt;//玩家威望点
	
	public AttributeCompCtrl protectTimeAtt;//保护时间

	public IconAndContentCompCtrl noWarTimeComp;

	public SpriteText noWarTimeRight;
	
	public PlayerItemCompCtrl msgPlayerItemComp;
	
	public SpriteText batCondTitle;
	
	public AttributeCompCtrl reqLevelAtt;//攻击需要战令
	
	public IconAndContentCompCtrl costApComp;//攻击消耗AP

	public SpriteText copsApRight;
	
	public Transform btnMover;
	
	public UIButton msgSendResourceBtn;
	
	public UIButton msgMailBtn;
	
	public UIButton msgScoutBtn;
	
	public UIButton msgBattleBtn;
	
	/// <summary>
	/// Last loaded detail; Update and OnCmdPressed read its city id and end times, so they depend
	/// on LoadContent having run.
	/// </summary>
	private PlayerDetailData detail;
	
	public Transform batReqCondtionTran;
	
	private LeagueMapManager leagueMapManager;
	
	protected override void Awake()
	{
		base.Awake();
		// Found once by scanning the scene; every detail request and both own-league checks go
		// through this instance.
		leagueMapManager = UnityEngine.Object.FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
	}
	
	public override void Init()
	{
		base.Init();
		closeBtn.SetValueChangedDelegate(OnClosePressed);
		// Init only sets the fixed labels and icons; the value sides of these rows are filled per
		// city by LoadContent.
		picLineText.Text = I18NManager.Instance.GetProp("lea.city.detail.picline");
		playerAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.playername"));
		levelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.playerlv"));
		joinLeagueAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.joinleague"));
		heroRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.herorank"));
		ChangeUIEventArgs loseArgs = new ChangeUIEventArgs();
		// The icon path ends in the fixed index 2; Name, the count itself, is left for LoadContent
		// to set.
		loseArgs.Data = "pvp/player bat result/" + 2;
		this.loseCountComp.FlushContent(this, loseArgs);
		playerPrestigeAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.prestige"));
		protectTimeAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.protecttime"));
		selfHonourAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.honour"));
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Attachment = new Dictionary<string, object>();
		args.Attachment["wh"] = new Vector2(64, 64);
		// Icon drawn at 64 by 64 from sprite cell 38, the same cell LoadContent uses again when a
		// no-war time exists.
		args.Attachment["pos"] = Util.GetUVByIndex(38);
		noWarTimeComp.FlushContent(this, args);
		noWarTimeRight.Text = I18NManager.Instance.GetProp("lea.city.detail.nowartime");
		
		batCondTitle.Text = I18NManager.Instance.GetProp("lea.city.detail.reqcondtion.title");
		reqLevelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.city.detail.reqcondtion.lv"));
		ChangeUIEventArgs args2 = new ChangeUIEventArgs();
		args2.Name = I18NManager.Instance.GetProp("lea.city.detail.reqcondtion.costap");
		args2.Attachment = new Dictionary<string, object>();
		args2.Attachment["wh"] = new Vector2(64, 64);
		args2.Attachment["pos"] = Util.GetUVByIndex(33);
		costApComp.FlushContent(this, args2);
		
		msgMailBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.mail");
		msgScoutBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.scout");
		msgBattleBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.battle");
		msgSendResourceBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.resource"); 
		
		// Codes are attached so the one shared handler can tell the buttons apart; LoadContent
		// overwrites the scout and resource codes for each layout.
		msgMailBtn.Data = BTN_MAIL;
		msgScoutBtn.Data = BTN_SCOUT;
		msgBattleBtn.Data = BTN_BATTLE;
		msgSendResourceBtn.Data = BTN_RESOURCE;
	}
	
	public void LoadContent(PlayerDetailData recDetail)
	{
		detail = recDetail;
		playerAtt.SetRightText(detail.CityName);
		levelAtt.SetRightText(Convert.ToString(detail.Level));
		joinLeagueAtt.SetRightText(detail.LeagueName);
		heroRankAtt.SetRightText(detail.HeroRankMineData.MineRank);
		selfHonourAtt.SetRightText(Convert.ToString(detail.SelfHonor));
		ChangeUIEventArgs winArgs = new ChangeUIEventArgs();
		winArgs.Name = Convert.ToString(detail.HeroRankMineData.Win);
		this.winCountComp.FlushContent(this, winArgs);
		
		ChangeUIEventArgs loseArgs = new ChangeUIEventArgs();
		loseArgs.Data = "pvp/player bat result/" + 2;
		loseArgs.Name = Convert.ToString(detail.HeroRankMineData.Lose);
		this.loseCountComp.FlushContent(this, loseArgs);
		
		playerPrestigeAtt.SetRightText(Convert.ToString(detail.Fame));
		if (detail.HasProtectTime())
		{
			// Remaining time is the end time minus UserManager.curTime, e.g. an end of 1000 with
			// now at 400 shows a countdown of 600.
			protectTimeAtt.LoadContent(I18NManager.Instance.GetProp("lea.city.detail.protecttime"), DateTimeUtil.GetTimeStr(detail.ProtectTime - (long)UserManager.curTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			// While this flag is true, Update refreshes the row each frame and the battle command
			// is refused.
			initedProtectedTimer = true;
		}
		else
		{
			initedProtectedTimer = false;
			protectTimeAtt.ClearContent();
		}
		if (detail.HasNoWarTime())
		{
			noWarTimeRight.Text = DateTimeUtil.GetTimeStr(detail.NoWarTime - (long)UserManager.curTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
			ChangeUIEventArgs args = new ChangeUIEventArgs();
			args.Attachment = new Dictionary<string, object>();
			args.Attachment["wh"] = new Vector2(64, 64);
			args.Attachment["pos"] = Util.GetUVByIndex(38);
			noWarTimeComp.FlushContent(this, args);
			initedNoWarTimer = true;
		} 
		else 
		{
			initedNoWarTimer = false;
			// Without a no-war time the text and icon are cleared, so nothing from a previously
			// shown city remains.
			noWarTimeRight.Text = string.Empty;
			noWarTimeComp.ClearContent();
		}
		
		ChangeUIEventArgs msgCityArgs = new ChangeUIEventArgs();
		msgCityArgs.Data = detail;
		msgPlayerItemComp.FlushContent(this, msgCityArgs);
		// There are three layouts: the player's own city shows only an enter button, another city
		// in the own league shows mail and send resource, and a city of another league shows mail,
		// scout and battle plus the battle requirements.
		if (leagueMapManager.IsSelfLeague)
		{
			HideTransform(batReqCondtionTran, true);
			if (leagueMapManager.SelfLeagueCity.CityId == detail.CityId)
			{
				//发送资源  发送消息  视察  战斗
				HideTransform(msgMailBtn.transform, true);
				HideTransform(msgSendResourceBtn.transform, true);
				HideTransform(msgScoutBtn.transform, false);
				// The scout button is relabelled and recoded here, and the other-league branch
				// restores its text and code, so both must be reset on every load.
				msgScoutBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.enter");
				msgScoutBtn.Data = BTN_ENTER;
				HideTransform(msgBattleBtn.transform, true);
				btnMover.transform.localPosition = new Vector3(-100, 0, 0);
			}
			else
			{
				//盟内建筑
				//发送资源  发送消息  视察  战斗
				btnMover.transform.localPosition = new Vector3(120, 0, 0);
				HideTransform(msgScoutBtn.transform, true);
				HideTransform(msgBattleBtn.transform, true);
				HideTransform(msgMailBtn.transform, false);
				msgSendResourceBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.resource");
				msgSendResourceBtn.Data = BTN_RESOURCE;
				HideTransform(msgSendResourceBtn.transform, false);
			}
		}
		else
		{
			btnMover.transform.localPosition = new Vector3(-100, 0, 0);
			// Requirement text and AP cost come straight from the detail and are only filled for
			// another league's city.
			reqLevelAtt.SetRightText(detail.BattleLevelLimitDesc);
			ChangeUIEventArgs costArgs = new ChangeUIEventArgs();
			costArgs.Name = Convert.ToString(detail.ConsumeAP);
			costApComp.FlushContent(this, costArgs);
			HideTransform(batReqCondtionTran, false);
			HideTransform(msgMailBtn.transform, false);
			msgScoutBtn.Text = I18NManager.Instance.GetProp("lea.city.detail.btn.scout");
			msgScoutBtn.Data = BTN_SCOUT;
			HideTransform(msgBattleBtn.transform, false);
			Debug.Log("UserManager.Instance.playerInfo.LeagueId : " + UserManager.Instance.playerInfo.LeagueId);
			Debug.Log("detail.LeagueId : " + detail.LeagueId);
			btnMover.transform.localPosition = new Vector3(-100, 0, 0);
			HideTransform(msgSendResourceBtn.transform, true);
			HideTransform(msgMailBtn.transform, false);
		}
		// Handlers are attached after each layout has set its button codes, so a press always
		// reads the code of the current layout.
		msgMailBtn.SetValueChangedDelegate(OnCmdPressed);
		msgScoutBtn.SetValueChangedDelegate(OnCmdPressed);
		msgBattleBtn.SetValueChangedDelegate(OnCmdPressed);
		msgSendResourceBtn.SetValueChangedDelegate(OnCmdPressed);
		// Reloads started by Update reach here while the panel is already open, so the panel is
		// shown only when it is hidden.
		if (false == IsShowing)
		{
			ShowPanel();
		}
	}
	
	private void OnMsgBattleBtnPressed(IUIObject uiObj) {
		
	}
	
	private bool initedProtectedTimer = false;
	
	private bool initedNoWarTimer = false;
	
	private void Update()
	{
		if (initedProtectedTimer)
		{
			long timeOffset;
			// The helper reports whether the end time is still ahead and gives the offset; a
			// negative offset is shown as 0 so the countdown never displays below zero.
			bool unfinished = Util.QuickJudgeTimeState(detail.ProtectTime, out timeOffset);
			protectTimeAtt.SetRightText(DateTimeUtil.GetTimeStr(timeOffset < 0 ? 0 : timeOffset, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			if (!unfinished)
			{
				// The flag is cleared right after the reload is requested so it is requested once;
				// the fresh detail decides in LoadContent whether the timer starts again.
				ReflushPanel(detail.CityId, false);
				initedProtectedTimer = false;
			}
		}
		if (initedNoWarTimer)
		{
			long timeOffset;
			bool unfinished = Util.QuickJudgeTimeState(detail.NoWarTime, out timeOffset);
			noWarTimeRight.Text = DateTimeUtil.GetTimeStr(timeOffset < 0 ? 0 : timeOffset, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
			if (!unfinished)
			{
				ReflushPanel(detail.CityId, false);
				initedNoWarTimer = false;
			}
		}
	}
	
	public void OpenSelf(long cid)
	{
		ReflushPanel(cid, true);
	}
	
	/// <summary>
	/// The handler is subscribed before sending and removes itself on the first reply, so each
	/// request is handled once; OpenSelf passes true and the timer reloads pass false.
	/// </summary>
	private void ReflushPanel(long cid, bool sycn)
	{
		leagueMapManager.OnLeagueMemberDetailDataReceive += OnCityDetailReceive;
		leagueMapManager.SendLoadLeagueMemberDetail(cid, sycn);
	}
	
	private void OnCityDetailReceive(LeagueMemberData detail)
	{
		leagueMapManager.OnLeagueMemberDetailDataReceive -= OnCityDetailReceive;
		// When the member has no league, a tip is shown and the panel keeps its previous content.
		if (!detail.HasLeague())
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.manage.member.exits.none1"), (object sender, ChangeUIEventArgs args)=>{
			}, this, ChangeUIEventArgs.Empty);
			return;
		}
		PlayerDetailData createdData = PlayerDetailData.CreateByLeagueMemberDetail(detail);
		LoadContent(createdData);
	}
	
	private void OnCmdPressed(IUIObject obj)
	{
		// Data holds the boxed int code set in Init or LoadContent.
		int cmd = (int)(((IEZDragDrop)obj).Data);
		switch (cmd)
		{
			case BTN_RESOURCE://发送资源
				LeaguePresentManagerPanelCtrl leaguePresentManagerPanel = ResourceLoader.Instance.GetObjectOf<LeaguePresentManagerPanelCtrl>();
            	leaguePresentManagerPanel.OpenSelf(detail.CityId);
				Debug.Log("LeaguePresentManagerPanelCtrl BTN_RESOURCE  pressed");
				break;
		case BTN_MAIL:
			MailManagerPanelCtrl mailManagerPanel = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
			mailManagerPanel.OpenSelf(MailManagerPanelCtrl.CreateArgs(detail.CityName, 1));
			break;
		case BTN_SCOUT:
			ScoutSelectPanelCtrl scoutSelectPanel = ResourceLoader.Instance.GetObjectOf<ScoutSelectPanelCtrl>();
			scoutSelectPanel.OpenSelf(detail.CityId);
			break;
		case BTN_BATTLE:
			ExpPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
			// Battle is refused while the target's no-war or protection countdown runs; these
			// early returns skip HidePanel, so the panel stays open.
			if (initedNoWarTimer)
			{
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("pvp.msg.nowar.to.battle"));
				return;
			}
			if (initedProtectedTimer)
			{
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("pvp.msg.protect.to.battle"));
				return;
			}
			CityManager cm = CityManager.Instance;
			TruceData truceData = UserManager.Instance.CityResourceData.TruceData;
			// When the player's own truce state is 2, a confirm box is shown first; the detail
			// rides along in the attr args so the callback can open the battle panel for this
			// city.
			switch (truceData.State)
			{
				case 2:
					ConfirmBoxCtrl confirmBoxCtrl = ConfirmBoxCtrl.Instance;
					ChangeUIEventArgs args = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("pvp.msg.nowar.mine.battle"), null, null);
					confirmBoxCtrl.OpenSelf(this, OnTruceConfirmBoxCallBack, new ChangeUIEventArgs(detail), args);
					return;
				default:
					OpenExpPanel(detail);
					break;
			}
			break;
		case BTN_ENTER://enter
			StartCoroutine(Util.LoadScene((int)(ESceneFlag.SCENE_HOME)));
			break;
		}
		// Resource, mail, scout and enter close the panel here; the battle path already closed it
		// in OpenExpPanel.
		HidePanel();
	}
	
	private void OpenExpPanel(PlayerDetailData detailData)
	{ 
		ExpPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
		// The battle panel is opened with the fixed values 2 and -1 around the target city id.
		ChangeUIEventArgs cArgs = ExpPanelCtrl.CreateArgs(2, detailData.CityId, -1);
		ctrl.OpenSelf(this, cArgs);
		HidePanel();
	}
	
	public void OnTruceConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both out flags start false, so code 3 and any other code keep the box and its callback;
		// OK and cancel set both true.
		closePanel = destoryCallBack = false;
		switch (callBackCMD)
		{
			case 3://close current min msg
				break;
			case 2://confirm ok
				PlayerDetailData pdd = attr.Data as PlayerDetailData;
				OpenExpPanel(pdd);
				closePanel = destoryCallBack = true;
				break;
			case 1://confirm cancel
				closePanel = destoryCallBack = true;
				break;
		}
	}

	public override void ShowPanel()
	{
		base.ShowPanel();
	}

	public override void HidePanel()
	{
		base.HidePanel();
	}

	private void OnClosePressed(IUIObject obj)
	{
		HidePanel();
	}

	protected override UIPanelBase GetBasePanel()
	{
		// The panel base is expected on the first child of this object.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
}
