/*
 * Login form that validates an email and a password, requests a ticket through WSAccMgr and, on
 * success, stores the account and loads scene 1. Start wires the buttons and finds the panel
 * manager on the parent. A remember-toggle state of 0 means the password is saved, and Init
 * restores that state. After a successful ticket, the account goes to PlayerPrefs, and the Android
 * id file is written when absent or rewritten when it is in the plain-text layout with the same
 * id.
 */
using UnityEngine;
using System;

public class WSForGalvoRio : MonoBehaviour
{

    public UITextField email;
    public UITextField password;

    public UIButton btnBack;
    public UIButton btnLogin;
    public UIButton btnForgetPwd;

    public CustomUIToggle rememberPwd;
    public UIButton rememberPwdMask;

    public UIButton fbBtn;

    private WSForGalvoRioPannel panelManager;
    private GateManager4Samsung wsGateManager;

    public static bool isOpenGalvoRio = false;

    void Awake()
    {
        //隐藏
        fbBtn.transform.localScale = Vector3.zero;
    }

    void Start()
    {
        btnBack.SetValueChangedDelegate(OnReturnLogin);
        btnLogin.SetValueChangedDelegate(OnPressLogin);
        btnForgetPwd.SetValueChangedDelegate(OnPressForgetPwd);
        rememberPwdMask.SetValueChangedDelegate(OnPressRememberPwd);

        panelManager = transform.parent.GetComponent<WSForGalvoRioPannel>();
    }


    public void Init()
    {
        password.Text = String.Empty;
        rememberPwd.SetToggleState(0, true);
    }

    void OnPressBack(IUIObject obj)
    {
        panelManager.Dismiss();
    }

    void OnReturnLogin(IUIObject obj)
    {
        transform.parent.position = new Vector3(0, 800f, 20f);
        AndroidGalvoRioPlugin androidGalvoRioPlugin = FindObjectOfType(typeof(AndroidGalvoRioPlugin)) as AndroidGalvoRioPlugin;
        androidGalvoRioPlugin.SendMessage("SDK_doLogin");//返回到登录页面
    }

    void OnPressLogin(IUIObject obj)
    {
        // Both fields are trimmed before they are checked and before they are sent, so leading or
        // trailing spaces never reach the ticket request.
        if (String.IsNullOrEmpty(email.Text.Trim()) || !DranenexUser.VerifyEmail(email.Text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
            return;
        }

        if (String.IsNullOrEmpty(password.Text.Trim()) || !DranenexUser.VerifyPasswold(password.Text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
            return;
        }

        WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accmgr.OnCheckTicket = OnCheckTicket;
        accmgr.CheckTicket(1, email.Text.Trim(), password.Text.Trim(), true, IsAutoSavePassword());
    }

    void OnCheckTicket(int resultType, string code, string message)
    {

        // Results -1 and -2 clear the password field and show the message; results other than -1,
        // -2 and 1 are only logged.
        if (resultType == -1 || resultType == -2)
        {
            password.Text = string.Empty;
            TipBoxCtrl.Instance.Show(message);
            return;
        }
        Debug.Log("check ticket ok, resultType: " + resultType);
        if (resultType == 1)
        {
            WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            if (accmgr.SelfAccount())
            {
                accmgr.dranenexUser._dranenex_SelfAccount = (byte)0x1;
            }
            else
            {
                accmgr.dranenexUser._dranenex_SelfAccount = (byte)0x0;
            }
            Debug.Log("get save pwd");
            DranenexUser.SaveDranenexUserToPlayerPrefs(accmgr.dranenexUser);

            // A plain-text id file is rewritten only when it holds this same account id, which
            // replaces it with the encoded layout; a file that holds another account's id is kept.
            if (!DranenexUser.ExistsAndroidDranenexId())
            {
                DranenexUser.SaveAndroidDranenexId(accmgr.dranenexUser, accmgr.macAddr);
            }
            else if (DranenexUser.isOldEditionAndroidDranenexId())
            {
                DranenexUser wsUser = DranenexUser.LoadAndroidDranenexId(string.Empty);
                if (wsUser != null && accmgr.dranenexUser._dranenex_id == wsUser._dranenex_id)
                {
                    DranenexUser.SaveAndroidDranenexId(accmgr.dranenexUser, string.Empty);
                }

            }

            // Moves the parent panel to the same position that OnReturnLogin uses, and the static
            // flag records that this form completed a login before scene 1 loads.
            transform.parent.position = new Vector3(0, 800f, 20f);

            isOpenGalvoRio = true;
            StartCoroutine(Util.LoadScene(1));
        }
    }

    public bool IsAutoSavePassword()
    {
        // A toggle state of 0 means the password is remembered; because Init sets state 0,
        // remembering is on each time the form is initialised.
        return rememberPwd.StateNum == 0;
    }

    void OnPressForgetPwd(IUIObject obj)
    {

        WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accmgr.ResetPasswold();

    }

    void OnPressRememberPwd(IUIObject obj)
    {
        rememberPwd.SetToggleState(rememberPwd.StateNum + 1, true);
    }

    private void OnPressFB(IUIObject obj)
    {
    }

}
