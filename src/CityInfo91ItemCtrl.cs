/*
 * List item for DuoKu account actions. The center button opens DuoKu account management, and the
 * logout button asks for confirmation before calling DuoKuPlugin.Logout; the plugin's logout reply
 * then reloads scene 1.
 */
using System;
using UnityEngine;

public class CityInfo91ItemCtrl : AbstractCommonListItemCtrl
{
	public UIButton center91Btn;

	public UIButton logoutBtn;

	public SpriteText picTitle;

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		this.center91Btn.Text = I18NManager.Instance.GetProp("91.city.info.btn.center");
		this.logoutBtn.Text = I18NManager.Instance.GetProp("91.city.info.btn.logout");
		this.picTitle.Text = I18NManager.Instance.GetProp("91.city.info.pic");
		// DuoKuPlugin clears OnLogoutBack after calling it once, so Init arms it again, and the
		// native logout reply ends here.
		DuoKuPlugin.Instance().OnLogoutBack = new Action(this.OnLogoutBack);
		// This replaces the label set above, so the duoku.account.center text is the one shown.
		this.center91Btn.Text = I18NManager.Instance.GetProp("duoku.account.center");
		this.center91Btn.SetValueChangedDelegate(delegate (IUIObject uiObj)
		{
			DuoKuPlugin.Instance().AccountManage();
		});
		this.logoutBtn.SetValueChangedDelegate(delegate (IUIObject uiObj)
		{
			ConfirmBoxCtrl.Instance.OpenSelf(new Util.ChangeUIEventCallBack(this.OnLogout), I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
		});
	}

	private void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Only command 2 starts the logout and command 1 just closes the box; any other command
		// leaves both flags false.
		destoryCallBack = (closePanel = false);
		if (callBackCMD == 2)
		{
			destoryCallBack = (closePanel = true);
			DuoKuPlugin.Instance().Logout();
		}
		else if (callBackCMD == 1)
		{
			destoryCallBack = (closePanel = true);
		}
	}

	private void OnLogoutBack()
	{
		base.StartCoroutine(Util.LoadScene(1));
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
	}
}
