/*
 * Drives the redeem-code tab. Committing text in the code field copies it into the field and
 * enables the redeem button. Pressing the button sends the current text with the player's city id
 * through the manager's RedeemGoodsByRedeemCode. The manager shows the result itself, so
 * LoadContent and UpdateContent have nothing to do.
 */
using UnityEngine;

public class ShopRedeemTabCtrl : AbstractTabPanelCtrl
{
	
	public SpriteText mainPanelTitle;
	
	private ShopManagerPanelCtrl shopManagerPanelCtrl;
	
	#region uikeyboard
	
	public UIButton redeemBtn;
	public UITextField redeemCodeTF;
	
	public SpriteText picLineName;
	
	#endregion
	
	
	
	protected override void  Awake ()
	{
		base.Awake();
		shopManagerPanelCtrl = ManagerPanelCtrl as ShopManagerPanelCtrl; 
	}
	
	public override void Init ()
	{
		base.Init();
		mainPanelTitle.Text = I18NManager.Instance.GetProp("shop.panel.3.title");
		picLineName.text = I18NManager.Instance.GetProp("redeem.content.redeemcode");
		redeemBtn.SetValueChangedDelegate(OnRedeemBtnPressed);
		redeemCodeTF.SetCommitDelegate(OnRedeemCodeTFCommit);
	}
	
	
	public void OnRedeemCodeTFCommit(IKeyFocusable control)
	{
		string inputStr = control.Content;
		// The button handler reads redeemCodeTF.text, so the committed content is written back
		// there.
		redeemCodeTF.text=inputStr;
		SetInputRedeemCodeBtnEnable();
		Debug.Log("OnRedeemCodeTFCommit --- invoked...");
	}
	
	//输入兑换码后设兑换按钮可以用
	public void SetInputRedeemCodeBtnEnable(){
		redeemBtn.controlIsEnabled = true;
	}
	
	public void OnRedeemBtnPressed(IUIObject obj){
		// Sends whatever text the field holds when the button is pressed.
		shopManagerPanelCtrl.RedeemGoodsByRedeemCode(UserManager.Instance.playerInfo.CityId,redeemCodeTF.text);
		Debug.Log("OnRedeemBtnPressed invoked.......");
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	
}
