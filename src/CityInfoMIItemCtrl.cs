/// <summary>
/// List item that sets its title from the uc.city.info.pic key in Init; UpdateItem leaves it
/// unchanged.
/// </summary>
public class CityInfoMIItemCtrl : AbstractCommonListItemCtrl
{
	public UIButton logoutBtn;

	public UIButton enterCenterBtn;

	public SpriteText tileText;

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		this.tileText.Text = I18NManager.Instance.GetProp("uc.city.info.pic");
	}

	private void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Commands 2 and 1 both close the box and drop the callback, and 2 also writes a log line;
		// any other command keeps the box open.
		destoryCallBack = (closePanel = false);
		if (callBackCMD == 2)
		{
			destoryCallBack = (closePanel = true);
			UnityEngine.Debug.Log("=========================--wdj");
		}
		else if (callBackCMD == 1)
		{
			destoryCallBack = (closePanel = true);
		}
	}

	private void WdjLogoutBack(bool success, string error)
	{
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
	}
}
