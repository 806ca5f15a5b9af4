/*
 * Drives the new-player registration panel: choosing a commander name and an avatar, accepting the
 * agreement, then sending the register request. Name input goes through a small state machine held
 * in nameState. Focusing the field resets it, committing triggers a server name check, a check or
 * random-name reply sets it, and OK proceeds only once it reads NAME_INPUT_PASS. Server replies
 * arrive through OnResponse, which dispatches them by command number. A successful registration
 * stores the account id, waits for the player info to load, then loads another scene.
 */
using System.Text;
using SelveLix.Data;
using UnityEngine;

public class RegisterPanelCtrl : AbstractBasePanelCtrl
{
    public const int CMD_SEND_USER_REGISTER = 102;
    public const int CMD_SEND_RANDOM_USER_NAME = 103;
    public const int CMD_SEND_CHECK_INPUT_USERNAME = 104;
    public const int CMD_SEND_RECOMMEND_FRIENDS = 99999999;

    public const int SEX_MALE = 1;
    public const int SEX_FEMALE = 2;

    /// <summary>
    /// Values of nameState. It starts at NAME_NOT_INIT (0), and only NAME_INPUT_PASS lets OK send a
    /// registration.
    /// </summary>
    public const int NAME_NOT_INIT = 0;
    public const int NAME_NO_VERIFY = 1;
    public const int NAME_INPUT_EXIST = 2;
    public const int NAME_INPUT_PASS = 3;
    public const int NAME_INPUT_SendLoadUserRegisterEXIST = 4;

    public SpriteText mailTitle;

    public SpriteText avatarTitle;

    public UIRadioBtn[] avatarSelectors;

    public SimpleSprite[] avatars;

    /// <summary>
    /// Set 1-based from the chosen avatar radio, so the second radio gives 2. It stays -1 until a
    /// radio handler runs.
    /// </summary>
    public int avatarId = -1;
	
	public UITextField mailFieldInput;
    private string mailInputDefaultText = string.Empty;
	
	
	// commander name
	public SpriteText commanderDesc;

    public UITextField userInputText;

    public UIButton flushNameBtn;

    public SpriteText userHasUsedText;

    public UIButton okBtn;

    public UIButton userAgreementBtn;

    public UIButton toggleBtn;
    public CustomUIToggle stateToggle;

    private GateManager gateManager;

    private SelveLix.NetClient client;

    private int nameState;

    protected override void Awake()
    {
        base.Awake();

        gateManager = FindObjectOfType(typeof(GateManager)) as GateManager;
    }

    public override void Init()
    {
        base.Init();

        client = SelveLixManager.Instance.Client;

        client.AddResponseListener(OnResponse);

        okBtn.SetValueChangedDelegate(OnOkBtnPressed);

        userAgreementBtn.SetValueChangedDelegate(OnUserArrBtnPressed);

        toggleBtn.SetValueChangedDelegate(OnToggleBtnPressed);

        flushNameBtn.SetValueChangedDelegate(OnFlushNameBtnPressed);

        userInputText.SetCommitDelegate(OnInputCommit);

        userInputText.SetFocusDelegate(OnInputFocus);

        mailTitle.Text = I18NManager.Instance.GetProp("login.maintitle");

        commanderDesc.Text = I18NManager.Instance.GetProp("login.input.left");

        avatarTitle.Text = I18NManager.Instance.GetProp("login.ava.title");

        okBtn.Text = I18NManager.Instance.GetProp("login.btn.ok");

        userHasUsedText.Text = string.Empty;

        // State 2 is the accepted position and matches the OK button being enabled;
        // OnToggleBtnPressed flips between 1 and 2.
        stateToggle.SetToggleState(2,true);
        // Avatar i shows texture avatar/icon_(i+1), and its radio carries i as Data.
        // avatarSelectors must be at least as long as avatars, because both are indexed by i.
        for (int i = avatars.Length - 1; i > -1; i--)
        {
            var icon = Resources.Load("avatar/icon_" + (i + 1)) as Texture2D;
            avatars[i].renderer.material.mainTexture = icon;
            avatarSelectors[i].SetValueChangedDelegate(OnSelectAvatarBtnPressed);
            avatarSelectors[i].Data = i;
        }
        avatarSelectors[0].Value = true;

        // The mail field is hidden by zero scale, yet its text is still read and sent with the
        // registration.
        mailFieldInput.transform.localScale = Vector3.zero;
    }

    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class RegisterPannelCtrl cmd:" + cmd);
            return;
        }

        // Commands not listed here are ignored.
        switch (cmd)
        {
            case CMD_SEND_USER_REGISTER:
                LoadUserRegister(cmd, param);
                break;
            case CMD_SEND_RANDOM_USER_NAME:
                LoadRandomUserName(cmd, param);
                break;
            case CMD_SEND_CHECK_INPUT_USERNAME:
                LoadCheckInputUserName(cmd, param);
                break;
        }
    }

    private void loaded(PlayerInfo playerInfo)
    {
        // Unsubscribes first so this handler runs once per registration, then loads scene index 3.
        UserManager.Instance.OnPlayerInfoLoaded -= loaded;

        StartCoroutine(Util.LoadScene(3));
    }

    private void OnUserArrBtnPressed(IUIObject obj)
    {
        var userAgreementPanel = ResourceLoader.Instance.GetObjectOf<UserAgreementPanelCtrl>();
        userAgreementPanel.SendRequestText();
    }

    private void OnToggleBtnPressed(IUIObject obj)
    { 
		// Toggles acceptance: leaving state 1 enables OK and leaving state 2 disables it, so
		// registering is only possible while accepted.
		switch(stateToggle.StateNum)
		{
		case 1:
			Debug.Log("stateToggle.SetToggleState(2,true);");
			stateToggle.SetToggleState(2,true);
			okBtn.controlIsEnabled = true;
			break;
		case 2:
			Debug.Log("stateToggle.SetToggleState(1,true);");
			stateToggle.SetToggleState(1,true);
			okBtn.controlIsEnabled = false;
			break;
		}
    }

    private void OnOkBtnPressed(IUIObject obj)
    {
        var ok = obj as UIButton;

		string mail = mailFieldInput.Text;

        // Only a name the server accepted or generated passes. For an unchecked, rejected or
        // never-set name, OK has no effect.
        switch (nameState)
        {
            case NAME_NO_VERIFY:
                return;
            case NAME_INPUT_EXIST:
                return;
            case NAME_INPUT_PASS:
                break;
            case NAME_INPUT_SendLoadUserRegisterEXIST:
                return;
            default:
                return;
        }

        // The button is disabled before sending, so a second press cannot send a duplicate
        // request.
        ok.controlIsEnabled = false;

        // The auth key is read from ScopeHolder.attr and cast to string, so it must be stored
        // there before OK is pressed.
        SendLoadUserRegister(userInputText.Text, avatarId, (string)ScopeHolder.attr["req_auth_key"], mail);
    }

    private void OnFlushNameBtnPressed(IUIObject obj)
    {
        // Picks male (1) or female (2) at random for the generated name.
        SendLoadRandomUserName(Util.GetRandomBoolean() ? SEX_MALE : SEX_FEMALE);
    }

    public void SendLoadRandomUserName(int sex)
    {
        var param = UJObject.NewInstance();
        param.PutInt("gender", sex);

        client.SendRequest(CMD_SEND_RANDOM_USER_NAME, param);
    }

    private void LoadRandomUserName(int cmd, UJObject param)
    {
        var state = param.GetInt("state");
        // Any state other than 1 only logs the server message; the input and nameState stay as
        // they were.
        if (state != 1)
        {
            Debug.LogWarning("LoadRandomUserName :" + param.GetUtfString("msg"));
            return;
        }

        var name = param.GetUtfString("name");

        userInputText.Text = name;

        nameState = NAME_INPUT_PASS;

        userHasUsedText.Text = string.Empty;
    }

    public void SendLoadCheckInputUserName(string userName)
    {
        var param = UJObject.NewInstance();
        param.PutUtfString("cname", userName);

        client.SendRequest(CMD_SEND_CHECK_INPUT_USERNAME, param);
    }

    private void LoadCheckInputUserName(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        switch (state)
        {
            // State -1 marks the name as taken and shows the server message in red. Every other
            // state treats the name as usable.
            case -1:
                nameState = NAME_INPUT_SendLoadUserRegisterEXIST;
                userHasUsedText.Text = "[#ff0000]" + param.GetUtfString("msg");
                break;
            default:
                nameState = NAME_INPUT_PASS;
                userHasUsedText.Text = string.Empty;
                break;
        }
    }

    public void SendLoadUserRegister(string userName, int avatarId, string luid,string mailadd)
    {
        var param = UJObject.NewInstance();

        param.PutInt("ava", avatarId);
        param.PutUtfString("name", userName);
        param.PutUtfString("lid", luid);

        param.PutUJObject("clinfo", Util.GetClientInfo());

        param.PutUtfString("mailadd", mailadd);

        // The device description is joined by semicolons, for example
        // model;os;cpuX4;gpu;memory;graphics memory; with a trailing separator.
        StringBuilder sb = new StringBuilder();
        sb.Append(SystemInfo.deviceModel).Append(";");
        sb.Append(SystemInfo.operatingSystem).Append(";");
        sb.Append(SystemInfo.processorType).Append("X").Append(SystemInfo.processorCount).Append(";");
        sb.Append(SystemInfo.graphicsDeviceName).Append(";");
        sb.Append(SystemInfo.systemMemorySize).Append(";");
        sb.Append(SystemInfo.graphicsMemorySize).Append(";");

        param.PutUtfString("sysinfo", sb.ToString());

        client.SendRequest(CMD_SEND_USER_REGISTER, param);
    }

    private void LoadUserRegister(int cmd, UJObject param)
    {
        var state = param.GetInt("state");



        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        var aid = param.GetLong("aid");

        // The account id is stored in ScopeHolder.attr before player loading starts.
        ScopeHolder.attr["account_id"] = aid;

        // Subscribing before InitPlayerByAccount puts the handler in place before the player info
        // can be reported as loaded.
        UserManager.Instance.OnPlayerInfoLoaded += loaded;

        UserManager.Instance.InitPlayerByAccount(true);
    }

    private void OnInputFocus(UITextField field)
    {
		// Focusing wipes the typed name and resets the state, so a fresh check is needed before OK
		// works.
		field.Text = string.Empty;
		
        nameState = NAME_NOT_INIT;

        userHasUsedText.Text = string.Empty;
    }

    public void OnInputCommit(IKeyFocusable control)
    {
        // Newlines are stripped and the name is cut to its first 8 characters, so a 10-character
        // entry keeps 8. The field shows the trimmed value before it is checked.
        var builder = new StringBuilder(control.Content);

        builder = builder.Replace("\n", string.Empty);

        userInputText.Text = builder.ToString(0, builder.Length > 8 ? 8 : builder.Length);

        CheckUserName(userInputText.Text);
    }

    private void CheckUserName(string userName)
    {
        bool isValidName = true;
        if (userName.Length < 0)
        {
            isValidName = false;
        }
        // Clears any earlier taken-name message before the check request is sent; the reply then
        // sets nameState.
        userHasUsedText.Text = string.Empty;
        if (isValidName)
        {
            SendLoadCheckInputUserName(userName);
        }
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void HidePanel()
    {

        base.HidePanel();
    }



    public override void ShowPanel()
    {
        base.ShowPanel();
        // Each show requests a fresh random name. A state 1 reply fills the input and marks the
        // name verified.
        OnFlushNameBtnPressed(null);
    }

    private void OnSelectAvatarBtnPressed(IUIObject obj)
    {
        var radio = obj as UIRadioBtn;

        avatarId = (int)radio.Data + 1;
    }
}
