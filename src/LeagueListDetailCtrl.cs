/*
 * Shows the detail card for one league on the league list screen and turns its three bottom
 * buttons into create, join or enter actions. Init fills the fixed labels and binds each button,
 * storing the button's array index in its Data so OnCmdPressed can switch on it. UpdateItem reads
 * a TYPE_ST from args.EnumST. NO_CONTENT_SHOW hides the card and sets only the create button as
 * shown. SHOW stores the sending LeagueListTabCtrl and the LeagueData, fills the values, and picks
 * the buttons from the player's league membership and whether the league is full. The join and
 * enter actions read those stored fields, so they depend on an earlier SHOW update.
 */
using System;
using UnityEngine;

/// <summary>
/// 军团列表详情控制器
/// </summary>
public class LeagueListDetailCtrl : AbstractCommonListItemCtrl
{
    #region  静态成员

    #region 公开

    /// <summary>
    /// 切换界面类型
    /// </summary>
    public enum TYPE_ST { NO_CONTENT_SHOW, SHOW, }

    /// <summary>
    /// 创建军团 btn index
    /// </summary>
    public const int BTN_INDEX_CREATE = 0;

    /// <summary>
    /// 申请加入军团 btn index
    /// </summary>
    public const int BTN_INDEX_JOIN = 1;

    /// <summary>
    /// 进入军团 btn index
    /// </summary>
    public const int BTN_INDEX_ENTER = 2;

    #endregion

    #endregion

    #region 组件

    /// <summary>
    /// 滚动列表
    /// </summary>
    public CustomUIScrollList scrollList;

    /// <summary>
    /// 军团ID
    /// </summary>
    public AttributeCompCtrl leagueIdAtt;
    /// <summary>
    /// 军团名
    /// </summary>
    public AttributeCompCtrl leagueNameAtt;
    /// <summary>
    /// 军团长
    /// </summary>
    public AttributeCompCtrl leagueAdminNameAtt;
    /// <summary>
    /// 人数
    /// </summary>
    public AttributeCompCtrl personNumAtt;
    /// <summary>
    /// 等级
    /// </summary>
    public AttributeCompCtrl leagueLevelAtt;
    /// <summary>
    /// 军团威望
    /// </summary>
    public AttributeCompCtrl leagueHonourAtt;
    /// <summary>
    /// 军团排名
    /// </summary>
    public AttributeCompCtrl leagueRankAtt;
    /// <summary>
    /// 简介标题
    /// </summary>
    public SpriteText picLineMessage;
    /// <summary>
    /// 简介内容
    /// </summary>
    public SpriteText picLineIntro;
    /// <summary>
    /// 简介text
    /// </summary>
    public SpriteText introText;
    /// <summary>
    /// Looked up by type in the scene only when the create button is pressed; nothing else in this
    /// class assigns or reads it.
    /// </summary>
    private LeagueListManagePanelCtrl leagueListManagePanelCtrl;
    /// <summary>
    /// Taken from the sender of a SHOW update. The join button sends its request through this
    /// controller's LeagueListManagePanelCtrl.
    /// </summary>
    private LeagueListTabCtrl leagueListTabCtrl;
    /// <summary>
    /// The league from the last SHOW update; join and enter both use its Id.
    /// </summary>
    private LeagueData league;
    /// <summary>
    /// 底部3个btn
    /// </summary>
    public UIButton[] rBtns;

    #endregion

    #region 继承

    private void Start()
    {
    }

    /// <summary>初始化面板</summary>
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        // These label texts are fixed, so they are set once here rather than on every update.
        leagueIdAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.leaid"));
        leagueNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.leaname"));
        leagueAdminNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.leaadmin"));
        personNumAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.person"));
        leagueLevelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.lealevel"));
        leagueHonourAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.leahonour"));
        leagueRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.lealist.content.learank"));
        picLineMessage.Text = I18NManager.Instance.GetProp("lea.lealist.content.pic.leamsg");
        picLineIntro.Text = I18NManager.Instance.GetProp("lea.lealist.content.pic.leaintro");
        // Each button's text key ends with its array index, so rBtns[1] reads
        // "lea.lealist.rbtn.1". The same index goes into Data, so the array order must match the
        // BTN_INDEX_* constants for OnCmdPressed to run the right action.
        for (int i = 0; i < rBtns.Length; i++)
        {
            rBtns[i].Text = I18NManager.Instance.GetProp("lea.lealist.rbtn." + i);
            rBtns[i].Data = i;
            rBtns[i].SetValueChangedDelegate(OnCmdPressed);
            Debug.Log("set value changed Delegate button index:" + i);
        }
    }

    /// <summary>刷新面板</summary>
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        // Any EnumST value outside the two TYPE_ST members matches no case and leaves the card as
        // it was.
        TYPE_ST st = (TYPE_ST)args.EnumST;
        switch (st)
        {
            case TYPE_ST.NO_CONTENT_SHOW:
                // With no league to show, the card is hidden and create is the only button marked
                // visible.
                HideTransform(base.transform, true);
                HideTransform(rBtns[BTN_INDEX_CREATE].transform, false);
                HideTransform(rBtns[BTN_INDEX_JOIN].transform, true);
                HideTransform(rBtns[BTN_INDEX_ENTER].transform, true);
                break;

            case TYPE_ST.SHOW:
                HideTransform(base.transform, false);
                leagueListTabCtrl = sender as LeagueListTabCtrl;
                league = args.Data as LeagueData;
                // Each right-hand value gets the same colour tag prefix. The person count instead
                // takes its whole layout from a localized format string filled with MemberNum and
                // MemberMax.
                this.leagueIdAtt.SetRightText("[#000000]" + Convert.ToString(league.Id));
                this.leagueNameAtt.SetRightText("[#000000]" + league.Name);
                this.leagueAdminNameAtt.SetRightText("[#000000]" + league.AdminName);
                this.personNumAtt.SetRightText(string.Format(
                    I18NManager.Instance.GetProp("lea.lealist.content.person.format"),
                    league.MemberNum, league.MemberMax));
                this.leagueHonourAtt.SetRightText("[#000000]" + Convert.ToString(league.LeagueHonor));
                this.leagueRankAtt.SetRightText("[#000000]" + Convert.ToString(league.Rank));
                this.leagueLevelAtt.SetRightText("[#000000]" + Convert.ToString(league.LeagueLevel));
                introText.Text = "[#000000]" + league.Desc;

                // Button rule: if the player already has a league, only enter is shown. With no
                // league and a full target, create and enter are shown and join is hidden.
                // Otherwise all three are shown.
                if (UserManager.Instance.playerInfo.HasLeague())
                {
                    HideTransform(rBtns[BTN_INDEX_CREATE].transform, true);
                    HideTransform(rBtns[BTN_INDEX_JOIN].transform, true);
                    HideTransform(rBtns[BTN_INDEX_ENTER].transform, false);
                }
                else
                {
                    if (league.IsFull())
                    {
                        HideTransform(rBtns[BTN_INDEX_CREATE].transform, false);
                        HideTransform(rBtns[BTN_INDEX_JOIN].transform, true);
                        HideTransform(rBtns[BTN_INDEX_ENTER].transform, false);
                    }
                    else
                    {
                        HideTransform(rBtns[BTN_INDEX_CREATE].transform, false);
                        HideTransform(rBtns[BTN_INDEX_JOIN].transform, false);
                        HideTransform(rBtns[BTN_INDEX_ENTER].transform, false);
                    }
                }

                // Lays the list items out again once every new text is in place.
                scrollList.RepositionItems();
                break;
        }
    }
    #endregion

    #region  辅助方法
    /// <summary>处理UI命令</summary>
    private void OnCmdPressed(IUIObject obj)
    {
        // Data holds the index stored in Init, so this unboxes straight to one of the BTN_INDEX_*
        // values.
        int cmd = (int)obj.Data;
        switch (cmd)
        {
            /**
         * 创建军团
         */
            case BTN_INDEX_CREATE:

                // The create panel comes from ResourceLoader, and the list's manage panel is found
                // by type and hidden before the create panel opens with 0.
                LeagueCreateManagerCtrl managerCtrl = ResourceLoader.Instance.GetObjectOf<LeagueCreateManagerCtrl>();
                leagueListManagePanelCtrl = FindObjectOfType(typeof(LeagueListManagePanelCtrl)) as LeagueListManagePanelCtrl;
                leagueListManagePanelCtrl.HidePanel();
                managerCtrl.OpenSelf(0);
                break;
            /**
         * 申请加入军团
         */
            case BTN_INDEX_JOIN:
                // Uses the tab controller and league stored by the last SHOW update and sends a
                // join request for that league's Id.
                leagueListTabCtrl.LeagueListManagePanelCtrl.SendLoadJoinLeague(league.Id);
                break;
            /**
         * 进入军团
         */
            case BTN_INDEX_ENTER:
                // Stores the league Id in the static UserManager.leagueId before starting the
                // scene load coroutine. LeagueListTabCtrl.EnterLeague does the same two steps.
                UserManager.leagueId = this.league.Id;
                StartCoroutine(Util.LoadScene(15));
                break;
            default:
                break;
        }
    }
    #endregion
}
