/*
 * Shows one opened mail in a scroll list and sets up two buttons whose labels and actions depend
 * on the kind of mail. UpdateContent either clears the view (NO_CONTENT) or, for SHOW_CONTENT,
 * takes a MailContentData from the event args and clears the list. It then adds a content item
 * built from the normal or the equip prefab and sets each button's text and Data. The right button
 * asks for confirmation through ConfirmBoxCtrl, and on confirm MailManagerPanelCtrl deletes the
 * mail. The left button sends an agree, reply or claim request through the same manager. The
 * mailContentData field is shared state read by the confirm callback and the left-button handler,
 * so a mail must have been shown before either fires.
 */
using UnityEngine;

public class MailContentCtrl : AbstractCompCtrl 
{
    /// <summary>
    /// UpdateContent casts args.EnumST to these values: 0 empties the view and 1 shows the mail
    /// carried in args.Data.
    /// </summary>
    public enum MAIL_CONTENT_ST
    {
        NO_CONTENT = 0,
        SHOW_CONTENT = 1
    }
    
    public GameObject normalMailContentPrefab;
    public GameObject equipMailContentPrefab;
    
    /// <summary>
    /// ClearList(true) runs before every update, so the list holds at most one content item at a
    /// time.
    /// </summary>
    public UIScrollList scrollContent; //clear scroll list content
    /// <summary>
    /// Holds the mail from the last SHOW_CONTENT update. OnConfirmBoxCallBack takes the deleted Id
    /// from it, and OnLeftBtnPressed reads its equipment state from it.
    /// </summary>
    public MailContentData mailContentData;
    
    public UIButton rightBtn;
    public UIButton leftBtn;
    
    
    protected override void Awake()
    {
        base.Awake();
    }
    
    /// <summary>
    /// Both buttons start hidden and only appear once UpdateContent shows a mail that needs them.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        leftBtn.SetValueChangedDelegate(OnLeftBtnPressed);
        rightBtn.SetValueChangedDelegate(OnRightBtnPressed);
        
        HideTransform(leftBtn.transform,true);
        HideTransform(rightBtn.transform,true);
    }
    
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        
    }
    
    
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        // An EnumST other than 0 or 1 matches no case, so the view keeps whatever it showed
        // before.
        MAIL_CONTENT_ST st = (MAIL_CONTENT_ST)args.EnumST;
        switch(st)
        {
        case MAIL_CONTENT_ST.NO_CONTENT:
            scrollContent.ClearList(true);
            HideTransform(leftBtn.transform,true);
            HideTransform(rightBtn.transform,true);
            break;
        case MAIL_CONTENT_ST.SHOW_CONTENT:
        
            // The "as" cast yields null when Data is not a MailContentData, and the MailSendType
            // read below would then throw.
            mailContentData = args.Data as MailContentData;
            scrollContent.ClearList(true);
            
            // The right button is made visible for every shown mail. Its text and Data are only
            // set when MailSendType is 1 or 2; for other values it keeps what it had before and no
            // content item is added.
            HideTransform(rightBtn.transform,false);
        
            switch(mailContentData.MailSendType)
            {
            // Both buttons carry the mail in Data, so their handlers read the mail from the
            // pressed button rather than from this switch.
            case 2:
                HideTransform(leftBtn.transform,false);
                leftBtn.Text = I18NManager.Instance.GetProp("mail.content.replybtn.text");
                leftBtn.Data = mailContentData;
                rightBtn.Text = I18NManager.Instance.GetProp("mail.content.deletebtn.text");
                rightBtn.Data = mailContentData;
                GameObject tmpNormalObj = CreateNormalContent(mailContentData);
                scrollContent.AddItem(tmpNormalObj);
                break;
            case 1:
                rightBtn.Text = I18NManager.Instance.GetProp("mail.content.deletebtn.text");
                rightBtn.Data = mailContentData;
                // SubClass 1 gets an agree button only when IsNeedPass is true; otherwise only
                // delete is offered. Every other SubClass shows a get button and the equip layout
                // when the mail has equipment.
                switch (mailContentData.SubClass)
                {
                    case 1:
                        Debug.Log("(mailContentData.IsNeedPass : " + mailContentData.IsNeedPass);
                        if (mailContentData.IsNeedPass)
                        {
                            GameObject tmpInviteObj = CreateNormalContent(mailContentData);
                            scrollContent.AddItem(tmpInviteObj);
                            leftBtn.Text = I18NManager.Instance.GetProp("mail.content.agreebtn.text");
                            HideTransform(leftBtn.transform,false);
                            leftBtn.Data = mailContentData;
                        }
                        else
                        {
                            // The left button is hidden explicitly because it may still be visible
                            // from the previous mail shown in this view.
                            HideTransform(leftBtn.transform,true);
                            GameObject tmpOtherObj = CreateNormalContent(mailContentData);
                            scrollContent.AddItem(tmpOtherObj);
                        }
                        break;
                                        
                    default:
                        if(mailContentData.IsEquipmentNullOrEmpty())
                        {
                            HideTransform(leftBtn.transform,true);
                            GameObject tmpNormalObjGotitem = CreateNormalContent(mailContentData);
                            scrollContent.AddItem(tmpNormalObjGotitem);
                        }
                        else
                        {
                            leftBtn.Text = I18NManager.Instance.GetProp("mail.content.getbtn.text");
                            HideTransform(leftBtn.transform,false);
                            leftBtn.Data = mailContentData;
                            GameObject tmpEquipObjGotitem = CreateEquipContent(mailContentData);
                            scrollContent.AddItem(tmpEquipObjGotitem);
                        }
                        break;
                }
                break;
            }
            break;
        }
    }
    
    private void Destroy()
    {
        mailContentData = null;
    }
    
    #region CreateContent
    
    /// <summary>
    /// Instantiates the normal prefab and initialises its MailNormalContentItemCtrl with this as
    /// sender. The args carry the mailContentData field, which is also what every call site passes
    /// as contentData. The caller adds the returned object to the scroll list.
    /// </summary>
    private GameObject CreateNormalContent(MailContentData contentData)
    {
        GameObject normalContentObj = GameObject.Instantiate(normalMailContentPrefab) as GameObject;
        
        MailNormalContentItemCtrl normalContentCtrl = normalContentObj.GetComponent<MailNormalContentItemCtrl>();
        
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = mailContentData;
        
        normalContentCtrl.InitItem(this,args);
        return normalContentObj;
    }
    
    /// <summary>
    /// Same flow as CreateNormalContent, but with the equip prefab and MailEquipContentItemCtrl,
    /// which also lays out the attached items.
    /// </summary>
    private GameObject CreateEquipContent(MailContentData contentData)
    {
        GameObject equipContentObj = GameObject.Instantiate(equipMailContentPrefab) as GameObject;
        
        MailEquipContentItemCtrl equipContentCtrl = equipContentObj.GetComponent<MailEquipContentItemCtrl>();
        
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = mailContentData;
        
        equipContentCtrl.InitItem(this,args);
        return equipContentObj;
    }
    
    #endregion
    
    #region OnButtonListener
    
    /// <summary>
    /// Opens the shared confirm box with the localized "mail.del.confirm" text and hands it the
    /// button's mail in param. The user's choice comes back through OnConfirmBoxCallBack.
    /// </summary>
    private void OnRightBtnPressed(IUIObject uiObj)
    {
        MailContentData contentData = uiObj.Data as MailContentData;
        ConfirmBoxCtrl confirmBox = ConfirmBoxCtrl.Instance;
        ChangeUIEventArgs callBackArgs = ConfirmBoxCtrl.CreateSelfArgs(null,I18NManager.Instance.GetProp("mail.del.confirm"),null,null);
        ChangeUIEventArgs param = new ChangeUIEventArgs();
        param.Data = contentData;
        confirmBox.OpenSelf(this,OnConfirmBoxCallBack,param,callBackArgs);
    }
    
    /// <summary>
    /// callBackCMD 2 deletes the mail and closes the box, 1 only closes it, and 3 or any other
    /// value leaves it open. Both out flags are cleared first because C# requires out parameters to
    /// be assigned on every path.
    /// </summary>
    public void OnConfirmBoxCallBack(int callBackCMD,
                                        object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel,
                                            ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
            break;
        case 2:
            // The single-element id array goes through the manager's batch delete. Because the
            // array is non-empty, SendDeleteMailPage marks the request with Boolean true.
            long[] deIds = new long[1];
            deIds[0] = mailContentData.Id;
            // The manager is looked up through ResourceLoader on each press rather than held in a
            // field.
            MailManagerPanelCtrl tmpMailMgr = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
            tmpMailMgr.SendDeleteMailPage(deIds);
            closePanel = destoryCallBack = true;
            break;
        case 1:
            closePanel = destoryCallBack = true;
            break;
        }
    }
    
    /// <summary>
    /// Routes by SubClass. For SubClass 1 it sends the invite request, but only when IsNeedPass is
    /// true. For other values it sends a reply request when the cached mail has no equipment, and a
    /// claim request otherwise. The id always comes from the button's Data, while the equipment
    /// test reads the mailContentData field.
    /// </summary>
    private void OnLeftBtnPressed(IUIObject uiObj)
    {
        MailContentData contentData = uiObj.Data as MailContentData;
        MailManagerPanelCtrl tmpMailMgr = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
        
        switch (contentData.SubClass)
        {
            case 1:
                // A SubClass 1 mail without IsNeedPass has its left button hidden; this guard also
                // ignores any press that still arrives.
                if (!contentData.IsNeedPass) { return; }
                Debug.Log("contentData.Id : " + contentData.Id);
                tmpMailMgr.SendLoadInviteMailItem(contentData.Id);
                break;
            default:
                if (mailContentData.IsEquipmentNullOrEmpty())
                {
                    tmpMailMgr.SendToReplyMail(contentData.Id);
                }
                else
                {
                    tmpMailMgr.SendLoadGetMailItem(contentData.Id);
                }
                break;
        }
    }
    #endregion
}
