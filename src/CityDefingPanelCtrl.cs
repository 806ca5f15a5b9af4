/*
 * Lists CityCampArmy queue entries in a scroll list, one row per entry, and handles each row's
 * speed-up button, cancel button and countdown end. UpdateContent with Id 401 rebuilds the rows.
 * CreateItem hands every row its entry plus three callbacks that route back into this panel. The
 * countdown end, a finished speed-up and Id 1401 each ask the WallManagerCtrl for a fresh list, so
 * Init must set that reference before any of these paths run. LateUpdate lays the list out once
 * after each rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityDefingPanelCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle ;
	public GameObject defingItemPrefab;
	public CustomUIScrollList scrollList;
	/// <summary>
	/// Holds the last list received with Id 401 and is cleared and dropped when the tab closes, so
	/// null and empty both mean there is nothing to show.
	/// </summary>
	List<CityCampArmy> queue;
	public SpriteText noDefingQueue;
	public SpriteText picDefingTitle;
	
	private WallManagerCtrl wallManagerCtrl ; 
	/// <summary>
	/// Starts true so the first LateUpdate lays out the list, and is set true again after every
	/// rebuild.
	/// </summary>
	private bool firstRun = true;
	
	protected override void LoadContent (object sender,ChangeUIEventArgs args)
	{
	}
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch(args.Id){
		case 401:
			// The as cast leaves queue null when Data is not a List<CityCampArmy>, and
			// HasDefingQueue treats that like an empty queue.
			queue = args.Data as List<CityCampArmy>;
			// Old rows are removed before new ones are added, so repeated 401 updates do not stack
			// rows.
			scrollList.ClearList(true);
			if(!HasDefingQueue())
			{
				noDefingQueue.Text = I18NManager.Instance.GetProp("wall.defing.noqueue");
			}
			else
			{
				noDefingQueue.Text = string.Empty ;
				for(int i = 0 ; i < queue.Count ; i++)
				{
					GameObject itemGO = CreateItem(i,queue[i]);
					scrollList.AddItem(itemGO);
				}
			}
			firstRun = true;
			break;
		case 402:
			break;
		case 1401:
			wallManagerCtrl.SendLoadWallProduceList(UserManager.Instance.playerInfo.CityId);
			break;
		}	
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Init()
	{
		base.Init();
		mailPanelTitle.Text = I18NManager.Instance.GetProp("wall.panel.1.title");
		wallManagerCtrl = ManagerPanelCtrl as WallManagerCtrl ; 
		picDefingTitle.Text = I18NManager.Instance.GetProp("wall.defing.pic.pric");
	}
	
	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed ();
		if(queue!=null)
		{
			queue.Clear();
		}
		queue = null;
	}
	
	private bool HasDefingQueue()
	{
		if(queue == null)
		{
			return false;
		}
		if(queue.Count == 0)
		{
			return false;
		}
		return true;
	}
	
	private GameObject CreateItem(int index , CityCampArmy campArmy)
	{
		GameObject itemGO = GameObject.Instantiate(defingItemPrefab) as GameObject;
		// Appends the entry Id to the clone's name, so the row for entry 42 ends in "-42" and rows
		// can be told apart in the hierarchy.
		itemGO.name = itemGO.name +"-"+campArmy.Id;
		DefingQueueItemCtrl ctrl = itemGO.GetComponent<DefingQueueItemCtrl>();
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = campArmy;
		arg.Id = index ;
		arg.SendDelegate = new Util.UIEventHandler(OnTimerTaskEnd);
		// DefingQueueItemCtrl.Init looks the handlers up by the keys "speedUpEvent" and "cancel",
		// so these strings must match there.
		arg.Attachment = new Dictionary<string, object>();
		arg.Attachment["speedUpEvent"] = new EZValueChangedDelegate(OnSpeedupPress);
		arg.Attachment["cancel"] = new EZValueChangedDelegate(OnCancelBtnPressed);
		ctrl.InitItem(this,arg);
		return itemGO;
	}
	
	private void OnTimerTaskEnd(object sender , ChangeUIEventArgs args)
	{
		// A row can finish its countdown while the panel is hidden, so the reload is requested
		// only while this panel's object is active.
		if(this.gameObject.active)
		{
			wallManagerCtrl.SendLoadWallProduceList(UserManager.Instance.playerInfo.CityId);
		}
	}
	
	private void OnCancelBtnPressed(IUIObject obj)
	{
		// The button's Data was set to its row in DefingQueueItemCtrl.Init, which is how the
		// pressed row is found.
		DefingQueueItemCtrl ctrl = (obj as IEZDragDrop).Data as DefingQueueItemCtrl;
		ConfirmBoxCtrl confirmBox = ConfirmBoxCtrl.Instance;
		ChangeUIEventArgs arg = ConfirmBoxCtrl.CreateSelfArgs(null , I18NManager.Instance.GetProp("disp.queue.cancel.comfirm") , null,null);
		confirmBox.OpenSelf(this , new Util.ChangeUIEventCallBack(OnConfirmBoxCallBack) ,new ChangeUIEventArgs(ctrl.dispInfo) , arg);
	}
		
	public void OnConfirmBoxCallBack(int callBackCMD, 
									 System.Object sender, 
									 ChangeUIEventArgs args,  
									 out bool destoryCallBack, 
									 out bool closePanel, 
									 ChangeUIEventArgs attr)
	{
		// Out parameters must be assigned on every path, so by default the confirm box stays open
		// and the callback is kept.
		closePanel = destoryCallBack = false;
		switch(callBackCMD)
		{
		case 3:
			
			break;
		// Command 2 sends the cancel request for the army carried in attr.Data and closes the box.
		// Command 1 only closes it, and any other command leaves it open.
		case 2:
			CityCampArmy cancelInfo = attr.Data as CityCampArmy;
			wallManagerCtrl.SendLoadCancelFunction(3, cancelInfo.Id, 2);
			closePanel = destoryCallBack = true ;
			break;
		case 1:
			closePanel = destoryCallBack = true ;
			break;
		}
	}
	
	private void OnSpeedupPress(IUIObject obj)
	{
		DefingQueueItemCtrl ctrl = (obj as IEZDragDrop).Data as DefingQueueItemCtrl;
		CityCampArmy speedUpArmy = ctrl.dispInfo;
		// An entry whose acceleration was already used gets a tip instead of the speed-up panel.
		if(speedUpArmy.HasAccUsed())
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("wall.defing.queue.speed.once"));
		}
		else
		{
			ChangeUIEventArgs speedAttr = SpeedUpPanelCtrl.CreateArgs(3,speedUpArmy.Id);
			SpeedUpPanelCtrl instance = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
			instance.OpenSelf(this, new Util.ChangeUIEventCallBack(SpeedUpCallback) , new ChangeUIEventArgs() , speedAttr);
		}
	}
	
	public void SpeedUpCallback(int callBackCMD, System.Object sender, ChangeUIEventArgs args,  out bool destoryCallBack,  out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		switch(callBackCMD)
		{
		// Command 5 reloads city resources and the queue so the rows show new finish times.
		// Command 8 hides the whole manager panel, and every other command keeps the speed-up
		// panel open.
		case 5:
			UserManager.Instance.SendLoadCityResource(false);
			wallManagerCtrl.SendLoadWallProduceList(UserManager.Instance.playerInfo.CityId);
			closePanel = destoryCallBack = true;
			break;
		case 8:
			managerPanelCtrl.HidePanel();
			closePanel = destoryCallBack = true ;
			break;
		case 6:
			break;
		case 7:
			break;
		case 1:
		case 2:
		case 3:
		case 4:
			break;
		}
	}
	
	private void LateUpdate()
	{
		if(firstRun)
		{
			BugScrollInit();
			firstRun=false;
		}
	}
	
	public void BugScrollInit()
	{
		scrollList.RepositionItems();
		scrollList.ScrollListTo(0.001f);
	}
}
