/*
 * Drives the player HUD: it shows name, position, fame, league, avatar and VIP badge from
 * PlayerInfo, and builds the toolbar whose buttons open other panels and scenes. Init registers
 * for player-info loads, requests the player data and creates one toolbar instance per prefab. The
 * city camera event then fills the scroll list with those instances, and LateUpdate nudges the
 * list's scroll position once. Resource updates feed the truce countdown. Update runs both the
 * truce timer and the VIP expiry timer each frame, and reloads player data when the VIP period
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;

public class PlayerPanelCtrl : AbstractBasePanelCtrl
{
    /// <summary>
    /// Button ids double as indices into allBtnsPrefab and as the number inside the toolbar.N.txt
    /// text key; CreateToolBarPrefab folds every index from ID_SHOP upward into ID_ARENA.
    /// </summary>
    private const int ID_RANK = 0;
    private const int ID_GARRISON = 1;
    private const int ID_EQUIP = 2;
    private const int ID_REPORT = 3;
    private const int ID_MAIL = 4;
    private const int ID_ANN = 5;
    private const int ID_FUNCTION = 6;
    private const int ID_LEAGUE = 7;
    private const int ID_PVP = 8;
    private const int ID_PVE = 9;
    private const int ID_SHOP = 10;
    private const int ID_MISSION = 11;
    private const int ID_CHAT = 13;
    private const int ID_ARENA = 17;

    public IconAndContentCompCtrl truceTimeComp;
    public SimpleSprite icon;
    public SimpleSprite vipIcon;
    public SpriteText nickname;
    public SpriteText position;
    public SpriteText fame;
    public SpriteText playerLeagueAtt;

    /// <summary>
    /// Set only after an avatar texture actually loads, so a failed load is retried on each later
    /// UpdatePlayerInfo call.
    /// </summary>
    private bool iconInited;

    private TruceData truceData;
    private bool truceInitTimer;

    /// <summary>
    /// vipInitTimer and expireTime drive the VIP expiry check in Update; expireTime is on the same
    /// scale as UserManager.GetCurTime.
    /// </summary>
    private bool vipInitTimer;
    private long expireTime;

    public UIScrollList toolBarScroll;
    public GameObject[] allBtnsPrefab;
    private GameObject[] allInstances;
    /// <summary>
    /// Raised once the scroll list has been refilled and consumed by the next LateUpdate, so the
    /// scroll nudge happens exactly once per refill.
    /// </summary>
    private bool firstRun = false;

    public static PlayerPanelCtrl GetInstance()
    {
        // Searches the scene on every call and returns null when no active instance exists.
        return FindObjectOfType(typeof(PlayerPanelCtrl)) as PlayerPanelCtrl;
    }

    public void UpdatePlayerInfo(PlayerInfo playerInfo)
    {
        nickname.Text = playerInfo.Name;
        position.Text = string.Format(I18NManager.Instance.GetProp("player.position"), playerInfo.PositionName);
        fame.Text = string.Format(I18NManager.Instance.GetProp("player.fame"), playerInfo.Fame);

        if (!iconInited)
        {
            Texture2D tex = Resources.Load("avatar/icon_" + playerInfo.Avatar) as Texture2D;
            if (tex == null)
            {
                Debug.LogWarning("Avatar load faild from: icon_" + playerInfo.Avatar);
            }
            else {

                icon.renderer.material.mainTexture = tex;
                icon.SetUVs(UnityEngine.Rect.MinMaxRect(0f, 0f, 1f, 1f));
                iconInited = true;
            }
        }


        // Only the first VIP entry is shown; an empty list hides the badge and stops the expiry
        // timer.
        List<ShopVipItemData> vipList = playerInfo.VipList;
        ShopVipItemData vp = null;
        if (vipList.Count != 0)
        {
            vp = vipList[0];
        }

        if (playerInfo.HasLeague())
        {
            playerLeagueAtt.Text = string.Format(I18NManager.Instance.GetProp("player.league"), playerInfo.LeagueName);
        }
        else
        {
            playerLeagueAtt.Text = string.Format(I18NManager.Instance.GetProp("player.league"), I18NManager.Instance.GetProp("player.league.no"));
        }

        if (vp == null)
        {
            HideTransform(vipIcon.transform, true);
            vipInitTimer = false;
        }
        else
        {
            HideTransform(vipIcon.transform, false);
            Texture2D vipTex = Resources.Load("shop/vip/ico/" + vp.Vid) as Texture2D;
            vipIcon.renderer.materials[0].mainTexture = vipTex;
            vipIcon.SetUVs(UnityEngine.Rect.MinMaxRect(0f, 0f, 1f, 1f));


            // An entry that has already expired gets a deadline five units ahead instead, so
            // Update's check still runs and triggers a reload shortly after; e.g. current time
            // 1000 and Expire 900 give expireTime 1005.
            if (vp.Expire < UserManager.GetCurTime())
            {
                expireTime = UserManager.GetCurTime() + 5;
            }
            else
            {
                expireTime = vp.Expire;
            }
            vipInitTimer = true;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Subscribed once in Awake for the lifetime of this object.
        CityManager.Instance.OnCityCameraComplete += OnCityManagerCityCameraComplete;
    }

    private void OnCityManagerCityCameraComplete(object sender, ChangeUIEventArgs args)
    {
        // Refilling reads allInstances built in Init, so Init must run before the first camera
        // event with Boolean true; ClearList(true) empties the list before the stored instances
        // are re-added in prefab order.
        if (args.Boolean)
        {
            toolBarScroll.ClearList(true);
            for (int i = 0; i < allInstances.Length; i++)
            {
                toolBarScroll.AddItem(allInstances[i]);
            }
            firstRun = true;
        }
    }

    private IEnumerator BugScrollFixed()
    {
        yield return null;
        toolBarScroll.ScrollListTo(1f);
    }

    void LateUpdate() {
        if (firstRun) {
            firstRun = false;
            //黑屏修复, 左侧超出20的item没有正确显示, 不知道原因
            toolBarScroll.ScrollListTo(0.99f);
        }
    }


    public void UpdateName(string newName)
    {
        nickname.Text = newName;
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void Init()
    {
        base.Init();
        // Plain assignment replaces any handler already on OnPlayerInfoLoaded; the league button
        // later adds its own with +=.
        UserManager.Instance.OnPlayerInfoLoaded = OnPlayerInfoLoadedHandler;

        // The answer arrives through OnPlayerInfoLoaded and ends in UpdatePlayerInfo.
        UserManager.Instance.InitPlayerByAccount(false);

        allInstances = new GameObject[allBtnsPrefab.Length];
        for (int i = 0; i < allInstances.Length; i++)
        {
            allInstances[i] = CreateToolBarPrefab(allBtnsPrefab[i], i);
        }
    }

    private void OnPlayerInfoLoadedHandler(PlayerInfo playeInfo)
    {
        UpdatePlayerInfo(playeInfo);
    }

    public GameObject CreateToolBarPrefab(GameObject prefab, int index) {

        GameObject go = Instantiate(prefab) as GameObject;
        // Example: with twelve prefabs, positions 10 and 11 both get Data 17 and the label from
        // toolbar.17.txt, so both act as arena buttons.
        if (index >= ID_SHOP)
        {
            //屏蔽掉其他的功能用的编号, 简化语言文件
            index = ID_ARENA;
        }

        UIButton uiButton = go.GetComponentInChildren<UIButton>();
        uiButton.Text = I18NManager.Instance.GetProp("toolbar." + index + ".txt");
        // Data carries the id that OnToolBarBtnPressed reads back.
        uiButton.Data = index;
        uiButton.SetValueChangedDelegate(OnToolBarBtnPressed);
        return go;
    }

    private void OnToolBarBtnPressed(IUIObject uiObj)
    {
        // Reads the id stored by CreateToolBarPrefab; an id without a case does nothing.
        int index = (int)((IEZDragDrop)uiObj).Data;
        switch (index)
        {
            case ID_PVE:
                SoundManager.Instance.PlayButtonClick(audio);
                StartCoroutine(Util.LoadScene(SceneEnum.Pve));
                break;
            case ID_PVP:
                // Blocked when the government building level is below PvpLimitLevel: a tip is
                // shown and no click sound plays.
                if (CityManager.Instance.GetGoveBuildingLevel() < UserManager.Instance.playerInfo.PvpLimitLevel)
                {
                    TipBoxCtrl.Instance.Show(string.Format(I18NManager.Instance.GetProp("pvp.msg.no.enough.gov.level"), UserManager.Instance.playerInfo.PvpLimitLevel));
                    break;
                }
                SoundManager.Instance.PlayButtonClick(audio);
                PVPManagerPanelCtrl pvpManagerPanelCtrl = PVPManagerPanelCtrl.Instance();
                pvpManagerPanelCtrl.OpenSelf();
                break;
            case ID_ARENA:
                SoundManager.Instance.PlayButtonClick(audio);
                ArenaTwoBtnCtrl arenaTwoBtnCtrl = ResourceLoader.Instance.GetObjectOf<ArenaTwoBtnCtrl>();
                // Shows the panel only if it is hidden and arenaShow was already true, and hides
                // it otherwise; arenaShow is then set to true, so when it starts false the first
                // press hides the panel and the next press shows it.
                if (!arenaTwoBtnCtrl.IsShowing && arenaTwoBtnCtrl.arenaShow)
                {
                    arenaTwoBtnCtrl.ShowPanel();
                }
                else
                {
                    arenaTwoBtnCtrl.HidePanel();
                }
                arenaTwoBtnCtrl.arenaShow = true;
                break;
            case ID_FUNCTION:
                //遊戲功能說明, 使用演義大厅
                GeneralManagerPanelCtrl generalManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<GeneralManagerPanelCtrl>();
                generalManagerPanelCtrl.OpenSelf(5);
                break;
            case ID_GARRISON:
                GovManagerPanelCtrl govManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<GovManagerPanelCtrl>();
                govManagerPanelCtrl.OpenSelf(1);
                break;
            case ID_MAIL:
                MailManagerPanelCtrl mailManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
                // Presses while the mail panel is mid-transition are ignored, without a click
                // sound.
                if (mailManagerPanelCtrl.StartAnyTransition)
                {
                    return;
                }
                SoundManager.Instance.PlayButtonClick(audio);
                mailManagerPanelCtrl.OpenSelf(MailManagerPanelCtrl.CreateArgs(null, 1));
                break;
            case ID_REPORT:
                SoundManager.Instance.PlayButtonClick(audio);
                ReportHistoryPanelCtrl reportHistoryPanelCtrl = ResourceLoader.Instance.GetObjectOf<ReportHistoryPanelCtrl>();
                reportHistoryPanelCtrl.ShowPanel();
                break;
            case ID_EQUIP:
                SoundManager.Instance.PlayButtonClick(audio);
                GeneralEquipmentPanelCtrl generalEquipmentPanelCtrl = ResourceLoader.Instance.GetObjectOf<GeneralEquipmentPanelCtrl>();
                generalEquipmentPanelCtrl.InitPanel(null, null);
                break;
            case ID_SHOP:
				if (ShopManagerPanelCtrl.Instance().StartAnyTransition)
				{
					return;
				}
				SoundManager.Instance.PlayButtonClick(audio);
                ShopManagerPanelCtrl.Instance().OpenSelf(0);
				break;
			case ID_RANK:
                RankManagerPanelCtrl rankPanel = RankManagerPanelCtrl.Instance();
                rankPanel.OpenSelf();
                break;
		case ID_LEAGUE:
			// Adds a one-shot handler next to OnPlayerInfoLoadedHandler and forces a reload; both
			// handlers run when the data arrives, and OnLeaguePlayerInfoLoad removes itself on
			// every path.
			UserManager.Instance.OnPlayerInfoLoaded += OnLeaguePlayerInfoLoad;
			UserManager.Instance.InitPlayerByAccount(true);
			break;
			case ID_MISSION:
                MissionManagerPanelCtrl missonPanelCtrl = ResourceLoader.Instance.GetObjectOf<MissionManagerPanelCtrl>();
                missonPanelCtrl.OpenSelf(0);
                break;
            case ID_ANN:
                {
                    SoundManager.Instance.PlayButtonClick(audio);
                    AnnManagerPanelCtrl annManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<AnnManagerPanelCtrl>();
                    annManagerPanelCtrl.ShowPanel();
                    break;
                }
        }
	}

	private void OnLeaguePlayerInfoLoad(PlayerInfo playerInfo)
	{
		// Compares the restriction from the freshly loaded info against the city's building level
		// before any navigation happens.
		if (CityManager.Instance.GetGoveBuildingLevel() < playerInfo.LeagueLevelRestriction)
		{
			UserManager.Instance.OnPlayerInfoLoaded -= OnLeaguePlayerInfoLoad;
			//聯盟等級不符,提示:貴族廳等級需等於:#LV才能進入
			TipBoxCtrl.Instance.Show(string.Format(I18NManager.Instance.GetProp("lea.none.have.city.level"), playerInfo.LeagueLevelRestriction));
            return;
		}

        if (UserManager.Instance.playerInfo.HasLeague()) //檢查用戶是否已經有聯盟,若有:切換場景至聯盟介面,若無:彈出聯盟選單
        {
            // Kept in the static UserManager.leagueId, which outlives the scene change started
            // next.
            UserManager.leagueId = playerInfo.LeagueId;     //暫存聯盟編號
            StartCoroutine(Util.LoadScene(SceneEnum.League));
        }
        else
        {
            LeagueListManagePanelCtrl leagueListManagePanelCtrl = ResourceLoader.Instance.GetObjectOf<LeagueListManagePanelCtrl>();
            leagueListManagePanelCtrl.ShowPanel();
        }
        UserManager.Instance.OnPlayerInfoLoaded -= OnLeaguePlayerInfoLoad;
    }

    public void OnResStateUpdate(object sender, ChangeUIEventArgs args)
    {
        // Args.Data must be a CityResourceData; fame is refreshed here as well as in
        // UpdatePlayerInfo.
        CityResourceData resourceData = args.Data as CityResourceData;
        fame.Text = string.Format(I18NManager.Instance.GetProp("player.fame"), resourceData.Fame);

        truceData = resourceData.TruceData;
        // States 1 and 3 stop the countdown and state 2 starts it; any other state leaves both the
        // content and truceInitTimer unchanged.
        switch (truceData.State)
        {
            case 1:
            case 3:
                //stopTruceTimer
                truceTimeComp.ClearContent();
                truceInitTimer = false;
                break;
            case 2:
                //start truce timer
                ChangeUIEventArgs args2 = new ChangeUIEventArgs();
                args2.Attachment = new Dictionary<string, object>();
                //设置图标
                args2.Attachment["wh"] = new Vector2(64f, 64f);
                args2.Attachment["pos"] = Util.GetUVByIndex(38);
                truceTimeComp.FlushContent(this, args2);

                // While this stays true, Update reads truceData.FinishTime every frame.
                truceInitTimer = true;
                break;
        }
    }

    void Update()
    {
        long left;
        bool pass;
        if (truceInitTimer)
        {
            //In start state, update timer

            switch (truceData.State)
            {
                case 2:
                    // QuickJudgeTimeState puts the remaining time in left and returns false once
                    // the finish time is reached; a negative remainder is shown as zero, and on
                    // false the countdown is cleared and stopped.
                    pass = Util.QuickJudgeTimeState(truceData.FinishTime, out left);
                    truceTimeComp.SetRightText(DateTimeUtil.GetTimeStr(left < 0 ? 0 : left , DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
                    if (!pass)
                    {//倒數時間完:終止倒數
                        truceTimeComp.ClearContent();
                        truceInitTimer = false;
                    }
                    
                    break;
            }
        }


        if (vipInitTimer)
        {
            pass = Util.QuickJudgeTimeState(expireTime, out left);
            // On expiry the timer stops and player data reloads; that reload runs UpdatePlayerInfo
            // again, which restarts the timer if a VIP entry remains.
            if (!pass)
            {
                CityManager.Instance.FireVipCityBuildingUpdate(false);
                UserManager.Instance.InitPlayerByAccount(false);
                vipInitTimer = false;
            }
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
}
