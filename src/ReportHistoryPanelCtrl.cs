/// <summary>
/// Battle report history window, opened from the city and league toolbars with ShowPanel and
/// preloaded by CityManager. Its back button hides it again.
/// </summary>
public class ReportHistoryPanelCtrl : AbstractBasePanelCtrl {

	public UIPanelBase contentPanel;

	public UIButton backBtn;

	public override void Init() {
		base.Init();
		backBtn.SetValueChangedDelegate(OnBackBtnPressed);
	}

	private void OnBackBtnPressed(IUIObject uiObj) {
		HidePanel();
	}

	protected override UIPanelBase GetBasePanel() {
		return contentPanel;
	}
}
