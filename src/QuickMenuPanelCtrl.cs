/*
 * Quick-access menu whose four buttons open the shop, mission, lottery and sign-in panels. Init
 * sets their localized labels and attaches the click handlers, so it must run before the buttons
 * are used.
 */
using UnityEngine;

public class QuickMenuPanelCtrl : AbstractBasePanelCtrl
{
    public UIButton missionQuickBtn;
    public UIButton shopQuickBtn;
    public UIButton lotteryBtn;
    public UIButton signinBtn;

    public static QuickMenuPanelCtrl Instance()
    {
        // Searches the scene on every call and returns null when no instance exists.
        return FindObjectOfType(typeof(QuickMenuPanelCtrl)) as QuickMenuPanelCtrl;
    }



    protected override void Awake()
    {
        base.Awake();
    }

    public override void Init()
    {
        base.Init();

        shopQuickBtn.Text = I18NManager.Instance.GetProp("toolbar.11.txt");
        missionQuickBtn.Text = I18NManager.Instance.GetProp("toolbar.12.txt");
        lotteryBtn.Text = I18NManager.Instance.GetProp("toolbar.14.txt");
		signinBtn.Text = I18NManager.Instance.GetProp("toolbar.16.txt");

		//商城
		shopQuickBtn.SetValueChangedDelegate((IUIObject uiObj) => 
		{
            // When the shop is not open yet, a click sound and a tip are shown instead of the
            // panel.
            if (!GameManager.GetInstance().IsShowShop)
            {//尚未開放
                SoundManager.Instance.PlayButtonClick(audio);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("city.upgrade.cash.no.open"));
                return;
            }
			// Presses during a shop panel transition are ignored, without a click sound.
			if (ShopManagerPanelCtrl.Instance().StartAnyTransition)
			{
				return;
			}
			SoundManager.Instance.PlayButtonClick(audio);
            ShopManagerPanelCtrl.Instance().OpenSelf(0);
        });
		//任務
		missionQuickBtn.SetValueChangedDelegate((IUIObject uiObj) => 
		{
			ResourceLoader.Instance.GetObjectOf<MissionManagerPanelCtrl>().OpenSelf(0);
		});
		//宝箱按钮
		lotteryBtn.SetValueChangedDelegate((IUIObject uiObj) =>
        {
            ResourceLoader.Instance.GetObjectOf<LotteryExPanelCtrl>().OpenSelf();
        });
		//签到按钮
		signinBtn.SetValueChangedDelegate((IUIObject uiObj) =>
		{
			ResourceLoader.Instance.GetObjectOf<SigninPanelCtrl>().OpenSelf();
		});
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }


    public override void HidePanel()
    {
        base.HidePanel();
    }

}
