/*
 * Shows the player mailbox one page at a time. UpdateContent receives replies keyed by args.Id,
 * rebuilds the scroll list from MailReceiveBoxData and asks the mail manager panel for the first
 * mail's body. Arrow buttons move currentPage and request that page. The delete button asks for
 * confirmation, then sends the ids of the mails on the last received page. Clicking a row loads
 * that single mail. currentPage is overwritten from every page reply through UpdatePage, so arrow
 * presses and refreshes build on the page last reported, and all requests go through the manager
 * panel reference set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailPlayerPanelCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
    public GameObject mailBoxItemPrefab;
    public SpriteText mailBoxTitle;
    public SpriteText mailBoxShowPage;
    public SpriteText mailBoxNoMail;
    public UIButton leftArrowBtn;
    public UIButton rightArrowBtn;
    public UIButton deletePageBtn;

    public CustomUIScrollList mailBoxList;
    public MailContentCtrl mailContentCtrl;

    /// <summary>
    /// Last page reply; the delete-page confirmation reads its mail ids, so it must match the page
    /// on screen.
    /// </summary>
    private MailReceiveBoxData mailReceiveBoxData;
    private MailManagerPanelCtrl mailManagerPanelCtrl;

    /// <summary>
    /// Stays -1 until the first 1101 reply sets it; arrow presses change it before their request
    /// goes out.
    /// </summary>
    private int currentPage = -1;

    /// <summary>
    /// Stores the reply's page as currentPage, writes the page label from curPage and maxPage, then
    /// sets the button states through ControlPage.
    /// </summary>
    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;
        mailBoxShowPage.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
        ControlPage(curPage, maxPage);
    }

    protected override void Awake()
    {
        base.Awake();
        // Every request and ShowPanel call in this class goes through this cast, which yields null
        // when the inherited manager is not a MailManagerPanelCtrl.
        mailManagerPanelCtrl = ManagerPanelCtrl as MailManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();
        mailPanelTitle.Text = I18NManager.Instance.GetProp("mail.panel.2.title");
        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);
        deletePageBtn.SetValueChangedDelegate(OnDeletePageButtonPressed);

    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        
    }

    /// <summary>
    /// Dispatches on args.Id. 1101 carries a mailbox page and 1102 the body of one mail. 1729
    /// carries a result state plus tip text, 1104 asks for a plain refresh and 1106 shows a tip
    /// before refreshing. Other ids are ignored.
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {

        switch (args.Id)
        {
            case 1101:
                mailReceiveBoxData = args.Data as MailReceiveBoxData;
                // PageNum 0 means there is no mail: the list is emptied, all page buttons are
                // disabled and the content view is switched to NO_CONTENT.
                if (mailReceiveBoxData.PageNum == 0)
                {
                    mailBoxTitle.Text = I18NManager.Instance.GetProp("mail.mailbox.title.nomail");
                    mailBoxList.ClearList(true);
                    UpdateMailBoxTitle(false, mailReceiveBoxData.UnreadMailNum);
                    UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
                    this.leftArrowBtn.controlIsEnabled =  deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
                    ChangeUIEventArgs tempArgs = new ChangeUIEventArgs();
                    tempArgs.EnumST = MailContentCtrl.MAIL_CONTENT_ST.NO_CONTENT;
                    mailContentCtrl.FlushContent(this, tempArgs);
                    if (!mailManagerPanelCtrl.IsShowing)
                    {
                        mailManagerPanelCtrl.ShowPanel();
                    }
                }
                else
                {
                    // Clears before adding so rows from the previous page do not remain; rows are
                    // indexed 0..n-1 in reply order.
                    mailBoxList.ClearList(true);
                    UpdateMailBoxTitle(true, mailReceiveBoxData.UnreadMailNum);
                    UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
                    for (int i = 0; i < mailReceiveBoxData.GetMailLength(); i++)
                    {
                        GameObject item = CreateMailBoxItemList(mailReceiveBoxData.GetSingleMail(i), i);
                        mailBoxList.AddItem(item);
                    }
                    // The first row of the new page is the one whose body is requested, so opening
                    // a page always shows its first mail.
                    MailBoxItemCtrl itemCtrl = mailBoxList.GetItem(0).gameObject.GetComponent<MailBoxItemCtrl>();
                    mailManagerPanelCtrl.SendLoadContentMail(itemCtrl.ReadData.Id, itemCtrl.ReadData.MailSendType, UserManager.Instance.playerInfo.CityId);
                    if (!mailManagerPanelCtrl.IsShowing)
                    {
                        mailManagerPanelCtrl.ShowPanel();
                    }
                    // Subscribes on every non-empty page reply; any earlier subscription is removed first.
                    mailManagerPanelCtrl.OnPanelCompleteBring -= OnMailAllPanelCompleteBring;
                    mailManagerPanelCtrl.OnPanelCompleteBring += OnMailAllPanelCompleteBring;
                }
                break;
            case 1102:
                // The flag is set on the incoming args before they are passed on, which switches
                // mailContentCtrl to showing content.
                args.EnumST = MailContentCtrl.MAIL_CONTENT_ST.SHOW_CONTENT;
                MailContentData contentData = args.Data as MailContentData;
                UpdateMailBoxTitle(true, contentData.UnReadMailNum);
                // The selected row, if there is one, is marked READING; with no selection only the
                // title and content view change.
                MailBoxItemCtrl updateCtrl = GetSelectItem();
                if (updateCtrl != null)
                {
                    updateCtrl.SetReadMail((int)MailManager.MAIL_READ.READING);

                }
                mailContentCtrl.FlushContent(sender, args);
                if (!mailManagerPanelCtrl.IsShowing)
                {
                    mailManagerPanelCtrl.ShowPanel();
                }
                break;
            case 1729:
                // Captured by the callback, so the check below runs when the tip box calls back,
                // not when the reply arrives.
                int retState = (int)args.Data;
                TipBoxCtrl.Instance.Show(args.Name, delegate(object sender1, ChangeUIEventArgs callbackArgs)
                {
                    // The player is reloaded only for PLAYER_INFO_REFRESH; in every case the
                    // current player-box page is then requested again.
                    if (retState == (int)LocalPlayerManager.ACTION_RET_STATE.PLAYER_INFO_REFRESH)
                    {
                        UserManager.Instance.InitPlayerByAccount(false);
                    }
                    mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.PLAYER, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
                }, this, ChangeUIEventArgs.Empty);
                break;
            case 1104:
                // Re-requests the page last shown, with empty args.
                mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.PLAYER, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
                break;
            case 1106:
                TipBoxCtrl.Instance.Show(args.Name, GetItemCallBack, this, ChangeUIEventArgs.Empty);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Tip callback for 1106; re-requests the current player-box page.
    /// </summary>
    public void GetItemCallBack(object sender, ChangeUIEventArgs args)
    {
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.PLAYER, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
    }
    protected override void OnDestroy()
    {
        // Drops the references to the manager panel, the content view and the last reply after the
        // base cleanup.
        base.OnDestroy();
        mailManagerPanelCtrl = null;
        mailContentCtrl = null;
        mailReceiveBoxData = null;
    }

    private void OnLeftArrowButtonPressed(IUIObject uiObj)
    {
        // Decrements before sending, so the request and its nextPage attachment both use the new
        // index; for example, page 3 sends 2.
        currentPage--;
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        Dictionary<string, object> attach = new Dictionary<string, object>();
        attach.Add("nextPage", currentPage);
        // Player-box page requests send requestPageType 2; the system panel sends 1.
        attach.Add("requestPageType", 2);
        args.Attachment = attach;
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.PLAYER, args, UserManager.Instance.playerInfo.CityId);
    }
    private void OnRightArrowButtonPressed(IUIObject uiObj)
    {
        // Same as the left arrow but one page forward; for example, page 2 sends 3.
        currentPage++;
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        Dictionary<string, object> attach = new Dictionary<string, object>();
        attach.Add("nextPage", currentPage);
        attach.Add("requestPageType", 2);
        args.Attachment = attach;
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.PLAYER, args, UserManager.Instance.playerInfo.CityId);
    }
    private void OnDeletePageButtonPressed(IUIObject uiObj)
    {
        ConfirmBoxCtrl confirmBox = ConfirmBoxCtrl.Instance;
        // Opens the shared confirm box with the delete-all text; the answer comes back through
        // OnConfirmBoxCallBack.
        ChangeUIEventArgs confirmBoxArgs = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("mail.delall.confirm"), null, null);
        confirmBox.OpenSelf(this, OnConfirmBoxCallBack, new ChangeUIEventArgs(), confirmBoxArgs);
    }

    /// <summary>
    /// Both out flags start false so every path assigns them. Command 2 sends the page's ids for
    /// deletion and sets both flags, command 1 sets both flags without deleting, and command 3 or
    /// any unknown code returns both flags false.
    /// </summary>
    public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                // Collects the Id of every mail in the last reply in list order; for example, a
                // page of 3 mails sends an array of 3 ids.
                int size = mailReceiveBoxData.GetMailLength();
                long[] mailIdList = new long[size];
                for (int i = 0; i < size; i++)
                {
                    MailReadData readData = mailReceiveBoxData.GetSingleMail(i);
                    mailIdList[i] = readData.Id;
                }
                mailManagerPanelCtrl.SendDeleteMailPage(mailIdList);
                closePanel = destoryCallBack = true;
                break;
            case 1:
                closePanel = destoryCallBack = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// When haveMail is true, pushes the unread count to the mail-type unread tip and blanks the
    /// no-mail label; otherwise it shows the no-mail text. The title is formatted with newMailNum
    /// in both cases.
    /// </summary>
    private void UpdateMailBoxTitle(bool haveMail, int newMailNum)
    {
        if (haveMail)
        {
            // FindObjectsOfType scans the loaded objects on each call, and the break means only
            // the first tip with the mail funType is updated.
            UnreadNumTipCtrl[] tiplist = FindObjectsOfType(typeof(UnreadNumTipCtrl)) as UnreadNumTipCtrl[];
            for (int i = 0; i < tiplist.Length; i++)
            {
                var res = tiplist[i];
                if (res.funType == (int)LocalPlayerManager.UNREAD_TIP_FUN_TYPE.UNREAD_TIP_FUN_MAIL)
                {
                    res.OnUnreadNumChanged((int)LocalPlayerManager.UNREAD_TIP_FUN_TYPE.UNREAD_TIP_FUN_MAIL, newMailNum);
                    break;
                }
            }
            mailBoxNoMail.Text = string.Empty;
        }
        else
        {
            mailBoxNoMail.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.title.nomail"));
        }
        mailBoxTitle.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.title.newmail"), newMailNum);


    }
    /// <summary>
    /// Handler for the manager panel's OnPanelCompleteBring event; it repositions the list only
    /// when the list holds rows.
    /// </summary>
    private void OnMailAllPanelCompleteBring()
    {
        if (mailBoxList.Count != 0)
        {
            mailBoxList.RepositionItems();
        }
    }

    #region MailBoxControl
    /// <summary>
    /// Instantiates one row from the prefab and names it from its index and mail id; for example,
    /// index 2 and id 57 give "mail-2-57". The row receives the mail as Data, its index as Id and
    /// OnSelectBtnPressed as the delegate it calls when pressed.
    /// </summary>
    public GameObject CreateMailBoxItemList(MailReadData info, int itemCount)
    {
        GameObject mailItemObj = Instantiate(mailBoxItemPrefab) as GameObject;
        mailItemObj.name = "mail-" + itemCount + "-" + info.Id;
        MailBoxItemCtrl mailItemCtrl = mailItemObj.GetComponent<MailBoxItemCtrl>();
        ChangeUIEventArgs initArgs = new ChangeUIEventArgs();
        initArgs.Data = info;
        initArgs.Id = itemCount;
        initArgs.SendDelegate = OnSelectBtnPressed;
        mailItemCtrl.InitItem(this, initArgs);
        return mailItemObj;
    }
    public void OnSelectBtnPressed(IUIObject uiObj)
    {
        // Reads the pressed control as IEZDragDrop and its Data as the row controller. Pressing a
        // row that is already selected returns early, so the same mail is not requested twice.
        MailBoxItemCtrl ctrl = ((IEZDragDrop)uiObj).Data as MailBoxItemCtrl;
        if (ctrl.IsSelect())
        {
            return;
        }
        ctrl.SetSelect(true);
        mailManagerPanelCtrl.SendLoadContentMail(ctrl.ReadData.Id, ctrl.ReadData.MailSendType, UserManager.Instance.playerInfo.CityId);
    }
    /// <summary>
    /// Linear scan that returns the first selected row, or null when no row is selected or the list
    /// is empty.
    /// </summary>
    public MailBoxItemCtrl GetSelectItem()
    {
        int len = mailBoxList.Count;
        for (int i = 0; i < len; i++)
        {
            MailBoxItemCtrl item = mailBoxList.GetItem(i).gameObject.GetComponent<MailBoxItemCtrl>();
            if (item.IsSelect())
            {
                return item;
            }
        }
        return null;
    }
    #endregion


    /// <summary>
    /// Sets the arrow and delete buttons from the page index and page count, and the first matching
    /// case wins. With maxNum 5: currentPage 0 disables all three, 1 enables only right and delete,
    /// 2 to 4 enable all three, and 5 or more disables only right. maxNum 0 disables everything,
    /// and maxNum 1 enables only delete.
    /// </summary>
    public void ControlPage(int currentPage,int maxNum)
    {
        if (maxNum == 0)
        {
            //空消息
            this.leftArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
        }
        else if (maxNum == 1)
        {
            //只有一页
            this.leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            deletePageBtn.controlIsEnabled = true;
        }
        else if (currentPage == 0)
        {
            //最上页
            this.leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            deletePageBtn.controlIsEnabled = false;
        }
        else if (currentPage > 0 && currentPage - 2 < 0)
        {
            //第二页
            this.leftArrowBtn.controlIsEnabled = false;
            // Reached only for currentPage 1, since the condition needs currentPage above 0 and
            // below 2.
            rightArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = true;
        }
        else if (currentPage + 1 - maxNum > 0)
        {
            //最后页
            this.rightArrowBtn.controlIsEnabled = false;
            // Reached when currentPage + 1 exceeds maxNum, so currentPage is maxNum or higher; for
            // example, 5 of 5.
            deletePageBtn.controlIsEnabled = this.leftArrowBtn.controlIsEnabled = true;
        }
        else
        {
            //除以上所有页
            this.leftArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
        }

    }
}
