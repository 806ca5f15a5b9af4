/*
 * Change-password form that checks the email, the old and new password formats, and that the
 * retyped new password matches, before calling WSAccMgr.ModifPasswold. On success a tip is shown.
 * When that tip closes, the account info view is refreshed and the panel is dismissed.
 */
using UnityEngine;

public class WSModifyPwdUI : MonoBehaviour {
	public SpriteText email;
	public UITextField oldPassword;
	public UITextField newPassword;
	public UITextField retypePassword;
	public UIButton btnModify;
	public UIButton btnCancel;
	
	private WSAccountPanel panelManager;
	
	void Start () {
		btnCancel.SetValueChangedDelegate(OnPressCancel);
		btnModify.SetValueChangedDelegate(OnPressModify);
		panelManager = transform.parent.GetComponent<WSAccountPanel>();
	}
	
	public void Init(){
		// Init blanks the email. WSAccountPanel.OpenModifyPwd sets it after calling Init, so that
		// order must be kept.
		email.Text= string.Empty;
		oldPassword.Text = string.Empty;
		newPassword.Text = string.Empty;
		retypePassword.Text = string.Empty;
	}
	
	private void OnPressModify(IUIObject obj){
		if(string.IsNullOrEmpty(email.Text.Trim())
			||!DranenexUser.VerifyEmail(email.Text.Trim())){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
			return ;
		}
		
		if(string.IsNullOrEmpty(oldPassword.Text.Trim())
			||!DranenexUser.VerifyPasswold(oldPassword.Text.Trim())){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
			return ;
		}
		if(string.IsNullOrEmpty(newPassword.Text.Trim())
			||!DranenexUser.VerifyPasswold(newPassword.Text.Trim())){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
			return ;
		}
		// Both values are trimmed before comparing, so extra spaces around either password do not
		// count as a mismatch.
		if(newPassword.Text.Trim() != retypePassword.Text.Trim()){
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.retype.invalid"));	
			return ;
		}
		
		WSAccMgr accountMgr = (WSAccMgr)UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr));
		
		accountMgr.OnModifPasswold = OnModifPasswold;
		
		accountMgr.ModifPasswold(email.Text.Trim(),
			oldPassword.Text.Trim(),newPassword.Text.Trim());

	}
	
	private void OnModifPasswold(int resultType, string code, string message){
		// Result types -1 and -2 are failures, and the form stays open with its fields intact.
		if(resultType == -1 || resultType == -2){
		    TipBoxCtrl.Instance.Show(message);
			return ;
		}

		
		if(resultType == 1){
			TipBoxCtrl.Instance.Show(
				I18NManager.Instance.GetProp("dranenex.acc.modifPwd.ok"),OnTipCallback,null,ChangeUIEventArgs.Empty);
		}
		
	}
	
	private void OnTipCallback(object sender, ChangeUIEventArgs args){
		WSAccInfoUI accountInfoUI = (WSAccInfoUI)UnityEngine.Object.FindObjectOfType(typeof(WSAccInfoUI));
		// The account info view is reloaded with null arguments before the panel is dismissed.
		accountInfoUI.InitItem(null,null);
		panelManager.Dismiss();
	}
	
	private void OnPressCancel(IUIObject obj){
		panelManager.Dismiss();
	}
	
}
