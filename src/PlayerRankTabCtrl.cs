/*
 * Drives the player-ranking tab. The arrow and search buttons only send a page request through
 * RankManagerPanelCtrl, using the committed search name. A reply with id 1303 then rebuilds one
 * row per insert point, highlights the first row and refreshes the page label, arrows and the
 * player's own rank. After any reply, the rank panel is shown if it is hidden. A row click records
 * selectIndex, and the mail button uses it to address a mail to that row's city name. The
 * committed name is kept in searchInputText.Data, apart from the displayed Text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class PlayerRankTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;

    public SpriteText sheetTitleRankText;
    public SpriteText sheetTitlePlayerText;
    public SpriteText sheetTitleLevelText;
    public SpriteText sheetTitlePostionText;
    public SpriteText sheetTitleFameText;
    public SpriteText sheetTitleLeagueText;
    public SpriteText page;

    public Transform[] insertPoint;
    public UIButton leftArrowBtn;
    public UIButton rightArrowBtn;
    public UIButton sendMailBtn;
    public UIButton searchRankBtn;
    public UITextField searchInputText;
    public GameObject rankItemPrefab;

    public AttributeCompCtrl mineRank;

    /// <summary>
    /// Taken in Awake from the base class's managerPanelCtrl; every page request goes through it.
    /// </summary>
    RankManagerPanelCtrl rankManagerPanelCtrl;
    /// <summary>
    /// Row controllers in display order, so index i matches both pageData.ItemList[i] and
    /// insertPoint[i]; that is what lets selectIndex address the page data.
    /// </summary>
    List<PlayerRankItemCtrl> allRankCtrls = new List<PlayerRankItemCtrl>();

    private string searchName;
    private int selectIndex = 0;
    /// <summary>
    /// Local copy of the page number: the arrows step it before sending, and UpdatePage overwrites
    /// it with the reply's PageNo.
    /// </summary>
    private int currentPage;
    private PageList<PlayerRankItemData> pageData = null;

    protected override void Awake()
    {
        base.Awake();
        rankManagerPanelCtrl = managerPanelCtrl as RankManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();

        mailPanelTitle.Text = I18NManager.Instance.GetProp("rank.panel.0.title");

        // 玩家排名排序表格
        sheetTitleRankText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.rank");
        sheetTitlePlayerText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.player");
        sheetTitleLeagueText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.leaname");
        sheetTitleLevelText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.level");
        sheetTitlePostionText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.postion");
        sheetTitleFameText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.fame");
       


        // 我的排名属性类特效
        mineRank.SetLeftText(I18NManager.Instance.GetProp("rank.player.mine.rank"));

        // 发邮件按钮
        sendMailBtn.Text = I18NManager.Instance.GetProp("rank.player.btns.sendmailtext");
        sendMailBtn.SetValueChangedDelegate(OnSendMailBtnPressed);

        // 搜索文字
        searchInputText.SetCommitDelegate(OnSearchInputCommit);
        searchInputText.SetFocusDelegate(OnSearchInputFocus);

        searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);

        // 默认提示字符串
        searchInputText.Text = I18NManager.Instance.GetProp("rank.player.input.default.text");

        // 翻页按钮
        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        // Only drops the references; the row objects stay under their insert points until the next
        // reply runs ClearList.
        allRankCtrls.Clear();
        pageData = null;
        selectIndex = 0;
        currentPage = 0;
    }

    // click event
    private void OnLeftArrowBtnPressed(IUIObject uiObj)
    {
        // The step happens before the request so the request names the target page, e.g. on page 3
        // this asks for page 2.
        currentPage -= 1;
        // Reads Data, not Text, so the hint shown in the field is never sent as a search name; a
        // null Data is sent as an empty string.
        string searchName = searchInputText.Data as string;
        rankManagerPanelCtrl.SendLoadPlayerSearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
    }

    private void OnRightArrowBtnPressed(IUIObject uiObj)
    {
        currentPage += 1;
        string searchName = searchInputText.Data as string;
        rankManagerPanelCtrl.SendLoadPlayerSearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
    }

    private void OnSendMailBtnPressed(IUIObject uiObj)
    {
        if (pageData.ItemList.Count == 0)
        {
            return;
        }

        MailManagerPanelCtrl mailPanel = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
        
        if (mailPanel.StartAnyTransition) return;
        
        if (selectIndex > pageData.ItemList.Count)
            return;

        mailPanel.OpenSelf(MailManagerPanelCtrl.CreateArgs(pageData.ItemList[selectIndex].CityName, 0));
    }

    private void OnSearchRankBtnPressed(IUIObject uiObj)
    {
        string search = searchInputText.Data as string;

        search = string.IsNullOrEmpty(search) ? string.Empty : search;

        // A new search always asks for page 0, whatever page is shown now.
        rankManagerPanelCtrl.SendLoadPlayerSearch(0, search);
    }

    // 更新页码显示
    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;
        // The format string receives curPage as {0} and maxPage as {1}.
        page.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
        ControlPage(currentPage, maxPage);
    }

    // 数据响应
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int msgId = args.Id;
        switch (msgId)
        {
            case 1303: {
                    pageData = args.Data as PageList<PlayerRankItemData>;
                    // Old rows are cleared from every insert point before new ones are made, and
                    // selectIndex goes back to the first row.
                    ClearList();
                    allRankCtrls.Clear();
                    selectIndex = 0;     

                    if (pageData.ItemList.Count > 0)
                    {
                        for (int i = 0; i < pageData.ItemList.Count; i++)
                        {
                            PlayerRankItemCtrl item = CreateRankItem(pageData.ItemList[i], i);
                            // Row i goes under insertPoint[i], so a page must not hold more items
                            // than there are insert points. Scale and position are reset after
                            // parenting so the row sits at the slot's origin.
                            item.transform.parent = insertPoint[i];
                            item.transform.localScale = Vector3.one;
                            item.transform.localPosition = Vector3.zero;
                            allRankCtrls.Add(item);
                        }

                        UpdatePage(pageData.PageNo, pageData.PageCount);
                        // The first row starts highlighted to match selectIndex 0, so the mail
                        // button has a target without any click.
                        allRankCtrls[selectIndex].SetSelect(true, false);

                    }
                    else 
                    {
                        // An empty page still refreshes the label and arrows; a PageCount below 2
                        // leaves both arrows disabled.
                        UpdatePage(pageData.PageNo, pageData.PageCount);
                    }

                    var rank = pageData.Attr["mine"] as string;
                    mineRank.SetRightText("[#000000]" + rank);

                    break;
                }
        }

        if (!rankManagerPanelCtrl.IsShowing)
        {
            rankManagerPanelCtrl.ShowPanel();
        }
    }

    /// <summary>
    /// Checks run in order. Fewer than 2 pages, or page 0, disables both arrows. Page 1 enables
    /// only the right arrow, a page of maxNum or more enables only the left, and any other page
    /// enables both. With maxNum 5: page 1 gives right only, page 3 both, and page 5 left only.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum)
    {
        if (maxNum < 2)
        {
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            return;
        }

        if (currentPage == 0)
        {
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            return;
        }

        if (currentPage > 0 && currentPage - 2 < 0)
        {
            leftArrowBtn.controlIsEnabled = false;
            rightArrowBtn.controlIsEnabled = true;
            return;
        }

        if (currentPage + 1 - maxNum > 0)
        {
            rightArrowBtn.controlIsEnabled = false;
            leftArrowBtn.controlIsEnabled = true;
            return;
        }

        leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
    }

    public void OnItemSelectChanged(IUIObject uiObj)
    {
        // The sender's Data is the row controller, since CreateRankItem set this method as the
        // row's SendDelegate.
        PlayerRankItemCtrl targetCtrl = ((IEZDragDrop)uiObj).Data as PlayerRankItemCtrl;

        // Visits every row so only the clicked one stays highlighted, and stores its position for
        // the mail button.
        for (int i = 0; i < allRankCtrls.Count; i++)
        {
            if (targetCtrl == allRankCtrls[i])
            {
                targetCtrl.SetSelect(true, true);

                selectIndex = i;

            }
            else
            {
                allRankCtrls[i].SetSelect(false, true);
            }
        }
    }

    private void ClearList()
    {

        for (int i = 0; i < insertPoint.Length; i++)
        {
            Util.Clear(insertPoint[i], true);
        }
    }

    PlayerRankItemCtrl CreateRankItem(PlayerRankItemData data, int index)
    {
        GameObject itemGo = GameObject.Instantiate(rankItemPrefab) as GameObject;
        PlayerRankItemCtrl itemCtrl = itemGo.GetComponent<PlayerRankItemCtrl>();

        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = data;
        arg.Id = index;
        arg.SendDelegate = this.OnItemSelectChanged;

        itemCtrl.FlushContent(this, arg);

        return itemCtrl;
    }

    void OnSearchInputFocus(UITextField field)
    {
        // Focus clears only the shown text, such as the hint; Data keeps the last committed name.
        field.Text = string.Empty;
    }

	public void OnSearchInputCommit(IKeyFocusable control)
	{
		// Newlines are removed and at most 10 characters are kept, e.g. "abc\ndefghijklm" becomes
		// "abcdefghij". The result goes into both Text and Data.
		StringBuilder sb = new StringBuilder(control.Content);
		sb = sb.Replace("\n", string.Empty);
		searchInputText.Text = sb.ToString(0, sb.Length > 10 ? 10 : sb.Length);
		searchInputText.Data = searchInputText.Text;
    }
}
