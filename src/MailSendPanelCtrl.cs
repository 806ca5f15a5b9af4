/*
 * Collects the recipient, subject and body of a new mail and sends them through the mail manager
 * panel as a USER mail for the player's city. Each text field's commit handler cuts its input to a
 * length cap and re-checks all three fields, and the handlers enable the send button only while
 * none of the fields is empty. UpdateContent can prefill the form from MailSendData, clear it, or
 * set just the recipient, and the GM button fills in the recipient and subject. The manager panel
 * reference is taken in Awake.
 */
using UnityEngine;

public class MailSendPanelCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
    public UITextField addresseeTf;
    public UITextField themeTf;
    public UITextField contentTf;
    public SpriteText addressorText;
    public SpriteText titleText;
    public SpriteText contentText;

    //发送操作
    public UIButton sendBtn;
    public UIButton gmBtn;

    private MailSendData sendData;
    private MailManagerPanelCtrl mailManagerPanelCtrl;



    /// <summary>
    /// Return codes of IsInputNotNull, listed in field order; callers compare the result with 4,
    /// the value of MAIL_OK.
    /// </summary>
    private const int ADD_EMPTY = 1;
    private const int THEME_EMPTY = 2;
    private const int CONTENT_EMPTY = 3;
    private const int MAIL_OK = 4;


    /// <summary>
    /// Caps the recipient at 10 characters, so a 12-character entry keeps its first 10, then
    /// recomputes whether sending is allowed.
    /// </summary>
    private void OnAddresseCommit(IKeyFocusable control)
    {
        string curStr = control.Content;
        if (curStr.Length > 10)
        {
            addresseeTf.Text = curStr.Substring(0, 10);
        }
        sendBtn.controlIsEnabled = IsInputNotNull() == 4;
    }
    /// <summary>
    /// Subject cap is 20 characters; the send button is re-checked the same way.
    /// </summary>
    private void OnThemeCommit(IKeyFocusable control)
    {
        string curStr = control.Content;
        if (curStr.Length > 20)
        {
            themeTf.Text = curStr.Substring(0, 20);
        }
        sendBtn.controlIsEnabled = IsInputNotNull() == 4;
    }
    /// <summary>
    /// Body cap is 100 characters.
    /// </summary>
    private void OnContentCommit(IKeyFocusable control)
    {
        string curStr = control.Content;
        if (curStr.Length > 100)
        {
            contentTf.Text = curStr.Substring(0, 100);
        }
        sendBtn.controlIsEnabled = IsInputNotNull() == 4;
    }

    public override void Init()
    {
        base.Init();
        addresseeTf.SetCommitDelegate(OnAddresseCommit);
        themeTf.SetCommitDelegate(OnThemeCommit);
        contentTf.SetCommitDelegate(OnContentCommit);
        sendBtn.Text = I18NManager.Instance.GetProp("mail.send.send.text");
        sendBtn.SetValueChangedDelegate(OnSendBtnPressed);
        mailPanelTitle.Text = I18NManager.Instance.GetProp("mail.panel.3.title");

        contentText.Text = I18NManager.Instance.GetProp("mail.send.content.text");
        titleText.Text = I18NManager.Instance.GetProp("mail.send.subject.text");
        addressorText.Text = I18NManager.Instance.GetProp("mail.send.person.text");
        gmBtn.Text = I18NManager.Instance.GetProp("mail.send.gm.text");

        gmBtn.SetValueChangedDelegate(OnGMBtnPressed);

    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case 1101: break;
            case 1102: break;
            case 1104: break;
            // Prefills each field's Text and its spriteText from MailSendData, then sets the send
            // button from the filled values.
            case 1105:
                sendData = args.Data as MailSendData;
                addresseeTf.Text = sendData.ToCityName;
                addresseeTf.spriteText.Text = sendData.ToCityName;
                themeTf.Text = sendData.Title;
                themeTf.spriteText.Text = sendData.Title;
                contentTf.Text = sendData.Content;
                contentTf.spriteText.Text = sendData.Content;
                sendBtn.controlIsEnabled = IsInputNotNull() == 4;
                break;
            // -1 empties all three fields and disables send without running the check.
            case -1:
                addresseeTf.Text = themeTf.Text = contentTf.Text = string.Empty;
                sendBtn.controlIsEnabled = false;
                break;
            // -2 sets only the recipient from args.Name and empties the subject and body, so
            // IsInputNotNull returns ADD_EMPTY or THEME_EMPTY and send is disabled. The manager
            // panel is shown if it is hidden.
            case -2:
                addresseeTf.Text = args.Name;
                addresseeTf.spriteText.Text = args.Name;
                themeTf.Text = contentTf.Text = string.Empty;
                sendBtn.controlIsEnabled = IsInputNotNull() == 4;
                if (!mailManagerPanelCtrl.IsShowing)
                {
                    mailManagerPanelCtrl.ShowPanel();
                }
                break;
            default:
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mailManagerPanelCtrl = ManagerPanelCtrl as MailManagerPanelCtrl;
    }

    /// <summary>
    /// Returns the code for the first empty field in the order recipient, subject, body; for
    /// example, an empty subject and body give THEME_EMPTY. It returns MAIL_OK when all three
    /// fields have text.
    /// </summary>
    private int IsInputNotNull()
    {
        if (addresseeTf.Text.Length < 1)
        {
            return ADD_EMPTY;
        }
        if (themeTf.Text.Length < 1)
        {
            return THEME_EMPTY;
        }
        if (contentTf.Text.Length < 1)
        {
            return CONTENT_EMPTY;
        }
        return MAIL_OK;
    }


    /// <summary>
    /// Looks up the text under "mail.send.cond." plus the code for an empty-field code, then sends
    /// the three field texts as a USER mail with the player's CityId.
    /// </summary>
    public void OnSendBtnPressed(IUIObject uiObj)
    {
        int flag = IsInputNotNull();
        switch (flag)
        {
            case ADD_EMPTY:
            case THEME_EMPTY:
            case CONTENT_EMPTY:
                I18NManager.Instance.GetProp("mail.send.cond." + flag);
                break;
            default: break;
        }
        mailManagerPanelCtrl.SendMailToUser(addresseeTf.Text, themeTf.Text, contentTf.Text, (int)MailManager.MAIL_TYPE.USER,UserManager.Instance.playerInfo.CityId);
    }
    /// <summary>
    /// Sets the recipient to "GM" and the subject to the localized GM title and leaves the body as
    /// it is, so send is enabled only if a body is already entered.
    /// </summary>
    public void OnGMBtnPressed(IUIObject uiObj)
    {
        string GMName = "GM";
        themeTf.Text = I18NManager.Instance.GetProp("mail.send.gm.title");
        themeTf.spriteText.Text = I18NManager.Instance.GetProp("mail.send.gm.title");
        addresseeTf.Text = GMName;
        addresseeTf.spriteText.Text = GMName;
        sendBtn.controlIsEnabled = IsInputNotNull() == 4;
    }
}
