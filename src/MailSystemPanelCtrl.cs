/*
 * Shows the system mailbox one page at a time. UpdateContent takes replies keyed by args.Id,
 * rebuilds the scroll list from MailReceiveBoxData and requests the body of the first mail. The
 * arrows shift currentPage and ask for that page. Delete-page confirms, then sends the ids of the
 * last received page. Clicking a row loads its mail. currentPage is reset from each page reply in
 * UpdatePage, all requests go through the manager panel reference taken in Awake, and OnDestroy
 * detaches the completion handler from that panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailSystemPanelCtrl : AbstractTabPanelCtrl
{
    /// <summary>
    /// Equals the -1 that currentPage starts with before any page reply.
    /// </summary>
    public const int PAGE_FIRST_RUN = -1;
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
    /// Page last received; the delete confirmation builds its id list from it.
    /// </summary>
    private MailReceiveBoxData mailReceiveBoxData;
    private MailManagerPanelCtrl mailManagerPanelCtrl;
    /// <summary>
    /// Overwritten by every 1101 reply through UpdatePage and changed locally by the arrow buttons.
    /// </summary>
    private int currentPage = -1;

    /// <summary>
    /// Stores curPage, writes the page label from curPage and maxPage, and lets ControlPage set the
    /// buttons.
    /// </summary>
    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;
        mailBoxShowPage.Text = String.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
        ControlPage(curPage, maxPage);
    }


    protected override void Awake()
    {
        base.Awake();
        // An as-cast, so it is null when the inherited manager is not a MailManagerPanelCtrl;
        // OnDestroy checks for that.
        mailManagerPanelCtrl = ManagerPanelCtrl as MailManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();
        mailPanelTitle.Text = I18NManager.Instance.GetProp("mail.panel.1.title");
        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);
        deletePageBtn.SetValueChangedDelegate(OnDeletePageButtonPressed);
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// 1101 brings a page and 1102 a mail body. 1729 brings an int state and tip text, 1104
    /// triggers a refresh, and 1106 shows a tip whose callback refreshes. Any other id does
    /// nothing.
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case 1101:
                mailReceiveBoxData = args.Data as MailReceiveBoxData;
                // An empty box (PageNum 0) empties the list, disables every page button and puts
                // the content view in NO_CONTENT.
                if (mailReceiveBoxData.PageNum == 0)
                {

                    mailBoxTitle.Text = I18NManager.Instance.GetProp("mail.mailbox.title.nomail");
                    mailBoxList.ClearList(true);
                    UpdateMailBoxTitle(false, mailReceiveBoxData.UnreadMailNum);
                    UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
                    this.leftArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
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
                    // Rows of the earlier page are removed before the new ones are added, each row
                    // taking its reply index.
                    mailBoxList.ClearList(true);
                    UpdateMailBoxTitle(true, mailReceiveBoxData.UnreadMailNum);
                    UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
                    for (int i = 0; i < mailReceiveBoxData.GetMailLength(); i++)
                    {
                        GameObject item = CreateMailBoxItemList(mailReceiveBoxData.GetSingleMail(i), i);
                        mailBoxList.AddItem(item);
                    }
                    // Requests the body of row 0, so a newly shown page opens on its first mail.
                    MailBoxItemCtrl itemCtrl = mailBoxList.GetItem(0).gameObject.GetComponent<MailBoxItemCtrl>();
                    mailManagerPanelCtrl.SendLoadContentMail(itemCtrl.ReadData.Id, itemCtrl.ReadData.MailSendType, UserManager.Instance.playerInfo.CityId);

                    if (!mailManagerPanelCtrl.IsShowing)
                    {

                        mailManagerPanelCtrl.ShowPanel();
                    }
                    // Subscribes on every page load; any earlier subscription is removed first.
                    mailManagerPanelCtrl.OnPanelCompleteBring -= OnMailAllPanelCompleteBring;
                    mailManagerPanelCtrl.OnPanelCompleteBring += OnMailAllPanelCompleteBring;
                }
                break;
            case 1102:
                // Marks the args for SHOW_CONTENT before handing them to the content view.
                args.EnumST = MailContentCtrl.MAIL_CONTENT_ST.SHOW_CONTENT;
                MailContentData contentData = args.Data as MailContentData;
                UpdateMailBoxTitle(true, contentData.UnReadMailNum);
                // Only the currently selected row, if any, is marked READING.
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
                // Kept in the closure and tested when the tip box invokes the callback.
                int retState = (int)args.Data;
                TipBoxCtrl.Instance.Show(args.Name, delegate(object sender1, ChangeUIEventArgs callbackArgs)
                {
                    // Reloads the player only for PLAYER_INFO_REFRESH, then always re-requests the
                    // current system-box page.
                    if (retState == (int)LocalPlayerManager.ACTION_RET_STATE.PLAYER_INFO_REFRESH)
                    {
                        UserManager.Instance.InitPlayerByAccount(false);
                    }
                    mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.SYSTEM, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
                }, this, ChangeUIEventArgs.Empty);
                break;
            case 1104:
                // Re-requests the current system-box page with empty args.
                mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.SYSTEM, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
                //完成领取后要刷新
                break;

            case 1106:
                // The refresh runs from GetMailEquipSuccCallBack once the tip box calls back.
                TipBoxCtrl.Instance.Show(args.Name, GetMailEquipSuccCallBack, this, ChangeUIEventArgs.Empty);
                //完成领取后要刷新
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// Re-requests currentPage, passing the literal 0 as the box argument.
    /// </summary>
    private void GetMailEquipSuccCallBack(object sender, ChangeUIEventArgs callbackArgs)
    {
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, 0, ChangeUIEventArgs.Empty, UserManager.Instance.playerInfo.CityId);
    }
    /// <summary>
    /// Detaches OnMailAllPanelCompleteBring before clearing the reference, so a later completion
    /// event from the manager panel does not reach this panel's list.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mailManagerPanelCtrl != null)
        {
            mailManagerPanelCtrl.OnPanelCompleteBring -= OnMailAllPanelCompleteBring;
        }
        mailManagerPanelCtrl = null;
        mailContentCtrl = null;
        mailReceiveBoxData = null;
    }

    private void OnLeftArrowButtonPressed(IUIObject uiObj)
    {
        // Moves back one page before sending; for example, page 4 requests 3 and attaches nextPage
        // 3.
        currentPage--;
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        Dictionary<string, object> attach = new Dictionary<string, object>();
        attach.Add("nextPage", currentPage);
        // System-box page requests carry requestPageType 1; the player panel sends 2.
        attach.Add("requestPageType", 1);
        args.Attachment = attach;
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.SYSTEM, args, UserManager.Instance.playerInfo.CityId);

    }
    private void OnRightArrowButtonPressed(IUIObject uiObj)
    {
        // Moves forward one page before sending; for example, page 1 requests 2.
        currentPage++;
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        Dictionary<string, object> attach = new Dictionary<string, object>();
        attach.Add("nextPage", currentPage);
        attach.Add("requestPageType", 1);
        args.Attachment = attach;
        mailManagerPanelCtrl.SendReceiveMailBox(currentPage, (int)MailManager.MAIL_BOX.SYSTEM, args, UserManager.Instance.playerInfo.CityId);
    }
    private void OnDeletePageButtonPressed(IUIObject uiObj)
    {
        // The confirm box reports the user's choice to OnConfirmBoxCallBack.
        ConfirmBoxCtrl confirmBox = ConfirmBoxCtrl.Instance;
        ChangeUIEventArgs confirmBoxArgs = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("mail.delall.confirm"), null, null);
        confirmBox.OpenSelf(this, OnConfirmBoxCallBack, new ChangeUIEventArgs(), confirmBoxArgs);
    }

    /// <summary>
    /// Starts with both flags false. Command 2 deletes the page's mails and sets both flags,
    /// command 1 only sets both flags, and 3 or any other code leaves them false.
    /// </summary>
    public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3: break;
            case 2:
                // One id per mail in the last reply, in list order; a page of 4 mails yields 4
                // ids.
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
            default: break;
        }
    }
    /// <summary>
    /// When haveMail is true, updates the mail unread tip with newMailNum and blanks the no-mail
    /// label; when it is false, shows the no-mail text. mailBoxTitle gets the new-mail format
    /// either way.
    /// </summary>
    private void UpdateMailBoxTitle(bool haveMail, int newMailNum)
    {
        if (haveMail)
        {
            // Scans the loaded UnreadNumTipCtrl objects on each call and stops at the first one
            // whose funType is the mail type.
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
    /// Runs on the manager panel's OnPanelCompleteBring event; an empty list is not repositioned.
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
    /// Builds one row from the prefab named "mail-&lt;index&gt;-&lt;id&gt;"; for example, index 0
    /// and id 9 give "mail-0-9". InitItem receives the mail, the index and OnSelectBtnPressed as
    /// its press delegate.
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
        // The row controller comes from the IEZDragDrop Data of the pressed control; an already
        // selected row is ignored, so no duplicate load request is sent.
        MailBoxItemCtrl ctrl = ((IEZDragDrop)uiObj).Data as MailBoxItemCtrl;
        if (ctrl.IsSelect())
        {
            return;
        }
        ctrl.SetSelect(true);

        mailManagerPanelCtrl.SendLoadContentMail(ctrl.ReadData.Id, ctrl.ReadData.MailSendType, UserManager.Instance.playerInfo.CityId);
    }
    /// <summary>
    /// Returns the first selected row in list order, or null if none is selected or the list is
    /// empty.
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
    /// Picks the button states from the first matching case. With maxNum 3: currentPage 0 disables
    /// all three, 1 enables right and delete only, 2 enables all three, and 3 or more disables
    /// right only. maxNum 0 disables everything, and maxNum 1 leaves only delete enabled.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum)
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
            // Only currentPage 1 reaches here, because it must be above 0 and below 2.
            rightArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = true;
        }
        else if (currentPage + 1 - maxNum > 0)
        {
            //最后页
            this.rightArrowBtn.controlIsEnabled = false;
            // Taken when currentPage is at least maxNum; for example, currentPage 3 with maxNum 3
            // gives 3 + 1 - 3 = 1.
            deletePageBtn.controlIsEnabled = this.leftArrowBtn.controlIsEnabled = true;
        }
        else
        {
            //除以上所有页
            this.leftArrowBtn.controlIsEnabled = deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
        }
    }
}
