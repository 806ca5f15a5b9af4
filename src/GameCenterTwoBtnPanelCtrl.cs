/*
 * Runs a panel with three buttons: Init wires closeBtn to hide the panel, while the leaBtn and
 * achBtn handlers have empty bodies. Showing and hiding just pass through to the base class.
 */
using UnityEngine;

public class GameCenterTwoBtnPanelCtrl : AbstractBasePanelCtrl {
	public UIButton closeBtn;
	public UIButton achBtn;
	public UIButton leaBtn;

	/// <summary>
	/// The empty override does not call base.Awake, so no setup happens until Init is called.
	/// </summary>
	protected override void Awake()
	{
		
	}
	/// <summary>
	/// 初始化配置
	/// </summary>
	public override void Init ()
	{
		base.Init ();


		closeBtn.SetValueChangedDelegate(OnCloseBtnPress);
		leaBtn.SetValueChangedDelegate(OnLeaBtnPress);
		achBtn.SetValueChangedDelegate(OnAchBtnPress);
	}
	
	/// <summary>
	/// 按下关闭按钮
	/// </summary>
	void OnCloseBtnPress(IUIObject obj)
	{
		HidePanel();
	}

	void OnLeaBtnPress(IUIObject obj)
	{
	
	}

	void OnAchBtnPress(IUIObject obj)
	{

	}
	protected override UIPanelBase GetBasePanel()
	{
		// The panel component must sit on the first child, or this returns null.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	public override void HidePanel ()
	{

		base.HidePanel();
	}

	public override void ShowPanel ()
	{
		base.ShowPanel();
	}
}
