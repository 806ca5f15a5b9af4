/*
 * Fills the account-info list item from the session held by WSAccMgr and wires its buttons to the
 * account panel. UpdateItem picks one of two layouts by the bind flag and hides the logout button
 * for self accounts by scaling it to zero. Logout goes through a confirm box whose callback logs
 * out and reloads scene 1. A successful bind result shows a tip whose callback rebuilds this item
 * through InitItem.
 */
using UnityEngine;

public class WSAccInfoUI : AbstractCommonListItemCtrl {
	
	public UIButton btn1;
	public UIButton btn2;
	public UIButton btn3;
	public SpriteText accInfo;

    public UIButton fbBtn;
    public SpriteText fbInfo;

    void Awake()
    {
        fbBtn.transform.localScale = Vector3.zero;
        fbInfo.transform.localScale = Vector3.zero;
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args){
		WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
		// A flag of 1 shows the bound email with modify-password and switch-account actions. Any
		// other value shows the temporary name with register and login actions.
		if(accmgr.dranenexUser._dranenex_isbind == 1)
		{
			accInfo.Text = string.Format(I18NManager.Instance.GetProp("dranenex.acc.title.email"),accmgr.dranenexUser._dranenex_wsmail);
			btn1.Text = I18NManager.Instance.GetProp("dranenex.acc.title.modifyPwd");
			btn2.Text = I18NManager.Instance.GetProp("dranenex.acc.title.switchAccount");
			
			btn1.SetValueChangedDelegate((IUIObject uiObj) =>{
				WSAccountPanel wSAccountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				wSAccountPanel.OpenModifyPwd();
			});
			
			btn2.SetValueChangedDelegate((IUIObject uiObj) =>{
				WSAccountPanel wSAccountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				wSAccountPanel.OpenSwitchAccount();
			});
			
		}else
		{
			accInfo.Text = string.Format(I18NManager.Instance.GetProp("dranenex.acc.title.tempName"),accmgr.dranenexUser._dranenex_username);
			btn1.Text = I18NManager.Instance.GetProp("dranenex.acc.title.register");
			btn2.Text = I18NManager.Instance.GetProp("dranenex.acc.title.loginAccount");
			
			btn1.SetValueChangedDelegate((IUIObject uiObj) =>{
				WSAccountPanel wSAccountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				wSAccountPanel.OpenRegister();
			});
			
			btn2.SetValueChangedDelegate((IUIObject uiObj) =>{
                WSAccountPanel wSAccountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
                wSAccountPanel.OpenLoginWithCheck(true);
			});
			
		}

		// A scale of zero hides the button without deactivating it, and a scale of one restores it
		// when a later update finds a non-self account.
		if( accmgr.SelfAccount() )
        {
            btn3.transform.localScale = Vector3.zero;
        }
        else
        {
            btn3.transform.localScale = Vector3.one;

			btn3.Text = I18NManager.Instance.GetProp("dranenex.acc.title.loginout");
			
			btn3.SetValueChangedDelegate((IUIObject uiObj) => {
                ConfirmBoxCtrl.Instance.OpenSelf(OnLogout, I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
            });

        }
    }

    //FB注册回调
    void OnBindAccount(int resultType, string code, string message)
    {
        // Results -1 and -2 show the message. A result of 1 saves the Android id file for self
        // accounts and then shows the success tip. Other values do nothing.
        if (resultType == -1 || resultType == -2)
        {
            TipBoxCtrl.Instance.Show(message);
        }
        else if (resultType == 1)
        {
            WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            if (accmgr.SelfAccount())
            {
                DranenexUser.SaveAndroidDranenexId(accmgr.dranenexUser, accmgr.macAddr);
            }
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.fb.bind.ok"), OnTipCallback, null, ChangeUIEventArgs.Empty);
        }
    }

    void OnTipCallback(object sender, ChangeUIEventArgs args)
    {
        WSAccInfoUI wSAccInfoUI = FindObjectOfType(typeof(WSAccInfoUI)) as WSAccInfoUI;
        if (wSAccInfoUI != null)
        {
            wSAccInfoUI.InitItem(null, null);
        }
    }
    //绑定FB 点击
    void OnPressBindFB(IUIObject obj)
    {
    }

	void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
		// Both out flags start as false, so any command other than 1 or 2 reports neither flag as
		// set.
		destoryCallBack = closePanel = false;

        // Command 2 logs out through WSAccMgr and reloads scene 1; command 1 only sets both flags.
        if (callBackCMD == 2)
        {

            destoryCallBack = closePanel = true;
            WSAccMgr accmgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            accmgr.Logout();
            StartCoroutine(Util.LoadScene(1));
        }
        else if (callBackCMD == 1)
        {
            destoryCallBack = closePanel = true;
        }
	}

	protected override void Init (object sender, ChangeUIEventArgs args){
	}

}
