/*
 * Shows the player's current and maximum action points in a text label, and opens a goods purchase
 * panel when either of its two buttons is pressed. Init wires both buttons to one handler. The
 * label is refreshed whenever a caller's resource-change event fires, once
 * RegisterCityResourceChanged has added OnCityResourceChanged to that event. When the purchase
 * panel reports command 5, city resources are requested again and the panel is told to close and
 * drop the callback.
 */
using UnityEngine;

public class ActionPointTipPanelCtrl : AbstractBasePanelCtrl {
	
	public SpriteText apText;
	public UIButton	addApBtn;
	public UIButton backgroundApBtn;
	
	public static ActionPointTipPanelCtrl Instance ()
	{
		// Searches the scene on every call and returns null when no such panel exists.
		return FindObjectOfType(typeof(ActionPointTipPanelCtrl)) as ActionPointTipPanelCtrl;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Init(){
		base.Init();
		addApBtn.SetValueChangedDelegate(OnAddApBtnPressed);
		backgroundApBtn.SetValueChangedDelegate(OnAddApBtnPressed);
	}
	
	protected override UIPanelBase GetBasePanel(){
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	/// <summary>
	/// The delegate is passed by reference, so the handler is added to the caller's event.
	/// </summary>
	public void RegisterCityResourceChanged(ref Util.UIEventHandler resourceChangeDelegate){
		resourceChangeDelegate += new Util.UIEventHandler(OnCityResourceChanged);
	}
	
	public void OnCityResourceChanged ( object sender, ChangeUIEventArgs args ) {
		// args.Data is expected to be a CityResourceData; any other payload makes the cast yield
		// null.
		CityResourceData resourceData = args.Data as CityResourceData;
		UpdateSelf(resourceData.ActPoint, resourceData.MaxActPoint);
	}
	
	public void UpdateSelf(int curAp, int maxAp){
		apText.Text = string.Format(I18NManager.Instance.GetProp("action.point.format"), curAp, maxAp);
	}
	
	public override void ShowPanel ()
	{
		base.ShowPanel ();
	}
	
	public override void HidePanel ()
	{
		base.HidePanel ();
	}
	
	private void OnAddApBtnPressed(IUIObject obj){
		GoodsNetManagerCtrl.Instance().OpenSelf(this, OnAPCallback, new ChangeUIEventArgs(), 11);
	}
	
	void OnAPCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr){
		// Both out flags start false, so commands 1 to 4 and any unlisted command keep the
		// purchase panel open and the callback registered.
		closePanel = destoryCallBack = false;
		
		switch(callBackCMD){
		case 5 :
			UserManager.Instance.SendLoadCityResource(false);
	    	closePanel = destoryCallBack = true;
			break;
		case 1 :
		case 2 : 
		case 3 : 
		case 4 : 
			break;
		}
	}
}
