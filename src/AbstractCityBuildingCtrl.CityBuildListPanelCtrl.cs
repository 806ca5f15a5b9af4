/*
 * Side panel listing buildings under upgrade. InitSelf subscribes to CityManager upgrade events
 * and sends request 2400. OnResponse routes the reply to LoadUpgradeBuildingList, which parses
 * "data" into CityBuilding objects, and ReloadContent spreads them over the fixed rows, clearing
 * rows past the list. Upgrade start, upgrade completion, speed-up and row timer expiry all send
 * the request again, so the list is rebuilt from the server each time. ShowPanel(0) dismisses the
 * tip and content panels; ShowPanel(1) brings both forward. isShowing is set only when those
 * transitions complete.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SelveLix;
using SelveLix.Data;
using UnityEngine;
public class CityBuildListPanelCtrl : MonoBehaviour {
	public const int CMD_LOAD_BUILDING_UPGRADE_LIST=2400;
	public const int EP_INIT=0;
	public const int EP_BTN_PRESSED=1;
	public const int EP_BUIDLING_UPGRADE=2;
	private const int PANEL_MAIN=0;
	private const int PANEL_TIP=1;

	public UnityEngine.Transform defaultMoverTran;
	public UIPanel contentPanel;
	//builing list
	public UIButton closeBtn;
	//whole panel
	public UIButton bg;

	public SpriteText bigTitle;

	public CityBuildListCompCtrl[] cbListCompCtrls;
	
	public UIPanel tipPanel;
	public UIButton p2ArrowBtn;
	public UIButton p2BackBtn;
	
	//private
	private SelveLix.NetClient client;
	
	private bool isShowing;

	private bool isInit;//check if done

	private CityManager cityManager;

	public bool IsInit {
		get {
			return isInit;
		}
	}
	public bool IsShowing{
		get{
			return isShowing;
		}
	}

	void Awake () {

	}
	
	void Start () {
		client=SelveLixManager.Instance.Client;
		this.client.AddResponseListener(OnResponse);
  
		this.p2ArrowBtn.SetValueChangedDelegate(OnPressPanel2);
		this.p2BackBtn.SetValueChangedDelegate(OnPressPanel2);
		this.closeBtn.SetValueChangedDelegate(OnPressPanel1);
		this.bg.SetValueChangedDelegate(OnPressPanel1);
		
		// The mover starts off-screen at x 10000; DelayToInit moves it to the origin two frames
		// after the first ShowPanel, so the first transitions run out of view.
		this.defaultMoverTran.localPosition=new Vector3(10000,0,0);
		
	}

	/// <summary>
	/// Both tip-panel buttons call ShowPanel(0); the close button and background call ShowPanel(1).
	/// </summary>
	private void OnPressPanel2(IUIObject obj){
		this.ShowPanel(0);
	}

	private void OnPressPanel1(IUIObject obj){
		this.ShowPanel(1);
	}
	public void SpeedUpCall(){
		SendLoadUpgradeBuildingList(false);
	}

	private void PanelAniFunction(UIPanelBase panel, EZTransition transition){
		
		// The temporary delegate is matched on these literal transition names. A completed content
		// bring-in sets isShowing false one frame later, and a completed tip dismiss sets it true.
		switch(transition.name){
		case "Bring In Forward":
			StartCoroutine(DelayOnPanelCompleteBring(panel));
			break;
		case "Dismiss Back":
			PanelCompleteDismiss(panel);
			break;
		}
	}

	private IEnumerator DelayOnPanelCompleteBring(UIPanelBase panel){
		yield return 0;
		if(panel == this.contentPanel){
			this.isShowing=false;
		}
	}

	private void PanelCompleteDismiss(UIPanelBase panel){
		if(panel== this.tipPanel){
			this.isShowing=true;
		}
	}
	
	// sendload 
	public void SendLoadUpgradeBuildingList(bool sycn){
		UJObject upgradeObj=UJObject.NewInstance();
		client.SendRequest(CMD_LOAD_BUILDING_UPGRADE_LIST,upgradeObj,sycn);
	}
	private void LoadUpgradeBuildingList(int cmd, UJObject param){
		int state=param.GetInt("state");//getting state from param 
		// Only state 1 counts as success; any other state shows the server's "msg" and leaves the
		// rows unchanged.
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		
		List<CityBuilding> cityList=new List<CityBuilding>();
		UJArray buildingArray=param.GetUJArray("data");
		// A missing "data" array gives an empty list, which then clears every row.
		if(buildingArray != null){
			for(int i=0;i< buildingArray.Size();i ++){
				CityBuilding building=new CityBuilding();
				building.LoadFromUJObject(buildingArray.GetUJObject(i));
				cityList.Add(building);
			}
		}
		ChangeUIEventArgs args=new ChangeUIEventArgs(cityList);//cityList[client]<-param[server]
		args.Id=cmd;
		this.ReloadContent(this,args);
	}

	public void ReloadContent(object sender, ChangeUIEventArgs args){
		switch(args.Id){
		case CMD_LOAD_BUILDING_UPGRADE_LIST:
			List<CityBuilding> cityblist=args.Data as List<CityBuilding>;
			// Rows past the list get args with no Data, which clears them. Bound rows get
			// TimeEndCallBack, so an expired countdown reloads the whole list.
			for(int i=0; i < this.cbListCompCtrls.Length ; i ++){
				ChangeUIEventArgs args1=new ChangeUIEventArgs();
				if( i < cityblist.Count ){  //数据不为空
					args1.Data=cityblist[i];
					args1.Id=i;
					args1.SendDelegate=TimeEndCallBack;//时间终止后进行回调

					this.cbListCompCtrls[i].FlushContent(this,args1);
				}else{
					this.cbListCompCtrls[i].FlushContent(this,args1);
				}
			}
			// While isShowing is true, only the rows change. On the first load, an empty list
			// calls ShowPanel(1) and a non-empty list calls ShowPanel(0). On later loads, only a
			// non-empty list calls ShowPanel(0).
			if(this.isShowing){
			}else{
				if(!this.isInit){
					if(this.CheckListEmpty(cityblist)){
						this.ShowPanel(1);
					}else{
						this.ShowPanel(0);
					}
					StartCoroutine(DelayToInit());
					
					this.isInit=true;
				}else{
					if(!this.CheckListEmpty(cityblist)){
						this.ShowPanel(0);
					}
					
				}
			}
			break;
		}
	}
	private IEnumerator DelayToInit(){
		// Waits two frames before revealing the mover.
		yield return null;
		yield return null;
		this.defaultMoverTran.localPosition=Vector3.zero;
	}


	/// Shows the panel.
	public void ShowPanel(int panelIndex){
		switch(panelIndex){
		case 0:
			this.tipPanel.AddTempTransitionDelegate(PanelAniFunction);//扩充功能外包给PanelAniFunction
			this.tipPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			this.contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			break;
		case 1:
			this.contentPanel.AddTempTransitionDelegate(PanelAniFunction);// 建筑列表页面扩展为Anifunction
			this.contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			this.tipPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			break;
		}
	}

	private void TimeEndCallBack(object sender, ChangeUIEventArgs args){
		SendLoadUpgradeBuildingList(false);
	}
	
	//receive
	private void OnResponse(int cmd,UJObject param){
		// A null reply shows an error tip naming the command and is not routed further.
		if(param==null){
			TipBoxCtrl.Instance.Show("Response Error. Class CityBuildListPanelCtrl cmc:"+cmd);
			return;
		}
		switch(cmd){
		case CMD_LOAD_BUILDING_UPGRADE_LIST:
			this.LoadUpgradeBuildingList(cmd,param);
			break;
		}
	}

	
	public void InitSelf (CityManager cityManager)
	{
		this.cityManager=cityManager;
		cityManager.OnBuildingUpgradeFunction+=OnBuildingUpgrade;
		cityManager.OnBUCNFunction+=OnBuildingUpgradeComplete;
		// Resetting isInit makes the next reply take the first-load branch in ReloadContent.
		this.isInit=false;
		SendLoadUpgradeBuildingList(false);
	}

	public void OnBuildingUpgrade (CityBuilding other, CityBuilding building)
	{
		// Upgrade events are ignored until the first list has been processed.
		if(!this.isInit){
			return;
		}
		SendLoadUpgradeBuildingList(false);
	}
	
	public void OnBuildingUpgradeComplete (CityBuilding building)
	{
		if(!this.isInit){
			return;
		}
		SendLoadUpgradeBuildingList(false);
	}
	

	private bool CheckListEmpty(List<CityBuilding> cityblist){
		// Null counts as not empty.
		if(cityblist ==null){
			return false;
		}
		return cityblist.Count==0 ;
	}

}
