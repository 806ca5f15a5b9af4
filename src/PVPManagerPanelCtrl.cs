/*
 * Runs the PVP screen, which has a hero ranking with three tabs, two lists of players tied to
 * attacks on the player's city, a random enemy list, a name search, and a detail pane with mail,
 * scout and battle actions. Each Send method posts a request through the shared client. OnResponse
 * routes each reply by command id to a Load method, which parses it into data objects and hands
 * them to ReloadContent to fill the widgets. The field curFocus records which list the detail pane
 * belongs to, so the list item for a returned detail is highlighted only after the reply arrives.
 * Init must run first, because it assigns the client and registers the response listener. Update
 * counts down the target's protection and no-war times every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using SelveLix;
using SelveLix.Data;

public class PVPManagerPanelCtrl : AbstractBasePanelCtrl
{
	/********Tab选中状态 Start********/
	public const int BTN_TOGGLE_OFF = 0;//tab未选中状态
	public const int BTN_TOGGLE_ON = 1;//tab选中状态
	public const int BTN_TOGGLE_CLOSE = 2;//tab关闭状态
	/********Tab选中状态 End********/
	public const int HERO_RANK_TAB_ALL = 0;
	public const int HERO_RANK_TAB_MONTH = 1;
	public const int HERO_RANK_TAB_WEEK = 2;
	/// <summary>
	/// Returned by GetSelectTab when no tab is in the ON state; ChangeTabLogic then skips
	/// ReleaseLastPage.
	/// </summary>
	public const int ERROR_TAB_INDEX = -1;
    /// <summary>
    /// These command ids serve as request ids in the Send methods, as routing keys in OnResponse
    /// and, except CMD_USER_INFO, as args.Id cases in ReloadContent.
    /// </summary>
    public const int CMD_MILITARY_EXPLOITS_LIST = 701;//军功排行榜
    public const int CMD_UNDER_ATT_LIST = 702;//敌情
    public const int CMD_RANDOM_ENEMY_LIST = 703;//当前敌国
    public const int CMD_ENEMY_DETAIL = 704;//获取敌人详细信息
    /// <summary>
    /// Only LoadUserInfo handles this reply; it never reaches ReloadContent and instead chains into
    /// a CMD_ENEMY_DETAIL request.
    /// </summary>
    public const int CMD_USER_INFO = 201;//获取玩家详细信息
	//closeButton
	public UIButton exitButton;	
	//英雄排行榜播
	public CustomUIToggle[] heroRankTabBtns;
	public HeroRankItemComp[] heroRankItemComps;
	public CustomUIToggle heroRankChangeColorBtn;
	public SpriteText heroRank_title_rank;
	public SpriteText heroRank_title_playerName;
	public SpriteText heroRank_title_level;
	public SpriteText heroRank_title_achievement;
	public AttributeCompCtrl myRank;
	public TextureAndContentCompCtrl myAchievementWin;
	public TextureAndContentCompCtrl myAchievementLost;
	//附近进攻用的
	public CustomUIScrollList[] nearAtkScrolls;
	public GameObject nearAtkItemPrefab;
	//随机生成敌人用
	public CustomUIScrollList curEnemyScroll;
	public GameObject playerItemPrefab;
	public UIButton reflushBtn;
	public UITextField searchInputText;
	public UIButton searchSubmitBtn;
	/// <summary>
	/// Values of curFocus, naming the source of the detail shown: none, an under-attack list, the
	/// random enemy list, or a name search. GetFocusTypeByCustomUIListItemContainer only returns
	/// the first three.
	/// </summary>
	public const int FOCUS_NO_CURSOR = 0;
	public const int FOCUS_NEAR_ATK = 1;
	public const int FOCUS_RANDOM_ENEMY = 2;
	public const int FOCUS_SEARCH_PLAYER = 3;
	//在这里元素的相应可能是隐藏的，由FlushContent操作的。
	public Transform msgHideTran;
	public SpriteText msgEnemyMessageText;
	public AttributeCompCtrl msgHeroRank;
	public TextureAndContentCompCtrl msgAttTextureCtrlWin;
	public TextureAndContentCompCtrl msgAttTextureCtrlLose;
	public AttributeCompCtrl msgPrestige;
	public AttributeCompCtrl msgProtectTime;
	public AttributeCompCtrl msgNoWarTime;
	public SpriteText msgPlayerNameAndLevelText;
	public PlayerItemCompCtrl msgPlayerItemComp;
	public SpriteText msgConditionText;
	public AttributeCompCtrl msgCondLevelText;
	public SpriteText msgConsumeText;
	public IconAndContentCompCtrl msgConsumeCompCtrl;
	public UIButton msgMailBtn;
	public UIButton msgScoutBtn;
	public UIButton msgBattleBtn;
	public SpriteText msgNoContentShow;
	//服务端连接用的
	NetClient client;
	//当前焦点。
	int curFocus = FOCUS_NO_CURSOR;
	//时间触发器
	private bool initedProtectedTimer;
	/// <summary>
	/// The two timer flags are set by ReloadContent when the loaded detail has a protection or
	/// no-war time. While a flag is true, Update refreshes that countdown and OnMsgBattleBtnPressed
	/// refuses to start a battle. ClearEnemyDetail and an expired countdown reset them.
	/// </summary>
	private bool initedNoWarTimer;
	//暂时保存的玩家数据。
	private PlayerDetailData playerDetailData;

	/// <summary>
	/// Empties the detail pane: hides the group under msgHideTran, blanks every value, shows the
	/// no-content text and stops both countdowns. The playerDetailData field and the Data of the
	/// three action buttons keep their last values.
	/// </summary>
	public void ClearEnemyDetail()
	{
		HideTransform(msgHideTran, true);
		msgHeroRank.SetRightText(string.Empty);
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Name = string.Empty;
		msgAttTextureCtrlWin.FlushContent(this, args);
		msgAttTextureCtrlLose.FlushContent(this, args);
		msgPrestige.SetRightText(string.Empty);
		msgProtectTime.SetRightText(string.Empty);
		msgNoWarTime.SetRightText(string.Empty);
		msgPlayerNameAndLevelText.Text = string.Empty;
		msgPlayerItemComp.ClearContent();
		msgCondLevelText.SetRightText(string.Empty);
		msgConsumeCompCtrl.FlushContent(this, args);
		msgNoContentShow.Text = I18NManager.Instance.GetProp("pvp.msg.nocontentshow");
		// Clearing the flags stops Update from reading playerDetailData and stops the battle
		// button from rejecting on a stale state.
		initedProtectedTimer = false;
		initedNoWarTimer = false;
	}

	/**
	 * 根据Svrsistent实例寻找项中包含PlayerItemCompCtrl的组件。
	 * 在当前列表中找出最近一次被选中的项的引用。
	 */
	private PlayerItemCompCtrl FindSelectPlayerItemCompCtrl(CustomUIScrollList scrollList)
	{
		// Returns the first item whose PlayerItemCompCtrl reports itself selected, or null for an
		// empty list or one with nothing selected. Each item is expected to have that component in
		// its children.
		for(int i = 0;i < scrollList.Count;i++)
		{
			PlayerItemCompCtrl imageComp = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponentInChildren<PlayerItemCompCtrl>();
			if(imageComp.IsSelect())
			{
				return imageComp;
			}
		}
		return null;
	}

	/**
	 * 在敌情界面中寻找选中的项。
	 */
	private PlayerItemCompCtrl FindSelectNearAtkList()
	{
		PlayerItemCompCtrl imageComp = null;
		// Searches the under-attack lists in array order and returns the first selected item
		// found, so index 0 wins if both lists have a selection.
		for(int i = 0;i < nearAtkScrolls.Length;i++)
		{
			imageComp = FindSelectPlayerItemCompCtrl(nearAtkScrolls[i]);
			if(imageComp != null)
			{
				return imageComp;
			}
		}
		return null;
	}

	/**
	 * 依据容器来寻找焦点类型。
	 */
	private int GetFocusTypeByCustomUIListItemContainer(CustomUIListItemContainer container)
	{
		// Finds the clicked item's container by identity, checking the random enemy list first and
		// then each under-attack list. An item that is in neither list, for example because its
		// list was just cleared, yields FOCUS_NO_CURSOR.
		for (int i = 0; i < curEnemyScroll.Count; i++)
		{
			if (curEnemyScroll.GetItem(i) == container)
			{
				return FOCUS_RANDOM_ENEMY;
			}
		}
		for(int i = 0;i < nearAtkScrolls.Length;i++)
		{
			for(int j = 0;j < nearAtkScrolls[i].Count;j++)
			{
				if (nearAtkScrolls[i].GetItem(j) == container)
				{
					return FOCUS_NEAR_ATK;
				}
			}
		}
		return FOCUS_NO_CURSOR;
	}

	/**
	 * 点击玩家选择某一玩家。
	 */
	private void OnPlayerSelectMethod(IUIObject uiObj)
	{
		// Click handler wired into every list item by CreateRandomEnemyItem and
		// CreateUnderAtkItem; the clicked object's Data must be a PlayerItemCompCtrl. The outer
		// switch is the current focus and the inner switch is the list the click came from. The
		// code removes the old highlight, moves the focus and then requests the detail. It does
		// not highlight the clicked item itself; ReloadContent does that when the detail reply
		// arrives, using the focus set here.
		PlayerItemCompCtrl imageComp = uiObj.Data as PlayerItemCompCtrl;
		if(imageComp.listItemCtrl == null)
		{
			Debug.LogError("compCtrl.listItemCtrl is null!");
			return;
		}
		AbstractCommonListItemCtrl listItemCtrl = imageComp.listItemCtrl;
		// This local shadows the playerDetailData field, which changes only when the detail reply
		// is handled.
		PlayerDetailData playerDetailData = imageComp.Data;
		int focusType = FOCUS_NO_CURSOR;
		switch(curFocus)
		{
			// With no focus yet, the first click in either list sets the focus to that list. For
			// example, a click in the random list gives FOCUS_RANDOM_ENEMY, and the reply then
			// highlights the matching row there.
			case FOCUS_NO_CURSOR:
				focusType = GetFocusTypeByCustomUIListItemContainer(listItemCtrl.GetCustomUIListItemContainer());
				switch(focusType)
				{
					//如果进入这里。则无敌情也无玩家
					case FOCUS_NO_CURSOR:
					break;
					//如果进入这里。则有可能是敌情也可能是玩家
					case FOCUS_NEAR_ATK:
						SetPVPScreenFocus(focusType);
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
					//如果进入这里。则有可能是敌情也可能是玩家
					case FOCUS_RANDOM_ENEMY:
						SetPVPScreenFocus(focusType);
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
				}
			break;
			case FOCUS_NEAR_ATK:
				focusType = GetFocusTypeByCustomUIListItemContainer(listItemCtrl.GetCustomUIListItemContainer());
				// compNearAtk and compCurEnemy are null when the current focus list holds no selected
				// item (a failed detail reply), and then there is no highlight to remove.
				PlayerItemCompCtrl compNearAtk = FindSelectNearAtkList();
				switch(focusType)
				{
					//如果进入这里。只有可能是敌情
					case FOCUS_NO_CURSOR:
						//先除去当前高亮。
						if(compNearAtk != null)
							compNearAtk.SetSelect(false, true);
					break;
					// Identity comparison: clicking the row that is already highlighted sends
					// nothing, so no repeated request is made.
					case FOCUS_NEAR_ATK:
						//必须防止重复刷新。
						//只有当当前再次选中的是没选中的玩家时才执行后续操作。
						if(compNearAtk != imageComp)
						{
							//先除去当前高亮。
							if(compNearAtk != null)
								compNearAtk.SetSelect(false, true);
							//当前焦点是敌情，所以任何情况都不需要刷新。直接刷新详细信息内容
							//加载该玩家的详细数据
							SendLoadPlayerDetail(playerDetailData.CityId, true);
						}
					break;
					// Moving from an under-attack list to the random list; the focus must change
					// before the request so the reply is highlighted in the random list.
					case FOCUS_RANDOM_ENEMY:
						//先除去当前高亮。
						if(compNearAtk != null)
							compNearAtk.SetSelect(false, true);
						//从【敌情】到【当前敌国】，标明曾经是敌情。但是界面未显示由敌情进入的详细信息。此时scrollList必须先刷新。
						SetPVPScreenFocus(focusType);
						//加载该玩家的详细数据
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
				}
			break;
			case FOCUS_RANDOM_ENEMY:
				focusType = GetFocusTypeByCustomUIListItemContainer(listItemCtrl.GetCustomUIListItemContainer());
				// Null when the random list has no selection, for example after a refresh or a
				// failed detail reply.
				PlayerItemCompCtrl compCurEnemy = FindSelectPlayerItemCompCtrl(curEnemyScroll);
				switch(focusType)
				{
					// Nothing is done here, so the current highlight and focus remain.
					case FOCUS_NO_CURSOR:
						//目前只考虑单一链表非空即可。不考虑空状态
					break;
					// Moving from the random list to an under-attack list: the highlight is
					// removed first, then the focus is switched before the request goes out.
					case FOCUS_NEAR_ATK:
						//先除去当前高亮。
						if(compCurEnemy != null)
							compCurEnemy.SetSelect(false, true);
						//只需要修改当前焦点即可。
						SetPVPScreenFocus(focusType);
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
					case FOCUS_RANDOM_ENEMY:
						//必须防止重复刷新。
						//只有当当前再次选中的是没选中的玩家时才执行后续操作。
						if(compCurEnemy != imageComp)
						{
							//先除去当前高亮。
							if(compCurEnemy != null)
								compCurEnemy.SetSelect(false, true);
							//当前焦点是当前敌国，所以任何情况都不需要刷新。直接刷新详细信息内容
							//加载该玩家的详细数据
							SendLoadPlayerDetail(playerDetailData.CityId, true);
						}
					break;
				}
			break;
			// A search result is not a list row, so no highlight needs removing; the focus simply
			// moves to the clicked item's list.
			case FOCUS_SEARCH_PLAYER:
				focusType = GetFocusTypeByCustomUIListItemContainer(listItemCtrl.GetCustomUIListItemContainer());
				switch(focusType)
				{
					case FOCUS_NO_CURSOR:
					break;
					case FOCUS_NEAR_ATK:
						//切换到敌情的焦点
						SetPVPScreenFocus(focusType);
						//加载该玩家的详细数据
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
					case FOCUS_RANDOM_ENEMY:
						//切换到敌情的焦点
						SetPVPScreenFocus(focusType);
						//加载该玩家的详细数据
						SendLoadPlayerDetail(playerDetailData.CityId, true);
					break;
				}
			break;
		}
	}

	/**
	 * 设置当前焦点，焦点未改变时返回false。
	 **/
	private bool SetPVPScreenFocus(int type)
	{
		// Returns whether the focus changed; every caller in this class ignores the result and
		// relies only on the new value of curFocus.
		if(curFocus == type)
		{
			return false;
		}
		curFocus = type;
		return true;
	}

	/**
	 * 响应(、使服务端消息向下分发的入口)
	 * 这有点像观察者模式
	 */
	public void ReloadContent(object sender, ChangeUIEventArgs args)
	{
		// Fills the widgets from data already parsed by the Load methods, choosing the part of the
		// screen by args.Id. Whatever the id or data, the panel is shown afterwards if it is
		// hidden, so the first reply after OpenSelf is what brings the panel up.
		switch(args.Id)
		{
			//接收军功排行榜数据
			case CMD_MILITARY_EXPLOITS_LIST:
				if(args.Data != null)
				{
					HeroRankContentData heroRankContentData = args.Data as HeroRankContentData;
					List<PlayerDetailData> list = heroRankContentData.HeroRankList;
					HeroRankMineData selfHeroRank = heroRankContentData.SelfHeroRank;
					// Fills the fixed set of rank rows by position. Rows past the end of the list
					// get args with no Data; for example, with 10 rows and 3 entries, rows 3 to 9
					// receive empty args.
					for(int i = 0;i < heroRankItemComps.Length;i ++)
					{
						ChangeUIEventArgs changeArgs = new ChangeUIEventArgs();
						if(list != null && i < list.Count)
						{
							changeArgs.Data = list[i];
						}
						heroRankItemComps[i].FlushContent(this, changeArgs);
					}
					ChangeUIEventArgs textureArgs = new ChangeUIEventArgs();
					// One args object is reused: Name holds the loss count for the first call and
					// is then overwritten with the win count for the second.
					textureArgs.Name = ("[#ffffff]" + selfHeroRank.Lose);
					myAchievementLost.FlushContent(this, textureArgs);
					textureArgs.Name = ("[#ffffff]" + selfHeroRank.Win);
					myAchievementWin.FlushContent(this, textureArgs);
					// string.Empty plus the number turns the rank into text for SetRightText.
					myRank.SetRightText(string.Empty + selfHeroRank.MineRank);
				}
			break;
			//接收敌情数据
			case CMD_UNDER_ATT_LIST:
				if(args.Data != null)
				{
					UnderAtkContentData underAtkContentData = args.Data as UnderAtkContentData;
					// Both under-attack lists are cleared before filling, so a reply with no
					// enemies leaves them empty. The first data list goes to nearAtkScrolls[0] and
					// the second to nearAtkScrolls[1].
					for(int i = 0;i < nearAtkScrolls.Length;i ++)
					{
						nearAtkScrolls[i].ClearList(true);
					}
					//需要判断搜索到的数据是否为空
					if(!underAtkContentData.HasUnderAtkEnemyEmpty())
					{
						List<PlayerDetailData> list1 = underAtkContentData.UnderAtkList1;
						// The loop bound comes from GetUnderAtkList1Count, while the null check
						// inside the loop guards each item's list access.
						for(int i = 0;i < underAtkContentData.GetUnderAtkList1Count();i ++)
						{
							if(list1 != null)
							{
								// The loop index goes into the item name and args.Id; for example,
								// the third entry becomes "item- <cityId> - 2".
								GameObject item = CreateUnderAtkItem(list1[i], i);
								nearAtkScrolls[0].AddItem(item);
							}
						}
						// The second list is only read when the content as a whole is not empty,
						// and then only if it has entries of its own.
						if(!underAtkContentData.HasUnderAtkList2Empty())
						{
							List<PlayerDetailData> list2 = underAtkContentData.UnderAtkList2;
							for(int i = 0;i < underAtkContentData.GetUnderAtkList2Count();i ++)
							{
								if(list2 != null)
								{
									GameObject item = CreateUnderAtkItem(list2[i], i);
									nearAtkScrolls[1].AddItem(item);
								}
							}
						}
					}
				}
			break;
			//接收随机的玩家数据。
			case CMD_RANDOM_ENEMY_LIST:
				if(args.Data != null)
				{
					// LoadRandomPlayerList wraps the list in a PageList with zero paging values;
					// only ItemList is read here.
					PageList<PlayerDetailData> playerPageList = args.Data as PageList<PlayerDetailData>;
					List<PlayerDetailData> list = playerPageList.ItemList;
					// The list is cleared even when the reply holds no players, so an empty reply
					// empties the display.
					curEnemyScroll.ClearList(true);
					if(list != null && list.Count > 0)
					{
						for(int i = 0;i < list.Count;i ++)
						{
							GameObject item = CreateRandomEnemyItem(list[i], i);
							curEnemyScroll.AddItem(item);
						}
					}
				}
			break;
			//接收玩家的详细数据
			case CMD_ENEMY_DETAIL:
				if(args.Data != null)
				{
					// Stored in the field because Update reads ProtectTime, NoWarTime and CityId
					// from it on later frames.
					playerDetailData = args.Data as PlayerDetailData;
					//处理列表焦点状态。
					switch(curFocus)
					{
						case FOCUS_NO_CURSOR:
							//这种情况属于无列表数据的状态。
						break;
						case FOCUS_RANDOM_ENEMY:
							// Highlights the first row in the focused list whose city id matches
							// the detail. If the list was refreshed and the player is gone,
							// nothing is highlighted.
							for(int i = 0;i < curEnemyScroll.Count;i ++)
							{
								PlayerItemCompCtrl imageComp = ((IUIObject)curEnemyScroll.GetItem(i)).gameObject.GetComponentInChildren<PlayerItemCompCtrl>();
								if(imageComp.Data.CityId == playerDetailData.CityId)
								{
									imageComp.SetSelect(true, true);
									break;
								}
							}
						break;
						case FOCUS_NEAR_ATK:
							bool isFound = false;
							// isFound stops the outer loop once the inner loop has highlighted a
							// match, so at most one row across both lists is selected.
							for(int j = 0;j < nearAtkScrolls.Length;j ++)
							{
								if(isFound)
								{
									break;
								}
								for(int i = 0;i < nearAtkScrolls[j].Count;i ++)
								{
									PlayerItemCompCtrl imageComp = ((IUIObject)nearAtkScrolls[j].GetItem(i)).gameObject.GetComponentInChildren<PlayerItemCompCtrl>();
									if(imageComp.Data.CityId == playerDetailData.CityId)
									{
										imageComp.SetSelect(true, true);
										isFound = true;
										break;
									}
								}
							}
						break;
						//什么都不做，因为暂时没想好用在哪里刷新。
						case FOCUS_SEARCH_PLAYER:
						break;
					}
					//显示消息面板的隐藏组。
					HideTransform(msgHideTran, false);
					msgPlayerNameAndLevelText.Text = string.Format(I18NManager.Instance.GetProp("pvp.msg.playernameandlevel"), 
						playerDetailData.CityName, playerDetailData.Level);
					msgHeroRank.SetRightText(("[#000000]" + playerDetailData.Rank));
					msgNoContentShow.Text = string.Empty;
					ChangeUIEventArgs changeEventArgs = new ChangeUIEventArgs();
					changeEventArgs.Name = ("[#000000]" + playerDetailData.HeroRankMineData.Win);
					msgAttTextureCtrlWin.FlushContent(this, changeEventArgs);
					// From here on Data carries the sprite path for the loss icon. The win call
					// above ran before it was set, so only the loss widget receives a path.
					changeEventArgs.Data = "pvp/player bat result/" + 2;
					changeEventArgs.Name = ("[#000000]" + playerDetailData.HeroRankMineData.Lose);
					msgAttTextureCtrlLose.FlushContent(this, changeEventArgs);
					msgPrestige.SetRightText(("[#000000]" + playerDetailData.Fame));
					// The countdown text starts from ProtectTime minus UserManager.curTime; for
					// example, 1000 minus 940 gives a remaining value of 60, which GetTimeStr
					// formats.
					if(playerDetailData.HasProtectTime())
					{
						msgProtectTime.LoadContent(I18NManager.Instance.GetProp("pvp.msg.protecttime"), 
							("[#000000]" + DateTimeUtil.GetTimeStr(playerDetailData.ProtectTime - (long)UserManager.curTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN)));
						// Arms the Update countdown and makes the battle button reject this
						// target.
						initedProtectedTimer = true;
					}
					else
					{
						initedProtectedTimer = false;
						msgProtectTime.ClearContent();
					}
					if(playerDetailData.HasNoWarTime())
					{
						msgNoWarTime.LoadContent(I18NManager.Instance.GetProp("pvp.msg.nowartime"), 
							("[#000000]" + DateTimeUtil.GetTimeStr(playerDetailData.NoWarTime - (long)UserManager.curTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN)));
						initedNoWarTimer = true;
					}
					else
					{
						initedNoWarTimer = false;
						msgNoWarTime.ClearContent();
					}
					ChangeUIEventArgs playerInfoArgs = new ChangeUIEventArgs();
					playerInfoArgs.Data = playerDetailData;
					// Passes the original sender on, unlike the other FlushContent calls here,
					// which pass this.
					msgPlayerItemComp.FlushContent(sender, playerInfoArgs);
					msgCondLevelText.SetRightText("[#000000]" + playerDetailData.BattleLevelLimitDesc);
					ChangeUIEventArgs textUIArgs = new ChangeUIEventArgs();
					textUIArgs.Name = ("[#000000]" + playerDetailData.ConsumeAP);
					msgConsumeCompCtrl.FlushContent(this, textUIArgs);
					// All three action buttons share this detail object; their handlers read it
					// back from uiObj.Data.
					msgMailBtn.Data = msgScoutBtn.Data = msgBattleBtn.Data = playerDetailData;
				}
			break;
		}
		//各种情况下都可以显示界面
		if(!IsShowing)
		{
			// Reached for every command id, including ones with null data.
			ShowPanel();
		}
	}

	public static PVPManagerPanelCtrl Instance()
    {
        // The panel instance is looked up through ResourceLoader rather than held in a static
        // field.
        return ResourceLoader.Instance.GetObjectOf<PVPManagerPanelCtrl>();
    }
	
    protected override void Awake ()
    {
        base.Awake();
        // Wires the panel lifecycle hooks; only the complete-dismiss hook does any work.
        OnPanelCompleteBring = OnPanelCompleteBring1;
        OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
        OnPanelStartDismiss = OnPanelStartDismiss1;
    }

    protected override UIPanelBase GetBasePanel()
    {
        // The panel object is the component on the first child of this transform.
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void Init()
    {

		// Setup that must run before any request, since client is assigned here and OnResponse is
		// registered on it. Each call adds another listener.
		exitButton.SetValueChangedDelegate(OnPressClose);
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		/******************排行榜页面***********/
		for (int i = 0; i < heroRankTabBtns.Length; i++)
		{
			// Each tab stores its own index in Data; OnTabSelectChanged casts it back to int to
			// know which tab was pressed.
			heroRankTabBtns[i].Data = i;
			heroRankTabBtns[i].SetValueChangedDelegate(OnTabSelectChanged);
		}
		heroRank_title_rank.Text = I18NManager.Instance.GetProp("pvp.hero.title.rank");
		heroRank_title_playerName.Text = I18NManager.Instance.GetProp("pvp.hero.title.playername");
		heroRank_title_level.Text = I18NManager.Instance.GetProp("pvp.hero.title.level");
		heroRank_title_achievement.Text = I18NManager.Instance.GetProp("pvp.hero.title.achievement");
		myRank.LoadContent(I18NManager.Instance.GetProp("pvp.hero.myrank"), string.Empty);
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		// The loss icon path is set once here; ReloadContent later only changes the counts.
		args.Data = "pvp/player bat result/" + 2;
		myAchievementLost.FlushContent(this, args);

		// The prompt text is also restored by OnSearchBtnPressed and OpenSelf, and OnPVPInputFocus
		// empties it.
		searchInputText.Text = I18NManager.Instance.GetProp("pvp.search.input.default.text");
		searchInputText.SetCommitDelegate(OnPVPInputCommit);
		searchInputText.SetFocusDelegate(OnPVPInputFocus);
		/************详细消息页面**********/
		//此处理属于多语言的初始化状态，如果是语言包更改则不需要此步。
		msgEnemyMessageText.Text = I18NManager.Instance.GetProp("pvp.msg.pic.enemy");
		args = new ChangeUIEventArgs();
		args.Data = "pvp/player bat result/" + 2;
		msgAttTextureCtrlLose.FlushContent(this, args);
		msgHeroRank.LoadContent(I18NManager.Instance.GetProp("pvp.msg.herorank"), string.Empty);
		msgPrestige.LoadContent(I18NManager.Instance.GetProp("pvp.msg.prestige"), string.Empty);
		msgConditionText.Text = I18NManager.Instance.GetProp("pvp.msg.pic.cond");
		msgCondLevelText.LoadContent(I18NManager.Instance.GetProp("pvp.msg.cond.level"), string.Empty);
		msgConsumeText.Text = I18NManager.Instance.GetProp("pvp.msg.cond.consume");
		//加载粮食图片
		args = new ChangeUIEventArgs();
		// The consumption icon gets its size through the "wh" entry and its atlas position through
		// the "pos" entry, which Util.GetUVByIndex computes.
		args.Attachment = new Dictionary<string, object>();
		args.Attachment["wh"] = new Vector2(64, 64);
		args.Attachment["pos"] = Util.GetUVByIndex(33);
		msgConsumeCompCtrl.FlushContent(this, args);
		msgMailBtn.Text = I18NManager.Instance.GetProp("pvp.msg.btn.mail");
		msgScoutBtn.Text = I18NManager.Instance.GetProp("pvp.msg.btn.scout");
		msgBattleBtn.Text = I18NManager.Instance.GetProp("pvp.msg.btn.battle");
		// These handlers read their target from the button Data assigned in ReloadContent.
		searchSubmitBtn.SetValueChangedDelegate(OnSearchBtnPressed);
		reflushBtn.SetValueChangedDelegate(OnReflushBtnPressed);
		msgMailBtn.SetValueChangedDelegate(OnMsgMailBtnPressed);
		msgScoutBtn.SetValueChangedDelegate(OnMsgScoutBtnPressed);
		msgBattleBtn.SetValueChangedDelegate(OnMsgBattleBtnPressed);
    }

	/**
	 * 写信按钮被按下
	 */
	private void OnMsgMailBtnPressed(IUIObject uiObj)
	{
		// Opens the mail panel for the displayed target, passing the target's city name to
		// MailManagerPanelCtrl.CreateArgs.
		PlayerDetailData detailData = uiObj.Data as PlayerDetailData;
		MailManagerPanelCtrl mailPanel = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
		mailPanel.OpenSelf (MailManagerPanelCtrl.CreateArgs (detailData.CityName, 0));
	}

	/**
	 * 侦查按钮被按下
	 */
	private void OnMsgScoutBtnPressed(IUIObject uiObj)
	{
		// Opens scout selection for the displayed target's city id.
		PlayerDetailData detailData = uiObj.Data as PlayerDetailData;
		ScoutSelectPanelCtrl scoutSelectPanelCtrl = ResourceLoader.Instance.GetObjectOf<ScoutSelectPanelCtrl> ();
		scoutSelectPanelCtrl.OpenSelf (detailData.CityId);
	}

	/**
	 * 战斗按钮被按下
	 */
	private void OnMsgBattleBtnPressed(IUIObject uiObj)
	{
		//用于判断是否处在免战状态
		if(initedNoWarTimer)
		{
			// The target's no-war state is checked before its protection state, so a target in
			// both states gets the no-war message.
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp ("pvp.msg.nowar.to.battle"));
			return;
		}
		//用于判断是否处在保护状态
		if(initedProtectedTimer)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp ("pvp.msg.protect.to.battle"));
			return;
		}
		CityManager dataCenter = CityManager.Instance;
		TruceData truceData = UserManager.Instance.CityResourceData.TruceData;
		PlayerDetailData detailData = uiObj.Data as PlayerDetailData;
		// Checks the player's own truce state. State 2 asks for confirmation and passes the target
		// as the args data, which comes back as attr in OnTruceConfirmBoxCallBack; any other state
		// opens the expedition panel at once.
		switch(truceData.State)
		{
		//攻击方处在免战状态。
		case 2:
			ConfirmBoxCtrl confirmBoxCtrl = ConfirmBoxCtrl.Instance;
			ChangeUIEventArgs confirmBoxArgs = ConfirmBoxCtrl.CreateSelfArgs (null, I18NManager.Instance.GetProp ("pvp.msg.nowar.mine.battle"), null, null);
			confirmBoxCtrl.OpenSelf(this, OnTruceConfirmBoxCallBack, new ChangeUIEventArgs (detailData), confirmBoxArgs);
		break;
		//攻击方不在免战状态
		default:
			OpenExpPanel (detailData);
		break;
		}
	}
	//用于攻击结果
	private void OpenExpPanel(PlayerDetailData detailData)
	{
		ExpPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
		// Opens ExpPanelCtrl for the target city and then hides this panel.
		ChangeUIEventArgs args = ExpPanelCtrl.CreateArgs(2, detailData.CityId, -1);
		ctrl.OpenSelf(this, args);
		HidePanel();
	}

	//攻击关闭免战的弹出框回调。
	public void OnTruceConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both out values must be assigned before returning; false keeps the confirm box and its
		// callback alive, which is what case 3 relies on.
		closePanel = destoryCallBack = false;
		switch(callBackCMD)
		{
			case 3:
			break;
			case 2:
				PlayerDetailData playerDetailData = attr.Data as PlayerDetailData;
				// The target is read from attr, where OnMsgBattleBtnPressed stored it as args
				// data.
				OpenExpPanel(playerDetailData);
				closePanel = destoryCallBack = true;
			break;
			//关闭弹出框。
			case 1:
				closePanel = destoryCallBack = true;
			break;
		}
	}

	/**
	 * 按下刷新按钮。
	 */
	private void OnReflushBtnPressed(IUIObject uiObj)
	{
		/**
		 * 这里在刷新前，先获得本地区的标记。
		 **/
		PlayerItemCompCtrl compCtrl = FindSelectPlayerItemCompCtrl(curEnemyScroll);
		// A refresh empties the detail pane and resets the focus, so the new random list starts
		// with nothing highlighted.
		ClearEnemyDetail();
		//先切换手柄，因为后续的获取玩家详细信息要根据手柄信息处理。
		SetPVPScreenFocus(FOCUS_NO_CURSOR);
		// The old rows are removed at once; LoadRandomPlayerList and then ReloadContent refill the
		// list when the reply arrives.
		curEnemyScroll.ClearList(true);
		SendLoadRandomPlayerList(UserManager.Instance.playerInfo.CityId, true);
	}

	/**
	 * 按下查找玩家按钮。
	 */
	private void OnSearchBtnPressed(IUIObject uiObj)
	{
		// An empty field sends nothing; any other text, including the prompt text, goes through.
		if(searchInputText.Text.Length == 0)
		{
			return;
		}
		/*
		 * 输入的数据在这处理。还可以在CMD_USER_INFO LoadUserInfo方法内处理
		 **/
		string str = searchInputText.Text;
		// Exact, case-sensitive comparison with the player's own name stops a search for oneself.
		if (str.Equals(UserManager.Instance.playerInfo.Name))
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("chat.input.samename.tip"));
			return;
		}
		// sid 2 tags this request; LoadUserInfo drops replies whose sid is not 2. The field is
		// then reset to the prompt text.
		SendLoadUserInfo(str, 2, true);
		searchInputText.Text = I18NManager.Instance.GetProp("pvp.search.input.default.text");
	}

	private void OnPVPInputFocus(UITextField field)
	{
		// Focusing the input empties both the detail pane and the field, ready for typing.
		ClearEnemyDetail();
		field.Text = string.Empty;
	}

	public void OnPVPInputCommit(IKeyFocusable control)
	{
		// Removes newlines and keeps at most the first eight characters; for example,
		// "abc\ndefghijk" becomes "abcdefghijk" and then "abcdefgh".
		StringBuilder sb = new StringBuilder(control.Content);
		sb = sb.Replace("\n", string.Empty);
		searchInputText.Text = sb.ToString(0, sb.Length > 8 ? 8 : sb.Length);
	}

    /// <summary>
    /// 创建item
    /// </summary>
    /// <param name="data"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private GameObject CreateRandomEnemyItem(PlayerDetailData data, int count)
    {
        // Builds one random enemy row. The item name carries the city id and list index, and
        // SendDelegate routes its clicks to OnPlayerSelectMethod.
        var item = Instantiate(playerItemPrefab) as GameObject;
        item.name = "item- " + data.CityId + " - " + count;
		PlayerListItemCtrl listItemCtrl = item.GetComponent<PlayerListItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
		args.Id = count;
		args.SendDelegate = OnPlayerSelectMethod;
		listItemCtrl.InitItem(this, args);
		return item;
    }

    /// <summary>
    /// 创建item
    /// </summary>
    /// <param name="data"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private GameObject CreateUnderAtkItem(PlayerDetailData data, int count)
    {
        // Same as CreateRandomEnemyItem, but uses the under-attack prefab and its list item
        // controller.
        var item = Instantiate(nearAtkItemPrefab) as GameObject;
        item.name = "item- " + data.CityId + " - " + count;
		NearAttListItemCtrl listItemCtrl = item.GetComponent<NearAttListItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
		args.Id = count;
		args.SendDelegate = OnPlayerSelectMethod;
		listItemCtrl.InitItem(this, args);
		return item;
    }

    #region 面板函数
    void OnPanelCompleteBring1()
    {
    }

    void OnPanelStartDismiss1()
    {
 
    }

    void OnPanelCompleteDismiss1()
    {
		// After the panel is gone, all lists and rank rows are emptied and the focus is reset. The
		// detail pane and timers are left as they are; OpenSelf clears them on the next opening.
		curEnemyScroll.ClearList(true);
		for(int i = 0;i < nearAtkScrolls.Length;i ++)
		{
			nearAtkScrolls[i].ClearList(true);
		}
		for(int i = 0;i < heroRankItemComps.Length;i ++)
		{
			heroRankItemComps[i].ClearContent();
		}
		SetPVPScreenFocus(FOCUS_NO_CURSOR);
    }

    void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }

    public override void ShowPanel()
    {		
		// Adds nothing to the base behaviour.
		base.ShowPanel();
	}

	/// <summary>
	/// 从其他界面跳转到Pvp界面
	/// </summary>
	public void OpenSelf()
	{
		// Entry point from other screens. It resets the input and detail pane, requests the
		// under-attack and random lists with sync false, and then selects the All tab, which
		// requests the ranking with sync true.
		searchInputText.Text = I18NManager.Instance.GetProp("pvp.search.input.default.text");
		ClearEnemyDetail();
		SendLoadNearAtkList(UserManager.Instance.playerInfo.CityId, false);
		SendLoadRandomPlayerList(UserManager.Instance.playerInfo.CityId, false);
		ChangeTabLogic(HERO_RANK_TAB_ALL, true);
	}
	/// <summary>
	/// 获取当前选中的Tab
	/// </summary>
	/// <returns></returns>
	private int GetSelectTab()
	{
		// Returns the index of the first tab in the ON state, or ERROR_TAB_INDEX when none is on.
		for (int i = 0; i < heroRankTabBtns.Length; i++)
		{
			int tabStat = heroRankTabBtns[i].StateNum;
			if (tabStat != BTN_TOGGLE_ON)
			{
				continue;
			}
			return i;
		}
		return ERROR_TAB_INDEX;
	}
	/// <summary>
	/// Tab按钮被按下的处理响应
	/// </summary>
	/// <param name="uiObj">UI对象</param>
	private void OnTabSelectChanged(IUIObject uiObj)
	{
		// Data holds the index stored in Init. A press on a tab that already reads ON is ignored,
		// so no duplicate ranking request is sent.
		int tabIndex = (int)((IEZDragDrop)uiObj).Data;
		if(heroRankTabBtns[tabIndex].StateNum == BTN_TOGGLE_ON)
		{
			return;
		}
		ChangeTabLogic(tabIndex, true);
	}
	/// <summary>
	/// Tab切换的逻辑
	/// </summary>
	/// <param name="targetTabIndex">目标Tab</param>
	/// <param name="force">是否强制反应</param>
	private void ChangeTabLogic(int targetTabIndex, bool force)
	{
		// The previous tab is found before ChangeTab changes the states; otherwise GetSelectTab
		// would return the target tab.
		var tabIndex = GetSelectTab();
		if (tabIndex != ERROR_TAB_INDEX)
		{
			ReleaseLastPage(tabIndex);
		}
		ChangeTab(targetTabIndex, tabIndex, true);
		// FireChangeTabUI reads the tab index back from args.Id.
		FireChangeTabUI(this, new ChangeUIEventArgs(targetTabIndex));
	}
	/// <summary>
	/// 页签切换时,请求获取对应数据
	/// </summary>
	/// <param name="sender">UI对象</param>
	/// <param name="args">切换页签的变量(0表示全部,1表示本月,2表示本周)</param>
	private void FireChangeTabUI(System.Object sender, ChangeUIEventArgs args)
	{
		// Maps a tab to a request type: All gives 3, Month gives 2, Week gives 1. Any other index
		// sends nothing.
		switch (args.Id)
		{
			case HERO_RANK_TAB_ALL:
				SendLoadHeroList(UserManager.Instance.playerInfo.CityId, 3, true);
			break;
			case HERO_RANK_TAB_MONTH:
				SendLoadHeroList(UserManager.Instance.playerInfo.CityId, 2, true);
			break;
			case HERO_RANK_TAB_WEEK:
				SendLoadHeroList(UserManager.Instance.playerInfo.CityId, 1, true);
			break;
		}
	}
	/// <summary>
	/// Tab切换
	/// </summary>
	/// <param name="targetTabIndex">目标Tab</param>
	/// <param name="lastTabIndex">上一个Tab</param>
	/// <param name="force">是否强制反应</param>
	public void ChangeTab(int targetTabIndex, int lastTabIndex, bool force)
	{
		// Closed tabs keep their state. The target tab turns ON and the rest turn OFF, and the
		// colour toggle is set to the target's index, so it needs one state per tab.
		for (int i = 0; i < heroRankTabBtns.Length; i++)
		{
			if(heroRankTabBtns[i].StateNum == BTN_TOGGLE_CLOSE)
			{
				continue;
			}
			if (targetTabIndex == i)
			{
				heroRankTabBtns[i].SetToggleState(BTN_TOGGLE_ON, force);
				heroRankChangeColorBtn.SetToggleState(i, true);
				continue;
			}
			heroRankTabBtns[i].SetToggleState(BTN_TOGGLE_OFF, force);
		}
	}
	/// <summary>
	/// 离开页签时调用
	/// </summary>
	/// <param name="tabIndex">当前Tab</param>
	private void ReleaseLastPage(int tabIndex)
	{
	}

    #endregion

	/// <summary>
	/// 接收从服务端传来的数据，处理包的头，并分派响应函数。
	/// </summary>
	private void OnResponse(int cmd, UJObject param)
	{
		// A null payload shows a tip naming the command and stops. Commands not listed below fall
		// through and are ignored.
		if (param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error. Class PVPManagerPanelCtrl.cmd:" + cmd);
			return;
		}
		switch (cmd)
		{
			//接收军功排名的服务端数据
			case CMD_MILITARY_EXPLOITS_LIST:
				LoadHeroList(cmd, param);
			break;
			//接收敌情的服务端数据
			case CMD_UNDER_ATT_LIST:
				LoadNearAtkList(cmd, param);
			break;
			//接收随机生成的玩家数据
			case CMD_RANDOM_ENEMY_LIST:
				LoadRandomPlayerList(cmd, param);
			break;
			//接收玩家的详细数据
			case CMD_ENEMY_DETAIL:
				LoadPlayerDetail(cmd, param);
			break;
			//从输入框获得的用户简要数据
			case CMD_USER_INFO:
				LoadUserInfo(cmd, param);
			break;
		}
	}

	/**
	 * 这是Database的api列表1中的协议(CMD_ID_USER_INFO),获取指定玩家简要信息。
	 **/
	private void SendLoadUserInfo(string userName, int sid, bool sync)
	{
		// The name is sent as a UTF string together with the caller's sid, which the reply echoes
		// back.
		UJObject param = UJObject.NewInstance();
		param.PutUtfString("name", userName);
		param.PutInt("sid", sid);
		client.SendRequest(CMD_USER_INFO, param, sync);
	}
	//获取玩家数据
	private void LoadUserInfo(int cmd, UJObject param)
	{
		// Only replies tagged with sid 2, the value OnSearchBtnPressed sends, are handled here.
		int sid = param.GetInt("sid");
		if(sid != 2)
		{
			return;
		}
		// A state other than 1 shows the server's message text to the player.
		int state = param.GetInt("state");
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		UJObject data = param.GetUJObject("data");
		if(data != null)
		{
			PlayerDetailData md = new PlayerDetailData();
			md.LoadFromUJObject(data);
			// The found player replaces whatever was shown, so the highlight in the current list
			// is removed. The focus then becomes FOCUS_SEARCH_PLAYER, so the detail reply
			// highlights no row.
			switch(curFocus)
			{
				case FOCUS_NO_CURSOR:
				break;
				case FOCUS_RANDOM_ENEMY:
					PlayerItemCompCtrl compCurEnemy = FindSelectPlayerItemCompCtrl(curEnemyScroll);
					//必须先判断，因为刷新列表时可以将条目清除。
					//以前是，如果链表为空就会导致出错。
					if(compCurEnemy != null)
					{
						compCurEnemy.SetSelect(false, true);
					}
				break;
				case FOCUS_NEAR_ATK:
					PlayerItemCompCtrl compNearAtk = FindSelectNearAtkList();
					if(compNearAtk != null)
					{
						compNearAtk.SetSelect(false, true);
					}
				break;
				case FOCUS_SEARCH_PLAYER:
				break;
			}
			//这个焦点要刷新
			SetPVPScreenFocus(FOCUS_SEARCH_PLAYER);
			//再加载详细数据
			SendLoadPlayerDetail(md.CityId, true);
		}
	}

	//获取玩家的详细信息
	public void SendLoadPlayerDetail(long cid, bool sync)
	{
		// sid 1 tags the request; LoadPlayerDetail ignores replies with any other sid.
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid", cid);
		//1代表玩家
		param.PutInt("sid", 1);
		client.SendRequest(CMD_ENEMY_DETAIL, param, sync);
	}

	/**
	 * 6
	 * 获取敌情数据对应的玩家详细信息。
	 **/
	private void LoadPlayerDetail(int cmd, UJObject param)
	{
		//1代表玩家
		int sid = param.GetInt("sid");
		// Replies to CMD_ENEMY_DETAIL with another sid are dropped here.
		if(sid != 1)
		{
			return;
		}
		int state = param.GetInt("state");
		if(state != 1)
		{
			//在武将面板随机生成敌国的时候会被调用。这时候没有cid，因为当前数据根本不会被使用过来。
			if(param != null)
			{
				Debug.LogWarning("LoadPlayerDetail msg: " + param.GetUtfString("msg"));
			}
			return;
		}
		// Nothing is shown when the reply has no "data" object; the pane keeps its previous
		// content.
		if(param != null)
		{
			PlayerDetailData md = new PlayerDetailData();
			UJObject data = param.GetUJObject("data");
			if(data != null)
			{
				md.LoadFromUJObject(data);
				//向菜单发送信息。
				ChangeUIEventArgs ui = new ChangeUIEventArgs(cmd, md);
				ReloadContent(this, ui);
			}
		}
	}

	//获取随机玩家列表
	public void SendLoadRandomPlayerList(long cid, bool sync)
	{
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid", cid);
		client.SendRequest(CMD_RANDOM_ENEMY_LIST, param, sync);
	}

	/**
	 * 2
	 * 产生一个随机玩家的列表。修改时注意！！！
	 **/
	private void LoadRandomPlayerList(int cmd, UJObject param)
	{
		// On failure the list is left unchanged and only a warning is logged.
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning("LoadRandomPlayerList msg: " + param.GetUtfString("msg"));
			return;
		}
		// A missing or empty "data" array still produces an empty list, which ReloadContent uses
		// to clear the display.
		List<PlayerDetailData> list = new List<PlayerDetailData>();
		UJArray charList = param.GetUJArray("data");
		if(charList != null && charList.Size() > 0)
		{
			for(int i = 0;i < charList.Size();i ++)
			{
				PlayerDetailData md = new PlayerDetailData();
				md.LoadFromUJObject(charList.GetUJObject(i));
				list.Add(md);
			}
		}
		// The paging values are zero; only the item list is used downstream.
		PageList<PlayerDetailData> heroList = new PageList<PlayerDetailData>(0, 0, 0, list);
		ChangeUIEventArgs args = new ChangeUIEventArgs(cmd, heroList);
		ReloadContent(this, args);
	}

	/**
	 * CMD_ID_UNDER_ATK
	 * 这是Database的api列表1中的协议(CMD_ID_UNDER_ATK),获取敌情数据。
	 **/
	public void SendLoadNearAtkList(long cid, bool sync)
	{
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid", cid);
		client.SendRequest(CMD_UNDER_ATT_LIST, param, sync);
	}

	/**
	 * 5
	 * 加载敌情数据。
	 **/
	private void LoadNearAtkList(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning("LoadNearAtkList msg: " + param.GetUtfString("msg"));
			return;
		}
		// UnderAtkContentData reads both lists from the whole reply object.
		UnderAtkContentData underAtkContentData = new UnderAtkContentData();
		underAtkContentData.LoadFromUJObject(param);
		// This constructor takes only the data, so the command id is set on the next line to route
		// the args in ReloadContent.
		ChangeUIEventArgs args = new ChangeUIEventArgs(underAtkContentData);
		args.Id = cmd;
		ReloadContent(this, args);
	}

	/**
	 * CMD_MILITARY_EXPLOITS_LIST
	 * 这是Database的api列表1中的协议(CMD_ID_HERO_LIST)
	 **/
	public void SendLoadHeroList(long cid, int type, bool sync)
	{
		// The request carries the ranking type and the player's own city id from UserManager.
		UJObject param = UJObject.NewInstance();
		param.PutInt("type", type);
		param.PutLong("cid", UserManager.Instance.playerInfo.CityId);
		client.SendRequest(CMD_MILITARY_EXPLOITS_LIST, param, sync);
	}

	/**
	 * 1
	 * 加载数据并刷新在服务端处入口处从派发出来的数据。修改时注意！！！
	 **/
	private void LoadHeroList(int cmd, UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning("LoadHeroList msg: " + param.GetUtfString("msg"));
			return;
		}
		// HeroRankContentData parses both the ranking list and the player's own rank, which
		// ReloadContent reads as SelfHeroRank.
		HeroRankContentData heroRankContentData = new HeroRankContentData();
		heroRankContentData.LoadFromUJObject(param);
		ChangeUIEventArgs args = new ChangeUIEventArgs(cmd, heroRankContentData);
		ReloadContent(this, args);
	}

	/*
	 * 每帧更新。
	 * 物理边界问题为请求与程序数据同步，修改时注意！！！！
	 * */
	void Update()
	{
		// For each armed flag, recomputes the remaining time from the stored detail and writes it
		// out, with negative values shown as 0; for example, -3 is displayed as 0. When the time
		// has run out, it sends one detail request with sync false and clears the flag, so later
		// frames send nothing. The reply arms the flag again if the time is still set.
		long leftTime;
		bool isInTime;
		if (initedProtectedTimer)
		{
			isInTime = Util.QuickJudgeTimeState(playerDetailData.ProtectTime, out leftTime);
			msgProtectTime.SetRightText(("[#000000]" + DateTimeUtil.GetTimeStr(leftTime < 0 ? 0 : leftTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN)));
			//一旦时间耗尽重新发请求。
			if (!isInTime)
			{
				// The request re-enters the CMD_ENEMY_DETAIL path, which refreshes the whole pane
				// and highlights the row for the current focus.
				SendLoadPlayerDetail(playerDetailData.CityId, false);
				initedProtectedTimer = false;
			}
		}
		if(initedNoWarTimer)
		{
			isInTime = Util.QuickJudgeTimeState(playerDetailData.NoWarTime, out leftTime);
			msgNoWarTime.SetRightText(("[#000000]" + DateTimeUtil.GetTimeStr(leftTime < 0 ? 0 : leftTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN)));
			//一旦时间耗尽重新发请求。
			if(!isInTime)
			{
				SendLoadPlayerDetail(playerDetailData.CityId, false);
				initedNoWarTimer = false;
			}
		}
	}
}
