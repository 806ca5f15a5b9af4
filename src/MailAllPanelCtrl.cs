/*
 * Runs the all-mail tab. It shows one page of received mail, opens the selected mail's content,
 * and handles paging, page deletion and refreshes triggered by replies. MailManagerPanelCtrl sends
 * the requests and passes each reply here by command id. A mailbox reply rebuilds the list,
 * updates the unread count and the page buttons, then requests the content of the first row. A
 * content reply marks the selected row read and hands the data to MailContentCtrl. Invite,
 * item-claim and 1104 replies all end by re-requesting currentPage, which the arrows move and each
 * mailbox reply overwrites.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;
using System;







public class MailAllPanelCtrl : AbstractTabPanelCtrl {
	/// <summary>
	/// Holds currentPage until the first mailbox reply sets it through UpdatePage.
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
	
	private MailReceiveBoxData mailReceiveBoxData;
	
	private MailManagerPanelCtrl mailManagerPanelCtrl;
	
	/// <summary>
	/// The arrows change this before sending. Each mailbox reply then overwrites it with the
	/// server's CurrentPage, so the server's value wins whenever the two differ.
	/// </summary>
	private int currentPage = PAGE_FIRST_RUN;

	private void UpdatePage(int curPage,int maxPage)
	{
		currentPage = curPage;
		// The localized format receives curPage and then maxPage as its first two arguments.
		mailBoxShowPage.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
		ControlPage(curPage,maxPage);
	}

	protected override void Awake ()
	{
		base.Awake ();
		// The manager reference is fetched in Awake, so it already exists when Init and the first
		// reply run.
		mailManagerPanelCtrl = ManagerPanelCtrl as MailManagerPanelCtrl;
	}

	public override void Init ()
	{
		base.Init ();
		mailPanelTitle.Text = I18NManager.Instance.GetProp ("mail.panel.0.title");
		leftArrowBtn.SetValueChangedDelegate (OnLeftArrowButtonPressed);
		rightArrowBtn.SetValueChangedDelegate (OnRightArrowButtonPressed);
		deletePageBtn.SetValueChangedDelegate (OnDeletePageButtonPressed);
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{

	}

	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
        int cmd = args.Id;
		switch (cmd)
		{
		case MailManagerPanelCtrl.CMD_LOAD_MAIL_BOX :
			mailReceiveBoxData = args.Data as MailReceiveBoxData;
			// A PageNum of 0 means an empty mailbox. The list is cleared, the three buttons are
			// disabled and the content pane is set to NO_CONTENT, and no mail is requested.
			if (mailReceiveBoxData.PageNum == 0)
			{
				mailBoxTitle.Text = I18NManager.Instance.GetProp("mail.mailbox.title.nomail");
				mailBoxList.ClearList(true);
				UpdateMailBoxTitle(false,mailReceiveBoxData.UnreadMailNum);
				UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
				deletePageBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
				ChangeUIEventArgs a = new ChangeUIEventArgs();
				a.EnumST = MailContentCtrl.MAIL_CONTENT_ST.NO_CONTENT;
				mailContentCtrl.FlushContent(this, a);
				if (!mailManagerPanelCtrl.IsShowing)
				{
					mailManagerPanelCtrl.ShowPanel();
				}
			} else
			{
				mailBoxList.ClearList(true);
				
				UpdateMailBoxTitle(true,mailReceiveBoxData.UnreadMailNum);
				UpdatePage(mailReceiveBoxData.CurrentPage, mailReceiveBoxData.PageNum);
				for(int i = 0;i < mailReceiveBoxData.GetMailLength();i++)
				{
				    GameObject itemNew = CreateMailBoxItemList(mailReceiveBoxData.GetSingleMail(i),i);
				    mailBoxList.AddItem(itemNew);
				 }
				 
				 // Row 0 is preselected by MailBoxItemCtrl.UpdateItem because its args.Id is 0, so
				 // loading its content here matches the highlighted row.
				 MailBoxItemCtrl itemCtrl = mailBoxList.GetItem(0).gameObject.GetComponent<MailBoxItemCtrl>();
				 mailManagerPanelCtrl.SendLoadContentMail(itemCtrl.ReadData.Id,0,UserManager.Instance.playerInfo.CityId);
				 if (!mailManagerPanelCtrl.IsShowing)
				 {
				 	mailManagerPanelCtrl.ShowPanel();
				 }
				 
                 // Subscribes on every non-empty mailbox reply; any earlier subscription is removed first.
                 mailManagerPanelCtrl.OnPanelCompleteBring -= OnMailAllPanelCompleteBring;
                 mailManagerPanelCtrl.OnPanelCompleteBring += OnMailAllPanelCompleteBring;
			}
			break;
		case MailManagerPanelCtrl.CMD_LOAD_MAIL_CONTENT :
			// The content state is set on the incoming args before they are forwarded to
			// MailContentCtrl.
			args.EnumST = MailContentCtrl.MAIL_CONTENT_ST.SHOW_CONTENT;
			MailContentData data = args.Data as MailContentData;
			UpdateMailBoxTitle(true,data.UnReadMailNum);
			// The selected row is the one whose radio background is on. Its read icon switches
			// once content arrives; if no row is selected, nothing is marked.
			MailBoxItemCtrl itemCtrl1 = GetSelectItem();
			if (itemCtrl1 != null)
			{
				itemCtrl1.SetReadMail(MailReadData.READ_MAIL_ST);
			}
			mailContentCtrl.FlushContent(sender, args);
			if (!mailManagerPanelCtrl.IsShowing)
			{
				mailManagerPanelCtrl.ShowPanel();
			}
			break;
		case MailManagerPanelCtrl.CMD_INVITE_MAIL:
			// State 1 reinitializes the player by account before the page is refreshed. Any state
			// still ends with a refresh once the tip closes.
			int retState = (int)args.Data;
			TipBoxCtrl.Instance.Show(args.Name,
				delegate(object sender1, ChangeUIEventArgs callbackArgs)
				{
				   if(retState == 1)
				   {
					 UserManager.Instance.InitPlayerByAccount(false);  
				   }
				   mailManagerPanelCtrl.SendReceiveMailBox(currentPage, 0, ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
				}, this, ChangeUIEventArgs.Empty);
			break;
			
		// A reply with id 1104 re-requests the current page straight away, without showing a tip.
		case 1104:
			mailManagerPanelCtrl.SendReceiveMailBox(currentPage, 0, ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
			break;
			
		case MailManagerPanelCtrl.CMD_GET_MAIL_ITEM :
			// The tip's close callback, GetMailEquipSuccCallBack, refreshes the current page.
			TipBoxCtrl.Instance.Show(args.Name,GetMailEquipSuccCallBack, this, ChangeUIEventArgs.Empty);
			break;
		}
	}
	
	private void GetMailEquipSuccCallBack(object sender, ChangeUIEventArgs callbackArgs)
	{
		mailManagerPanelCtrl.SendReceiveMailBox(currentPage, 0, ChangeUIEventArgs.Empty,UserManager.Instance.playerInfo.CityId);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		mailManagerPanelCtrl = null;
		mailContentCtrl = null;
		mailReceiveBoxData = null;
	}

	/// <summary>
	/// 上一页按钮点击
	/// </summary>
	/// <param name="uiObj"></param>
	private void OnLeftArrowButtonPressed(IUIObject uiObj)
	{
		// The page moves before the request. The attachment carries nextPage and PAGE_SETTING_ALL
		// for the manager. ControlPage disables the arrow at each end of the range.
		currentPage --;
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		System.Collections.Generic.Dictionary<string, object> attach = new Dictionary<string,object> ();
		attach.Add("nextPage", currentPage);
		attach.Add("requestPageType",MailManagerPanelCtrl.PAGE_SETTING_ALL);
		args.Attachment = attach;
		mailManagerPanelCtrl.SendReceiveMailBox(currentPage,0,args,UserManager.Instance.playerInfo.CityId);
	}
	
	private void OnRightArrowButtonPressed(IUIObject uiObj)
	{
		currentPage ++;
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		System.Collections.Generic.Dictionary<string, object> attach = new Dictionary<string,object> ();
		attach.Add("nextPage", currentPage);
		attach.Add("requestPageType",MailManagerPanelCtrl.PAGE_SETTING_ALL);
		args.Attachment = attach;
		mailManagerPanelCtrl.SendReceiveMailBox(currentPage,0,args,UserManager.Instance.playerInfo.CityId);
	}
	
	private void OnDeletePageButtonPressed(IUIObject uiObj)
	{
		ConfirmBoxCtrl instanceConfirm = ConfirmBoxCtrl.Instance;
		ChangeUIEventArgs content = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("mail.delall.confirm"), null, null);
		instanceConfirm.OpenSelf(this, OnConfirmBoxCallBack, new ChangeUIEventArgs(), content);
	}
	
   public void OnConfirmBoxCallBack(int callBackCMD, System.Object sender, ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel, ChangeUIEventArgs attr)
   {
   	// Both out values must be assigned on every path. They default to false, so the box and the
   	// callback stay open on a plain close.
   	closePanel = destoryCallBack = false;
   	switch(callBackCMD)
   	{
   	case ConfirmBoxCtrl.CMD_CLOSE_PANEL_CALLBACK:
		break;
	case ConfirmBoxCtrl.CMD_CONFIRM_CALLBACK:
	    // Collects the id of every mail on the stored current page, so only the shown page is
	    // deleted.
	    int length = mailReceiveBoxData.GetMailLength();
	    long[] idList = new long[length];
	    for (int i = 0; i < length; i ++)
	    {
		   MailReadData mailReadData = mailReceiveBoxData.GetSingleMail(i);
	       idList[i] = mailReadData.Id;
	    }
		mailManagerPanelCtrl.SendDeleteMailPage(idList);
		closePanel = destoryCallBack = true;
		break;
	case ConfirmBoxCtrl.CMD_CANCEL_CALLBACK:
		closePanel = destoryCallBack = true;
		break;
	}
   }

	private void UpdateMailBoxTitle(bool haveMail,int newMailNum)
	{
		if (haveMail)
		{
			//尝试修改当前消息数量
			UnreadNumTipCtrl[] results = FindObjectsOfType(typeof (UnreadNumTipCtrl)) as UnreadNumTipCtrl[];
			foreach(UnreadNumTipCtrl one in results)
			{
			    if(one.funType == UnreadNumTipCtrl.CROSS_CTRL_MAIL)
			    {
				   one.OnUnreadNumChanged(UnreadNumTipCtrl.CROSS_CTRL_MAIL,newMailNum);
				   break;
			    }
			}
			
            mailBoxNoMail.Text = string.Empty;
			
		} else
		{
			mailBoxNoMail.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.title.nomail"));
		}
		// This runs in both branches, so the count title replaces any title set before the call.
		mailBoxTitle.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.title.newmail"), newMailNum);
	}
	
    
	private void OnMailAllPanelCompleteBring()
	{
		// An empty list is not repositioned.
		if(mailBoxList.Count == 0)
		{
		   return;	
		}
		
		mailBoxList.RepositionItems();
	}
	
	public GameObject CreateMailBoxItemList(MailReadData info,int itemCount)
	{
		GameObject item = Instantiate(mailBoxItemPrefab) as GameObject;
		
		// The name combines list position and mail id; for example, row 2 holding mail 5001
		// becomes "mail-2-5001".
		item.name = "mail-" + itemCount + "-" + info.Id;
		MailBoxItemCtrl itemCtrl = item.GetComponent<MailBoxItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = info;
		// args.Id carries the list position. MailBoxItemCtrl preselects the row whose Id is 0.
		args.Id = itemCount;
		args.SendDelegate = new EZValueChangedDelegate(OnSelectBtnPressed);
		itemCtrl.InitItem(this,args);
		return item;
	}
	
	public void OnSelectBtnPressed(IUIObject uiObj)
	{
	  MailBoxItemCtrl itemCtrl = uiObj.Data as MailBoxItemCtrl;
	  // Pressing the row that is already selected sends no second content request.
	  if(itemCtrl.IsSelect())
		  return;
		  
	  itemCtrl.SetSelect(true);
	  mailManagerPanelCtrl.SendLoadContentMail(itemCtrl.ReadData.Id,0,UserManager.Instance.playerInfo.CityId);
	}
	
	public MailBoxItemCtrl GetSelectItem()
	{
		int len = mailBoxList.Count;
	   for(int i = 0;i < len;i ++)
	   {
	       MailBoxItemCtrl itemCtrl = mailBoxList.GetItem(i).gameObject.GetComponent<MailBoxItemCtrl>();
		   if (itemCtrl.IsSelect())
		   {
		   	  return itemCtrl;
		   }
	   }
	   return null;
	}
	                  


	/// <summary>
	/// The branches are checked in order, and the parameter hides the currentPage field. No pages
	/// disables all three buttons, and one page keeps only delete. Page 0 disables everything. With
	/// maxNum 3: page 1 disables only left, page 2 enables all, and page 3 (currentPage &gt;=
	/// maxNum) disables only right.
	/// </summary>
	public void ControlPage(int currentPage,int maxNum)
	{
		if (maxNum == 0)
		{
			deletePageBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
		} else if (maxNum == 1)
		{
			leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
			deletePageBtn.controlIsEnabled = true;
		} else if (currentPage == 0)
		{
			rightArrowBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = false;
			deletePageBtn.controlIsEnabled = false;
		} else if (currentPage > 0 && (currentPage - 2) < 0)
		{
			leftArrowBtn.controlIsEnabled = false;
			deletePageBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
		} else if ((currentPage + 1 - maxNum) > 0)
		{
			rightArrowBtn.controlIsEnabled = false;
			deletePageBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = true;
		} else
		{
			deletePageBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
		}
	}
}
