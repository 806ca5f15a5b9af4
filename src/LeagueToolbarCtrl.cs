/*
 * Top toolbar of the league screen. It fills a scroll list with buttons chosen by whether the
 * player has a league, and routes each press to a panel, a scene load or a network request. Each
 * button stores its id in Data, and OnToolBarBtnPressed matches that id against the ID constants.
 * The garrison button sends CMD_CITY_GARRISON_PAGE through the shared client. OnResponse,
 * registered in Init, passes that reply to LoadCityGarrisonPage, which opens the garrison panel
 * for the first entry returned. Init must run before any garrison request, because it sets client.
 */
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// 联盟顶部工具栏
/// </summary>
public class LeagueToolbarCtrl : AbstractBasePanelCtrl
{
    private LeagueMapManager leagueMapManager;

    /// <summary>
    /// Each button id is both an index into allBtnsPrefab and the number in its text key
    /// lea.toolbar.&lt;id&gt;.txt.
    /// </summary>
    private const int ID_LEAGUE_MANAGER = 0;

    private const int ID_LEAGUE_ENEMY = 1;

    private const int ID_REPORT = 2;

    private const int ID_GARRISON = 3;

    private const int ID_MAIL = 4;

    private const int ID_RANK = 5;

    private const int ID_LEAGUE_LIST = 6;

    private const int ID_PVP = 7;

    private const int ID_CITY = 8;

    private const int ID_PVE = 9;

    /// <summary>
    /// Command id used both to send the garrison page request and to recognise its reply.
    /// </summary>
    public const int CMD_CITY_GARRISON_PAGE = 1800;

    /// <summary>
    /// Button ids used when the player has a league: all ten.
    /// </summary>
    public static readonly int[] HAS_LEAGUE = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

    /// <summary>
    /// Button ids used without a league; ChangeLeagueListContentLogic adds them in reverse order.
    /// </summary>
    public static readonly int[] NONE_LEAGUE = new int[] { 6, 7, 8, 9 };

    public UIScrollList toolBarScroll;

    /// <summary>
    /// Indexed by button id, so it needs at least 10 prefabs, in id order.
    /// </summary>
    public GameObject[] allBtnsPrefab;

    private bool inited = false;

    // 上一次打开toolbar的状态
    private bool lastHasLeague;

    /// <summary>
    /// Set in Init; null before that.
    /// </summary>
    private SelveLix.NetClient client = null;

    protected override void Awake()
    {
        base.Awake();
        leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
    }

    public override void Init()
    {
        base.Init();

        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);
    }

    /// <summary>
    /// Creates one button from a prefab; the id goes into the button's Data and selects its
    /// localized label, so id 4 reads lea.toolbar.4.txt.
    /// </summary>
    public GameObject CreateToolBarPrefab(GameObject prefab, int index)
    {
        GameObject tmp = Instantiate(prefab) as GameObject;
        UIButton btn = tmp.GetComponentInChildren<UIButton>();
        btn.Text = I18NManager.Instance.GetProp("lea.toolbar." + index + ".txt");
        btn.Data = index;
        btn.SetValueChangedDelegate(OnToolBarBtnPressed);

        return tmp;
    }

    protected override UIPanelBase GetBasePanel()
    {
        // The panel root must be the first child of this object.
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    /// <summary>
    /// On first open the list is always rebuilt. While the panel is showing, the list is rebuilt
    /// only when hasLeague differs from the last call, so a repeat with the same value does
    /// nothing.
    /// </summary>
    public void OpenSelf(bool hasLeague)
    {
        if (!IsShowing)
        {
            toolBarScroll.ClearList(true);
            lastHasLeague = hasLeague;
            ChangeLeagueListContentLogic(lastHasLeague);

            ShowPanel();
        }
        else
        {
            if (lastHasLeague == hasLeague)
            {
                return;
            }
            toolBarScroll.ClearList(true);
            lastHasLeague = hasLeague;
            ChangeLeagueListContentLogic(lastHasLeague);
        }

    }

    /// <summary>
    /// With a league, ids 0 through 9 are added in order and laid out top to bottom. Without one,
    /// ids 9, 8, 7 and 6 are added in that order with the bottom-to-top direction.
    /// </summary>
    private void ChangeLeagueListContentLogic(bool isHasLeague)
    {
        if (isHasLeague)
        {
            toolBarScroll.direction = UIScrollList.DIRECTION.TtoB_LtoR;
            for (int i = 0; i < HAS_LEAGUE.Length; i++)
            {
                GameObject item = CreateToolBarPrefab(allBtnsPrefab[HAS_LEAGUE[i]], HAS_LEAGUE[i]);
                toolBarScroll.AddItem(item);
            }
        }
        else
        {
            toolBarScroll.direction = UIScrollList.DIRECTION.BtoT_RtoL;
            for (int i = NONE_LEAGUE.Length - 1; i > -1; i--)
            {
                GameObject item = CreateToolBarPrefab(allBtnsPrefab[NONE_LEAGUE[i]], NONE_LEAGUE[i]);
                toolBarScroll.AddItem(item);
            }
        }

        // The scroll position is set to the end, then the list scrolls to item 0 over 0.3 seconds.
        toolBarScroll.ScrollPosition = 1f;
        toolBarScroll.ScrollToItem(0, 0.3f);
    }


    /// <summary>
    /// Every case except garrison plays the click sound before acting. Garrison only sends a
    /// request; its panel opens when the reply arrives.
    /// </summary>
    private void OnToolBarBtnPressed(IUIObject uiObj)
    {
        int id = (int)uiObj.Data;

        switch (id)
        {
            case ID_LEAGUE_LIST:
                SoundManager.Instance.PlayButtonClick(audio);
                LeagueListManagePanelCtrl ctrl0 =
                    ResourceLoader.Instance.GetObjectOf<LeagueListManagePanelCtrl>();
                ctrl0.OpenSelf(0);
                break;

            // 政事厅
            case ID_LEAGUE_MANAGER:
                SoundManager.Instance.PlayButtonClick(audio);
                LeagueManagePanelCtrl ctrl =
                    ResourceLoader.Instance.GetObjectOf<LeagueManagePanelCtrl>();
                ctrl.OpenSelf(0);
                break;

            // 敌对政体
            case ID_LEAGUE_ENEMY:
                SoundManager.Instance.PlayButtonClick(audio);
                LeagueOpposeManagerCtrl enemyCtrl = ResourceLoader.Instance.GetObjectOf<LeagueOpposeManagerCtrl>();
                enemyCtrl.OpenSelf(0);
                break;
            // 演武场
            case ID_PVE:
                SoundManager.Instance.PlayButtonClick(audio);
                StartCoroutine(Util.LoadScene((int)PublicConst.SCENE_ID.PVE_MAP));
                break;

            // 国战演武场
            case ID_PVP:
                SoundManager.Instance.PlayButtonClick(audio);
                PVPManagerPanelCtrl ctrl1 = ResourceLoader.Instance.GetObjectOf<PVPManagerPanelCtrl>();
                ctrl1.OpenSelf();
                break;

            // 城防卫戍
            case ID_GARRISON:
                // Requests the player's own city with page number -1.
                SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, -1);
                break;

            // 家臣
            case ID_MAIL:
                SoundManager.Instance.PlayButtonClick(audio);
                MailManagerPanelCtrl ctrl2 = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
                // The mail panel is not reopened while it is in a transition.
                if (ctrl2.StartAnyTransition)
                {
                    return;
                }
                SoundManager.Instance.PlayButtonClick(audio);
                ctrl2.OpenSelf(MailManagerPanelCtrl.CreateArgs(null, 1));
                break;

            // 战报
            case ID_REPORT:
                SoundManager.Instance.PlayButtonClick(audio);
                ReportHistoryPanelCtrl ctrl3 = ResourceLoader.Instance.GetObjectOf<ReportHistoryPanelCtrl>();
                ctrl3.ShowPanel();
                break;

            // 排行
            case ID_RANK:
                SoundManager.Instance.PlayButtonClick(audio);
                RankManagerPanelCtrl ctrl4 = RankManagerPanelCtrl.Instance();
                ctrl4.OpenSelf();
                break;

            // 城池
            case ID_CITY:
                SoundManager.Instance.PlayButtonClick(audio);
                StartCoroutine(Util.LoadScene((int)PublicConst.SCENE_ID.CITY));
                break;
        }
    }

    #region 网络相应

    /// <summary>
    /// Shows the server message for any non-success state. On success it parses the list and
    /// returns quietly if it is empty; otherwise it opens the garrison panel for the first entry's
    /// Gaid, with this class as the callback target.
    /// </summary>
    private void LoadCityGarrisonPage(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != (byte)PublicConst.State.SUCCESS)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        SlaveInfoListData ctrl = new SlaveInfoListData();
        ctrl.LoadFromUJObject(param);

        if (ctrl.SlaveItemDatas.Count == 0)
        {
            return;
        }

        long gaid = ctrl.SlaveItemDatas[0].Gaid;

        GarrisonManagerPanelCtrl page = ResourceLoader.Instance.GetObjectOf<GarrisonManagerPanelCtrl>();
        page.OpenSelf(gaid, this,
            new Util.ChangeUIEventCallBack(OnGarrisonManagerPanelCallback), null);
    }

    /// <summary>
    /// Called back by the garrison panel. The castle, manor, city-map and CARETE_SLAVE commands set
    /// both outputs to true; CLOSE_SELF, UPDATE_SELF and any other command leave them false.
    /// </summary>
    public void OnGarrisonManagerPanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args,
        out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        destoryCallBack = closePanel = false;
        switch (callBackCMD)
        {
            // 领主城
            case (byte)GarrisonManagerPanelCtrl.CMD.GARRIZON_INTO_CASTLE:
            // 领主别院
            case (byte)GarrisonManagerPanelCtrl.CMD.GARRIZON_INTO_MANOR:
            // 城池
            case (byte)GarrisonManagerPanelCtrl.CMD.GARRIZON_INTO_CITY_MAP:
                destoryCallBack = closePanel = true;
                break;
            case (byte)GarrisonManagerPanelCtrl.CMD.CARETE_SLAVE:
                destoryCallBack = closePanel = true;
                break;
            case (byte)GarrisonManagerPanelCtrl.CMD.CLOSE_SELF:
                // do nothing
                break;
            case (byte)GarrisonManagerPanelCtrl.CMD.UPDATE_SELF:
                // do nothing
                break;
        }
    }

    /// <summary>
    /// 加载隙地城防卫戍面板
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="pageNo"></param>
    public void SendLoadCityGarrisonPage(long cid, int pageNo)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", cid);
        param.PutInt("page", pageNo);

        client.SendRequest(CMD_CITY_GARRISON_PAGE, param);
    }

    #endregion

    #region CMD区域

    /// <summary>
    /// A null reply shows an error tip with the command number. Only CMD_CITY_GARRISON_PAGE replies
    /// are handled here; others are ignored by this class.
    /// </summary>
    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class LeagueToolbarCtrl.cmd:" + cmd);
            return;
        }

        if (cmd == CMD_CITY_GARRISON_PAGE)
        {
            LoadCityGarrisonPage(param);
        }
    }

    #endregion
}
