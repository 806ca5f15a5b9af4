/*
 * Sets up two account buttons from the TWMManager user state each time the item updates. A bound
 * account gets only a switch-account button, and an unbound one gets register and log-in buttons.
 * Then, if the account is not selfAcc, the second button becomes a logout button that confirms
 * through ConfirmBoxCtrl. Each handler sets TWMManager.loginCallback before it opens the dialog,
 * so the result reaches the matching handler.
 */
using System;
using UnityEngine;

public class CityInfoTWMItemCtrl : AbstractCommonListItemCtrl
{
	public UIButton btn1;

	public UIButton btn2;

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
		// The manager is looked up on every update, and the closures below capture this instance.
		TWMManager twmMgr = UnityEngine.Object.FindObjectOfType(typeof(TWMManager)) as TWMManager;
		if (twmMgr.user.isbind)
		{
			this.btn1.transform.localScale = Vector3.one;
			this.btn2.transform.localScale = Vector3.zero;
			this.btn1.Text = I18NManager.Instance.GetProp("dranenex.acc.title.switchAccount");
			this.btn1.SetValueChangedDelegate(delegate (IUIObject uiObj)
			{
				twmMgr.loginCallback = new Action<bool, string>(twmMgr.OnSwitchAcc);
				twmMgr.OpenLogin();
			});
		}
		else
		{
			this.btn1.transform.localScale = Vector3.one;
			this.btn2.transform.localScale = Vector3.one;
			this.btn1.Text = I18NManager.Instance.GetProp("dranenex.acc.title.register");
			this.btn2.Text = I18NManager.Instance.GetProp("dranenex.acc.title.loginAccount");
			this.btn1.SetValueChangedDelegate(delegate (IUIObject uiObj)
			{
				twmMgr.loginCallback = new Action<bool, string>(twmMgr.OnRegister);
				twmMgr.OpenRegister();
			});
			this.btn2.SetValueChangedDelegate(delegate (IUIObject uiObj)
			{
				twmMgr.loginCallback = new Action<bool, string>(twmMgr.OnSwitchAcc);
				twmMgr.OpenLogin();
			});
		}
		// This runs after either branch, so for a bound account btn2 is shown again and given the
		// logout prompt.
		if (!twmMgr.user.selfAcc)
		{
			this.btn2.transform.localScale = Vector3.one;
			this.btn2.Text = I18NManager.Instance.GetProp("dranenex.acc.title.loginout");
			this.btn2.SetValueChangedDelegate(delegate (IUIObject uiObj)
			{
				ConfirmBoxCtrl.Instance.OpenSelf(new Util.ChangeUIEventCallBack(this.OnLogout), I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
			});
		}
	}

	private void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		destoryCallBack = (closePanel = false);
		if (callBackCMD == 2)
		{
			destoryCallBack = (closePanel = true);
			// After logging out, the login dialog opens again with OnSwitchAcc as its result
			// handler.
			TWMManager twmManager = UnityEngine.Object.FindObjectOfType(typeof(TWMManager)) as TWMManager;
			twmManager.Logout();
			twmManager.loginCallback = new Action<bool, string>(twmManager.OnSwitchAcc);
			twmManager.OpenLogin(false);
		}
		else if (callBackCMD == 1)
		{
			destoryCallBack = (closePanel = true);
		}
	}

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
	}
}
