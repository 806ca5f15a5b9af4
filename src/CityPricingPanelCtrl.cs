/*
 * Builds the in-training list from the list reply that ArmyManagerCtrl passes in, and hands each
 * row its countdown, speed-up and cancel handlers through ChangeUIEventArgs. Init has to run
 * before any content arrives, because every handler below goes back through armyManagerCtrl. A
 * finished countdown, a speed-up reply of 5, or a cancel reply asks for the list again, and each
 * new reply rebuilds the rows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The barracks' in-training tab (ArmyManagerCtrl.TAB_IN_TRAINING): lists the running training
/// orders (the 401 reply), each a PricQueueItemCtrl row counting down with speed-up and cancel; a
/// row whose time is up asks for the list again, which counts the trained troops.
/// </summary>
public class CityPricingPanelCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle;
	public GameObject pricItemPrefab;
	public CustomUIScrollList scrollList;
	public SpriteText noPricQueue;

	private ArmyManagerCtrl armyManagerCtrl;

	public override void Init()
	{
		base.Init();
		// This stays null if the owning manager is not an ArmyManagerCtrl.
		armyManagerCtrl = ManagerPanelCtrl as ArmyManagerCtrl;
		mailPanelTitle.Text = I18NManager.Instance.GetProp("army.manager.panel.1.title");
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{
	}

	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		switch (args.Id)
		{
		case ArmyManagerCtrl.CMD_LOAD_PRIC_LIST:
			List<CityCampArmy> queue = args.Data as List<CityCampArmy>;
			// The list is cleared first, so each reply replaces the rows instead of adding to
			// them.
			scrollList.ClearList(true);
			// An empty queue shows the no-queue text; otherwise the text is blanked.
			noPricQueue.Text = queue.Count == 0 ? I18NManager.Instance.GetProp("army.pric.noqueue") : string.Empty;
			for (int i = 0; i < queue.Count; i++)
			{
				scrollList.AddItem(CreateItem(queue[i]));
			}
			scrollList.RepositionItems();
			break;
		case ArmyManagerCtrl.CMD_CANCEL_ARMY_BUILD:
			armyManagerCtrl.SendLoadPricList(false, true);
			break;
		}
	}

	private GameObject CreateItem(CityCampArmy campArmy)
	{
		GameObject itemGO = Instantiate(pricItemPrefab) as GameObject;
		// The row's name is built from the order id, so order 42 gives "pric-42".
		itemGO.name = "pric-" + campArmy.Id;
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = campArmy;
		arg.SendDelegate = new Util.UIEventHandler(OnTimerTaskEnd);
		arg.Attachment = new Dictionary<string, object>();
		arg.Attachment["speedUpEvent"] = new EZValueChangedDelegate(OnSpeedupPress);
		arg.Attachment["cancel"] = new EZValueChangedDelegate(OnCancelBtnPressed);
		itemGO.GetComponent<PricQueueItemCtrl>().InitItem(this, arg);
		return itemGO;
	}

	private void OnTimerTaskEnd(object sender, ChangeUIEventArgs args)
	{
		// The reload runs only while this tab is active in the hierarchy.
		if (gameObject.activeInHierarchy)
		{
			UserManager.Instance.SendLoadCityResource(false);
			armyManagerCtrl.SendLoadPricList(false, true);
		}
	}

	private void OnCancelBtnPressed(IUIObject obj)
	{
		PricQueueItemCtrl ctrl = (obj as IEZDragDrop).Data as PricQueueItemCtrl;
		ChangeUIEventArgs arg = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("disp.queue.cancel.comfirm"), null, null);
		// DispInfo goes in as the attribute, and the confirm box passes it back as attr, which is
		// why attr.Data is read as CityCampArmy below.
		ConfirmBoxCtrl.Instance.OpenSelf(this, OnConfirmBoxCallBack, new ChangeUIEventArgs(ctrl.DispInfo), arg);
	}

	public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Command 1 (no) and 2 (yes) drop the binding and close the box; command 3 arrives after
		// the box has already closed and its binding is cleared.
		closePanel = destoryCallBack = callBackCMD != 3;
		if (callBackCMD == 2)
		{
			CityCampArmy cancelInfo = attr.Data as CityCampArmy;
			armyManagerCtrl.SendLoadCancelFunction(SpeedUpData.ACCELERATE_TYPE_ARMY, cancelInfo.Id, (int)SysFunctionTab.CONST_FUNCTION_TYPE_TRAIN_OR_IMPROVE);
		}
	}

	private void OnSpeedupPress(IUIObject obj)
	{
		PricQueueItemCtrl ctrl = (obj as IEZDragDrop).Data as PricQueueItemCtrl;
		ChangeUIEventArgs speedAttr = SpeedUpPanelCtrl.CreateArgs(SpeedUpData.ACCELERATE_TYPE_ARMY, ctrl.DispInfo.Id);
		ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>().OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), speedAttr);
	}

	public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Commands 5 and 8 close the speed-up panel, and only 5 also reloads the resources and the
		// list.
		closePanel = destoryCallBack = callBackCMD == 5 || callBackCMD == 8;
		if (callBackCMD == 5)
		{
			UserManager.Instance.SendLoadCityResource(false);
			armyManagerCtrl.SendLoadPricList(false, true);
		}
	}
}
