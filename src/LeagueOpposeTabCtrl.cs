/*
 * Tab that lists opposing leagues one page at a time and lets the player pick one and enter its
 * map. The arrow buttons and the search button send a page request through the owning
 * LeagueOpposeManagerCtrl. The reply comes back in UpdateContent with id CMD_LOAD_OPPOSE_LIST,
 * which rebuilds one item per insertPoint slot, selects the first item, and updates the page label
 * and the arrows. Item clicks go to OnItemSelectChanged, which selects the clicked item and clears
 * the rest. The enter button reads that selection, stores its league id in UserManager and loads
 * the league map scene.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 敌对政体标签控制器
/// </summary>
public class LeagueOpposeTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;

    // 标题
    public SpriteText sheetTitleNameText;

    public SpriteText sheetTitleIDText;

    public SimpleSprite sheetTitleBatIcon;

    public SimpleSprite sheetTitleWinIcon;

    public SimpleSprite sheetTitleLoseIcon;

    public SpriteText sheetTitleAbsWinText;

    public SpriteText page;

    // list的挂载点
    public Transform[] insertPoint;

    public UIButton leftArrowBtn;

    public UIButton rightArrowBtn;

    public UIButton enterBtn;

    public UIButton searchRankBtn;

    public UITextField searchInputText;

    public GameObject leagueOpposeCompPrefab;

    // 管理的容器
    private List<LeaugeOpposeCompCtrl> allRankCtrls = new List<LeaugeOpposeCompCtrl>();

    // 当前选择的
    private int selectIndex = 0;

    // 刷新的时候保存当前页码
    private int currentPage = 0;

    // 搜索框中的名字
    private string searchName;

    /// <summary>
    /// Cast from managerPanelCtrl in Awake. Every list request goes through it, and UpdateContent
    /// shows it if it is hidden.
    /// </summary>
    private LeagueOpposeManagerCtrl leagueOpposeManagerCtrl;

    /// <summary>
    /// Last page received from the server; it is null until the first reply arrives and again after
    /// the tab closes.
    /// </summary>
    private PageList<LeagueOpposeListItemData> pageData;

    #region 生命周期

    protected override void Awake()
    {
        base.Awake();

        leagueOpposeManagerCtrl = managerPanelCtrl as LeagueOpposeManagerCtrl;
    }

    /// <summary>
    /// Fills the fixed header row with localized labels and three icons loaded from Resources, and
    /// wires the buttons and the search field. The field starts with a localized placeholder, which
    /// every request later treats as an empty search.
    /// </summary>
    public override void Init()
    {
        base.Init();

        sheetTitleNameText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.oppose.sheetTitle.leaname");
        sheetTitleIDText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.oppose.sheetTitle.id");
        Texture2D tmpTex = Resources.Load("pvp/player online state/1") as Texture2D;
        sheetTitleBatIcon.renderer.materials[0].mainTexture = tmpTex;
        // The full 0..1 UV rect makes the sprite show the whole loaded texture.
        sheetTitleBatIcon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        tmpTex = Resources.Load("pvp/player bat result/" + 1) as Texture2D; // Win
        sheetTitleWinIcon.renderer.materials[0].mainTexture = tmpTex;
        sheetTitleWinIcon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        tmpTex = Resources.Load("pvp/player bat result/" + 2) as Texture2D; // Lose
        sheetTitleLoseIcon.renderer.materials[0].mainTexture = tmpTex;
        sheetTitleLoseIcon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        sheetTitleAbsWinText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.oppose.sheetTitle.abswin");

        enterBtn.Text = I18NManager.Instance.GetProp("lea.oppose.btn.enter");
        enterBtn.SetValueChangedDelegate(OnEnterBtnPressed);

        // 设置输入框
        searchInputText.SetCommitDelegate(OnSearchInputCommit);
        searchInputText.SetFocusDelegate(OnSearchInputFocus);

        // 搜索
        searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);
        searchInputText.Text = I18NManager.Instance.GetProp("lea.oppose.input.default.text");

        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);
    }

    /// <summary>
    /// allRankCtrls.Clear only drops the references. The item objects under insertPoint are removed
    /// by ClearList when the next list arrives.
    /// </summary>
    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();

        allRankCtrls.Clear();
        pageData = null;
        selectIndex = 0;
        currentPage = 0;
    }

    #endregion

    /// <summary>
    /// Steps one page back and requests it with the current search text. Null, empty and the
    /// placeholder text all become an empty search string. The reply's PageNo later overwrites
    /// currentPage through UpdatePage.
    /// </summary>
    private void OnLeftArrowBtnPressed(IUIObject uiObj)
    {
        currentPage--;
        string searchStr = searchInputText.Text;
        searchStr = string.IsNullOrEmpty(searchStr) ? string.Empty : searchStr;
        if (I18NManager.Instance.GetProp("lea.oppose.input.default.text").Equals(searchStr))
        {
            searchStr = string.Empty;
        }
        leagueOpposeManagerCtrl.SendLoadOpposeList(UserManager.Instance.playerInfo.LeagueId, currentPage, searchStr);
    }

    /// <summary>
    /// Same as the left arrow, but steps one page forward.
    /// </summary>
    private void OnRightArrowBtnPressed(IUIObject uiObj)
    {
        currentPage++;
        string searchStr = searchInputText.Text;
        searchStr = string.IsNullOrEmpty(searchStr) ? string.Empty : searchStr;
        if (I18NManager.Instance.GetProp("lea.oppose.input.default.text").Equals(searchStr))
        {
            searchStr = string.Empty;
        }
        leagueOpposeManagerCtrl.SendLoadOpposeList(UserManager.Instance.playerInfo.LeagueId, currentPage, searchStr);
    }

    #region 进入按钮点击相应

    /// <summary>
    /// Returns without action when no item is selected, for example on an empty page.
    /// </summary>
    private void OnEnterBtnPressed(IUIObject uiObj)
    {
        LeaugeOpposeCompCtrl tmpCtrl = GetSelectItem();

        if (tmpCtrl == null)
        {
            return;
        }

        // 将敌对政体的id放到userManager中
        UserManager.leagueId = tmpCtrl.RankItemData.LeagueId;

        // The chosen id is already in the static UserManager.leagueId before the league map scene
        // load starts.
        StartCoroutine(Util.LoadScene((int)PublicConst.SCENE_ID.LEAGUE_MAP));
    }

    /// <summary>
    /// Linear scan that returns the first item whose toggle is in the selected state, or null if
    /// none is.
    /// </summary>
    public LeaugeOpposeCompCtrl GetSelectItem()
    {
        int count = allRankCtrls.Count;

        for (int i = 0; i < count; i++)
        {
            LeaugeOpposeCompCtrl tmpCtrl = allRankCtrls[i];
            if (tmpCtrl.IsSelect())
            {
                return tmpCtrl;
            }
        }

        return null;
    }

    #endregion

    #region 搜索

    /// <summary>
    /// A new search always requests page 0 of the filtered list.
    /// </summary>
    private void OnSearchRankBtnPressed(IUIObject uiObj)
    {
        string searchStr = searchInputText.Text;
        searchStr = string.IsNullOrEmpty(searchStr) ? string.Empty : searchStr;
        if (I18NManager.Instance.GetProp("lea.oppose.input.default.text").Equals(searchStr))
        {
            searchStr = string.Empty;
        }

        leagueOpposeManagerCtrl.SendLoadOpposeList(UserManager.Instance.playerInfo.LeagueId, 0, searchStr);
    }

    /// <summary>
    /// Writes curPage and maxPage into the localized page format, then enables or disables the
    /// arrows for those values.
    /// </summary>
    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;
        page.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
        ControlPage(currentPage, maxPage);
    }

    #endregion

    #region 内容刷新

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// Only CMD_LOAD_OPPOSE_LIST rebuilds the list. For any id, the manager panel is shown if it is
    /// hidden.
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int id = args.Id;
        if (id == LeagueOpposeManagerCtrl.CMD_LOAD_OPPOSE_LIST)
        {
            pageData = args.Data as PageList<LeagueOpposeListItemData>;

            // The panel title comes from the page's "desc" attribute.
            mailPanelTitle.Text = "[#000000]" + (pageData.Attr["desc"] as string);

            // Old children are cleared from every slot and the controller list is emptied before
            // new items are created.
            ClearList();
            allRankCtrls.Clear();

            // 设置选中项
            selectIndex = 0;
            currentPage = pageData.PageCount;

            if (pageData.ItemList.Count > 0)
            {
                // 添加新项
                for (int i = 0; i < pageData.ItemList.Count; i++)
                {
                    // Item i goes into slot insertPoint[i], so a page must not hold more items
                    // than insertPoint has entries.
                    LeaugeOpposeCompCtrl ctr = CreateRankItem(pageData.ItemList[i], i);
                    ctr.transform.parent = insertPoint[i];
                    ctr.transform.localScale = Vector3.one;
                    ctr.transform.localPosition = Vector3.zero;
                    allRankCtrls.Add(ctr);
                }
                UpdatePage(pageData.PageNo, pageData.PageCount);

                // Item 0 starts selected, matching the reset selectIndex, which also switches its
                // texts to the black-tagged form.
                allRankCtrls[selectIndex].SetSelect(true, false);
            }
            else
            {
                UpdatePage(pageData.PageNo, pageData.PageCount);

                // With no items the enter button is hidden; OnItemSelectChanged shows it again
                // when an item is clicked.
                HideTransform(enterBtn.transform,true);
            }
        }
        
        if (!leagueOpposeManagerCtrl.IsShowing)
        {
            leagueOpposeManagerCtrl.ShowPanel();
        }
    }

    #endregion

    #region 页码按钮

    /// <summary>
    /// Sets which arrows are enabled. With fewer than 2 pages, or with currentPage 0, both are off.
    /// currentPage 1 enables only the right arrow. A currentPage above maxNum - 1 enables only the
    /// left arrow. Anything else enables both. Example: with maxNum 5, currentPage 3 enables both,
    /// and currentPage 5 gives left only.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum)
    {
        if (maxNum < 2)
        {
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
        }
        else
        {
            if (currentPage == 0)
            {
                leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            }
            else
            {
                if (currentPage > 0 && currentPage - 2 < 0)
                {
                    leftArrowBtn.controlIsEnabled = false;
                    rightArrowBtn.controlIsEnabled = true;
                }
                else if (currentPage + 1 - maxNum > 0)
                {
                    rightArrowBtn.controlIsEnabled = false;
                    leftArrowBtn.controlIsEnabled = true;
                }
                else
                {
                    leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
                }
            }
        }
    }

    #endregion

    #region 联盟条目点击相应

    /// <summary>
    /// Receives clicks from every item's toggle, whose Data is the item itself. It force-selects
    /// the clicked item, unselects all others, records the clicked item's index and shows the enter
    /// button.
    /// </summary>
    public void OnItemSelectChanged(IUIObject uiObj)
    {
        LeaugeOpposeCompCtrl tmpCtrl = uiObj.Data as LeaugeOpposeCompCtrl;

        HideTransform(enterBtn.transform, false);

        int count = allRankCtrls.Count;
        for (int i = 0; i < count; i++)
        {
            if (tmpCtrl == allRankCtrls[i])
            {
                tmpCtrl.SetSelect(true, true);
                selectIndex = i;
            }
            else
            {
                allRankCtrls[i].SetSelect(false, true);
            }
        }
    }

    #endregion

    #region 逻辑实现

    /// <summary>
    /// Clears the children of every slot, not only the slots the last page used.
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < insertPoint.Length; i++)
        {
            Util.Clear(insertPoint[i],true);
        }
    }

    /// <summary>
    /// Instantiates one item and passes it the data, its index, and OnItemSelectChanged as the
    /// click callback through FlushContent.
    /// </summary>
    private LeaugeOpposeCompCtrl CreateRankItem(LeagueOpposeListItemData data, int index)
    {
        GameObject tmp = Instantiate(leagueOpposeCompPrefab) as GameObject;
        LeaugeOpposeCompCtrl compCtrl = tmp.GetComponent<LeaugeOpposeCompCtrl>();

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        args.Id = index;
        args.SendDelegate = OnItemSelectChanged;

        compCtrl.FlushContent(this, args);

        return compCtrl;
    }

    #endregion

    #region 搜索框响应

    /// <summary>
    /// Focusing the field wipes its text, including the placeholder.
    /// </summary>
    private void OnSearchInputFocus(UITextField field)
    {
        field.Text = string.Empty;
    }

    /// <summary>
    /// Strips newlines and keeps at most the first 7 characters, then copies the result into Data.
    /// For example, "abc\ndefghij" becomes "abcdefghij" and is then cut to "abcdefg".
    /// </summary>
    public void OnSearchInputCommit(IKeyFocusable control)
    {
        StringBuilder sb = new StringBuilder(control.Content);
        sb = sb.Replace("\n", string.Empty);
        searchInputText.Text = sb.ToString(0, sb.Length > 7 ? 7 : sb.Length);
        searchInputText.Data = searchInputText.Text;
    }

    #endregion
}
