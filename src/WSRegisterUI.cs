/*
 * Registration form that checks the email format, the password format and the retyped match before
 * calling WSAccMgr.Register. On success it stores the email on the current user and saves the
 * Android id when the account is a self account. It then shows a tip whose callback refreshes any
 * account info view and dismisses the panel. The owning WSAccountPanel comes from the parent
 * transform.
 */
using UnityEngine;

public class WSRegisterUI : MonoBehaviour {
	public UITextField email;
	public UITextField password;
	public UITextField retypePassword;
	public UIButton btnCancel;
	public UIButton btnRegister;
	
	private WSAccountPanel panelManager;
	
	void Start () {
		btnCancel.SetValueChangedDelegate(OnPressCancel);
		btnRegister.SetValueChangedDelegate(OnPressRegister);
		panelManager = transform.parent.GetComponent<WSAccountPanel>();
	}
	
	public void Init(){
		email.Text = string.Empty;
		password.Text = string.Empty;
		retypePassword.Text = string.Empty;
	}
	
	private void OnPressRegister(IUIObject obj){
		if(string.IsNullOrEmpty(email.Text.Trim())
			||!DranenexUser.VerifyEmail(email.Text.Trim())){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
			return ;
		}
		
		if(string.IsNullOrEmpty(password.Text.Trim())
			||!DranenexUser.VerifyPasswold(password.Text.Trim())){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
			return ;
		}
		
		// The retype check runs only after the password itself has passed validation.
		if(password.Text.Trim() != retypePassword.Text.Trim()){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.retype.invalid"));	
			return ;
		}
		
		WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
		
		accountMgr.OnRegister = OnRegister;
		
		// OnRegister is assigned first so the result reaches this form. The third argument is
		// passed as null.
		accountMgr.Register(email.Text.Trim(),password.Text.Trim(),null);

	}
	
	private void OnRegister(int resultType, string code, string message){
		if(resultType == -1 || resultType == -2){
		    TipBoxCtrl.Instance.Show(message);
			return ;
		}

		
		if(resultType == 1){
			WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
			// The trimmed email is written onto the user before the Android id save, so the saved
			// record carries it.
			accountMgr.dranenexUser._dranenex_wsmail = email.Text.Trim();
			if(accountMgr.SelfAccount()){
				DranenexUser.SaveAndroidDranenexId(accountMgr.dranenexUser,accountMgr.macAddr);
			}
			TipBoxCtrl.Instance.Show(
				I18NManager.Instance.GetProp("dranenex.acc.register.ok"),OnTipCallback,null,ChangeUIEventArgs.Empty);
		}
		
	}
	
	private void OnTipCallback(object sender, ChangeUIEventArgs args){
		WSAccInfoUI accountInfoUI = (WSAccInfoUI)UnityEngine.Object.FindObjectOfType(typeof(WSAccInfoUI));
		// The account info view may not exist, so it is refreshed only when one is found.
		if(accountInfoUI != null){
		   accountInfoUI.InitItem(null,null);
		}
				panelManager.Dismiss();
	}	
	
	private void OnPressCancel(IUIObject obj){
		panelManager.Dismiss();
	}
}
