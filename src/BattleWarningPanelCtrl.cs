/*
 * Shows a scrollable list of battle warnings and, when one is confirmed, loads that battle's
 * scene. LoadContent clears the list and calls CreateItem for each warning. CreateItem keeps only
 * warnings whose state is -1 or 3 and gives each row OnConfirmBtnPressed, the shared system time
 * and this panel. Init wires the close button and the bring/dismiss events.
 * SetBattleWarningDataHolderCtrl must be called before CreateItem, or rows are initialised with a
 * null holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleWarningPanelCtrl : AbstractBasePanelCtrl {	
	
	public CustomUIScrollList scroll;
	public UIButton closeBtn;
	public UIButton maskBtn;
	public GameObject selectPrefab;
	
	
	public SpriteText title;
	public SpriteText noContentShow;
	
	private BattleWarningDataHolderCtrl battleWarningDataHolderCtrl;
	
	public void SetBattleWarningDataHolderCtrl (BattleWarningDataHolderCtrl battleWarningDataHolderCtrl) {
		this.battleWarningDataHolderCtrl = battleWarningDataHolderCtrl;
		
	}
	
	// get UIPanelBase
	protected override void Awake() {
		base.Awake();// activate base method.
	}
	
	protected override UIPanelBase GetBasePanel() {
		// Assumes the UIPanelBase sits on the first child of this object.
		return gameObject.transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public void SetClosePressedDelegate(EZValueChangedDelegate del) {
		closeBtn.SetValueChangedDelegate(del);
	}
	
	private void OnClosedBtnPressed (IUIObject uiObj) {
		HidePanel();
	}
	
	public override void Init() {
		// close button onclick
		SetClosePressedDelegate(OnClosedBtnPressed);
		OnPanelCompleteBring+=OnPanelCompleteBring1;
		
		OnPanelCompleteDismiss+= OnPanelCompleteDismiss1;
		
		// set title
		title.Text = I18NManager.Instance.GetProp("battlewarn.title");
		
	}
	
	
	
	private void OnConfirmBtnPressed (IUIObject uiObj) {
		// Data must hold the row's BattleWarningItemCtrl; otherwise the cast yields null and the
		// next line throws.
		BattleWarningItemCtrl curItemCtrl =  (uiObj.Data as BattleWarningItemCtrl);
		BattleWarningItemData itemData = curItemCtrl.BattleWarningItemData;
		BattleManager.battleId = itemData.BattleId;
		BattleManager.battleSvrAddr = itemData.battleSvrAddr;
		Debug.Log(" itemData.MyLeaugeId : " +itemData.MyLeaugeId);
		Debug.Log(" itemData.EnemyLeaugeId : " +itemData.EnemyLeaugeId);
		// An attacking player is returned to the enemy league and a defending one to their own,
		// each only if that league exists.
		if (itemData.IsPlayerAttacker())
		{
			if (itemData.HasEnemyLeague())
			{
				ScopeHolder.attr["league.pvp.need.return.league.id"] = itemData.EnemyLeaugeId;
			}
		}
		else
		{
			if (itemData.HasMyLeague())
			{
				ScopeHolder.attr["league.pvp.need.return.league.id"] = itemData.MyLeaugeId;
			}
		}
		
		StartCoroutine (Util.LoadScene(Util.GetPVP_WAR_INDEXByIndex(curItemCtrl.BattleWarningItemData.SceneId)));
	}
	
	
	
	private void OnPanelCompleteBring1 () {
		// Resets the list to the top each time the panel finishes appearing.
		scroll.ScrollListTo(0);
	}
	
	
	private void OnPanelCompleteDismiss1 () {
		// Rows are destroyed on dismiss, so the list is rebuilt on the next LoadContent.
		scroll.ClearList(true);
		
	}
	
	public GameObject CreateItem(BattleWarningItemData data,int index, long systemTime){
		Debug.Log("data.CheckBattState () : " + data.CheckBattState ());
	// Any other state returns null, and LoadContent skips that warning.
	switch(data.CheckBattState ()){
		case -1:
		case 3:
			// nothing change
			break;
		default:
			return null ;
	}
		
		GameObject obj = UnityEngine.Object.Instantiate (selectPrefab) as GameObject;
		BattleWarningItemCtrl itemCtrl =  obj.GetComponent<BattleWarningItemCtrl>() ;
		
		ChangeUIEventArgs arg =  new ChangeUIEventArgs();
		arg.Data = data;
		arg.SendDelegate = OnConfirmBtnPressed ;
		arg.Attachment = new Dictionary<string, object>();
		arg.Attachment["sysTime"] = systemTime;
		
		arg.Attachment["panel"] = this;
		
		itemCtrl.InitItem (battleWarningDataHolderCtrl, arg);
		return obj;
	}
	
	
	public void LoadContent(object sender, ChangeUIEventArgs args){
		// Clearing first keeps repeated loads from stacking duplicate rows.
		scroll.ClearList(true);
		BattleWarningContentData data = args.Data as BattleWarningContentData;
		
		Debug.Log ("count : " + data.BatWarningDatas.Count);
		// If every warning is filtered out, Count is still non-zero, so the no-content text is
		// cleared while the list stays empty.
		if (data.BatWarningDatas.Count != 0) {
			noContentShow.Text = string.Empty;
			for (int i = 0; i < data.BatWarningDatas.Count; i++) {
			
				GameObject obj=CreateItem (data.BatWarningDatas [i], i,data.SystemTime);
				// if no item , ignore.
				if (obj != null) {
			
					scroll.AddItem (obj);
				}
		
			}
		
			scroll.ScrollListTo (0.00001f);
		
			// The panel opens only when there is data; an empty result leaves it as it is.
			if (!IsShowing) {
				ShowPanel();
			}
		
		}else{
			noContentShow.Text = I18NManager.Instance .GetProp ("battlewarn.nocontentshow");
		}
	}
	
}
