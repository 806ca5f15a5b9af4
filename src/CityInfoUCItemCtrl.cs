/// <summary>
/// List item with localized logout, center and title texts. The logout button opens a confirmation
/// box, and command 2 from that box reloads scene 1 through a coroutine run on this item.
/// </summary>
public class CityInfoUCItemCtrl : AbstractCommonListItemCtrl
{
	public UIButton logoutBtn;

	public UIButton enterCenterBtn;

	public SpriteText tileText;

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		this.logoutBtn.Text = I18NManager.Instance.GetProp("uc.city.info.btn.logout");
		this.enterCenterBtn.Text = I18NManager.Instance.GetProp("uc.city.info.btn.center");
		this.tileText.Text = I18NManager.Instance.GetProp("uc.city.info.pic");
		this.logoutBtn.SetValueChangedDelegate(delegate (IUIObject uiObj)
		{
			ConfirmBoxCtrl.Instance.OpenSelf(new Util.ChangeUIEventCallBack(this.OnLogout), I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
		});
	}

	private void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		destoryCallBack = (closePanel = false);
		// Command 1 only closes the box, and any command other than 1 or 2 leaves it open with its
		// callback kept.
		if (callBackCMD == 2)
		{
			destoryCallBack = (closePanel = true);
			base.StartCoroutine(Util.LoadScene(1));
		}
		else if (callBackCMD == 1)
		{
			destoryCallBack = (closePanel = true);
		}
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
	}
}
