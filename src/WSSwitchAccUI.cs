/*
 * Switch-account form that runs the login checks and then calls CheckTicket in mode 2. On success
 * it prepares SendBindEmail, records the self-account flag, deletes the file at the login data
 * path, saves the new user to PlayerPrefs, stores or converts the Android id, sends an email
 * request and loads scene 1. Failures clear the password and show the manager's message.
 */
using UnityEngine;
using System;

public class WSSwitchAccUI : MonoBehaviour {

	public UITextField email;
	public UITextField password;
	public UIButton btnBack;
	public UIButton btnLogin;
	public UIButton btnForgetPwd;
	public CustomUIToggle rememberPwd;
	public UIButton rememberPwdMask;
	
	public UIButton fbBtn;
	
	private WSAccountPanel panelManager;
	
	void Awake () {
	    fbBtn.transform.localScale = Vector3.zero;	
	}
	
	void Start () {
		btnBack.SetValueChangedDelegate(OnPressBack);
		btnLogin.SetValueChangedDelegate(OnPressLogin);
		btnForgetPwd.SetValueChangedDelegate(OnPressForgetPwd);
		rememberPwdMask.SetValueChangedDelegate(OnPressRememberPwd);
		panelManager = transform.parent.GetComponent<WSAccountPanel>();
	}
	
	public void Init(){
		email.Text = string.Empty;
		password.Text = string.Empty;
		// Unlike the login form, both email and password are cleared, and the toggle resets to
		// state 0, which means remember the password.
		rememberPwd.SetToggleState(0,true);
	}
	
	private void OnPressBack(IUIObject obj){
		panelManager.Dismiss();
	}
	
	private void OnPressLogin(IUIObject obj){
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
		
		WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
		
		accountMgr.OnCheckTicket = OnCheckTicket;
		
		// Mode 2 marks this call as an account switch. The callback is set just before the call.
		accountMgr.CheckTicket(2,
		 email.Text.Trim(),password.Text.Trim(),true,IsAutoSavePassword());
		
	}
	
	private void OnCheckTicket(int resultType, string code, string message){
		if(resultType == -1 || resultType == -2){
			password.Text = string.Empty;
		    TipBoxCtrl.Instance.Show(message);
			return ;
		}
		
		Debug.Log("get it aa "+resultType);
		
		if(resultType == 1){
			
			// init runs before SendEmailAd further down.
			SendBindEmail.Instance().init();
			WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
				
			if(accountMgr.SelfAccount()){
				accountMgr.dranenexUser._dranenex_SelfAccount = 1 ;
			}else{
				accountMgr.dranenexUser._dranenex_SelfAccount = 0 ;
			}
			
			// The stored login data is deleted before the new user is saved, so data from the
			// previous account is removed.
			string temp = accountMgr.GetLoginDataPath();
				DranenexUser.DeleteDranenexUserXX (temp);
			
			DranenexUser.SaveDranenexUserToPlayerPrefs(accountMgr.dranenexUser);
			
			// The Android id is written with the MAC address when absent. When the stored id is
			// old-format and has the same account id, it is saved again with an empty string.
			if(!DranenexUser.ExistsAndroidDranenexId()){
			  DranenexUser.SaveAndroidDranenexId(accountMgr.dranenexUser,accountMgr.macAddr);
			}else if(DranenexUser.isOldEditionAndroidDranenexId()){
				//old edition stoned ! convert data .
				DranenexUser oldWU = DranenexUser.LoadAndroidDranenexId(string.Empty);
				if(oldWU != null && accountMgr.dranenexUser._dranenex_id == oldWU._dranenex_id){
					DranenexUser.SaveAndroidDranenexId(accountMgr.dranenexUser,string.Empty);
				}
			}
			// The trimmed email from this form is sent with the value 1 before the panel closes
			// and scene 1 loads.
			SendBindEmail.Instance().SendEmailAd(email.Text.Trim(),1);
			panelManager.Dismiss();
			
			StartCoroutine(Util.LoadScene(1));
		}
	}
	
	private void OnPressForgetPwd(IUIObject obj){
		WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
		
		accountMgr.ResetPasswold();
	}
	
	public bool IsAutoSavePassword(){
		return rememberPwd.StateNum == 0;
	}
	
	private void OnPressRememberPwd(IUIObject obj){
		rememberPwd.SetToggleState(rememberPwd.StateNum + 1, true);
	}
	
	private void OnPressFB(IUIObject obj){
	}
}
