using UnityEngine;
using System;

/// <summary>
/// Tab for main missions, type 3. Replies for other mission types are ignored, since other tabs
/// share the same manager.
/// </summary>
public class MissionDiaryTabCtrl : AbstractTabPanelCtrl {
	
	//-----------------------component---------------------
	//panel title
	public SpriteText mainPanelTitle;
	
	//------mission box-----------
	public GameObject missBoxItemPrefab;	//mission box item prefab
	public SpriteText missBoxTitle;			//mission box title text
	public SpriteText missBoxNoMail;		//no mission
	public CustomUIScrollList missBoxList;	//mission box list

	//-----mission content-----------
	public GameObject missContentPrefab;	//mission content prefab
	public CustomUIScrollList missContentScroll;
	public Transform contentHideTran;
	public UIButton getRewardBtn;			//get reward button
	//-----------------------------------------------------
	
	//mission manager
	private MissionManagerPanelCtrl missionManagerPanelCtrl;
	//current page
	private int currentPage = -1;

	protected override void Awake(){
		base.Awake();
		missionManagerPanelCtrl = this.ManagerPanelCtrl as MissionManagerPanelCtrl;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init() {
		base.Init();
		// Init text
		mainPanelTitle.Text = I18NManager.Instance.GetProp("miss.panel.0.title");
		//--------miss box-------------
		missBoxTitle.Text = I18NManager.Instance.GetProp("miss.missbox.title");
		//get reward btn
		getRewardBtn.SetValueChangedDelegate(OnGetRewardBtnPressed);
	}
	
	//pressed
	private void OnGetRewardBtnPressed(IUIObject uiObj){
		MissionDetailData missDetaileData = (uiObj as IEZDragDrop).Data as MissionDetailData;
		missionManagerPanelCtrl.SendLoadMissionComplete(missDetaileData.Ctid,missDetaileData.Type);
	}
	//------------------------------
	// load content
	//------------------------------
	protected override void LoadContent(System.Object sender, ChangeUIEventArgs args) {
	}

	//------------------------------
	// release resource
	//------------------------------
	protected override void ReleaseTabResource(){
		base.ReleaseTabResource();
		missionManagerPanelCtrl = null;
	}

	//------------------------------
	// update content
	//------------------------------
	protected override void UpdateContent(System.Object sender, ChangeUIEventArgs args) {
		switch(args.Id){
		// Command 2700 carries the mission list page.
		case 2700:
			//mission list
			PageList<MissionItemData> missPageList = (args.Data as PageList<MissionItemData>);
			//if not main type
			if((int)missPageList.Attr["type"] != 3){
				return;
			}
			//update mission box
			if(missPageList.PageCount == 0){
				//hide mission box
				//clear list
				missBoxList.ClearList(true);
				UpdateMissBoxTitle(false);
				//hide content
				HideTransform(contentHideTran,true);
				missContentScroll.ClearList(true);
				//show this panel
				if(!missionManagerPanelCtrl.IsShowing){
					missionManagerPanelCtrl.ShowPanel();
				}
			}else{
				//show mission box
				//clear list
				missBoxList.ClearList(true);
				//add item
				UpdateMissBoxTitle(true);
				for(int i = 0; i < missPageList.ItemList.Count;i++){
					GameObject go = CreateMissBoxItem(missPageList.ItemList[i],i);
					missBoxList.AddItem(go);
				}
				//show this panel
				MissionBoxItemCtrl topBoxItem = (missBoxList.GetItem(0) as IUIObject).gameObject.GetComponent<MissionBoxItemCtrl>();
				topBoxItem.SetSelect(true,true);
				missionManagerPanelCtrl.SendLoadMissionDetail(topBoxItem.ItemData.Ctid);
				if(!missionManagerPanelCtrl.IsShowing){
					missionManagerPanelCtrl.ShowPanel();
				}
				// Added every time the list loads; any earlier subscription is removed first.
				missionManagerPanelCtrl.OnPanelCompleteBring -= OnMissAllPanelCompleteBring;
				missionManagerPanelCtrl.OnPanelCompleteBring += new PanelCompleteBringDelegate(OnMissAllPanelCompleteBring);
			}
			break;
		case 2701:
			//mission detaile data
			MissionDetailData missDetailData = (args.Data as MissionDetailData);
			//if not main type
			if(missDetailData.Type != 3){
				return;
			}
			//update mission content
			//show content
			HideTransform(contentHideTran,false);
			//mission box
			UpdateMissBoxTitle(true);
			//mission content
			missContentScroll.ClearList(true);
			GameObject contentGo = CreateMissBoxContent(missDetailData);
			missContentScroll.AddItem(contentGo);
			getRewardBtn.Data = missDetailData;
			// Get-reward can only be pressed when the state is 2 (complete). The detail rides on
			// the button's Data for the press handler.
			getRewardBtn.controlIsEnabled = missDetailData.State == 2; //complete
			//show this panel
			if(!missionManagerPanelCtrl.IsShowing){
				missionManagerPanelCtrl.ShowPanel();
			}
			break;
		case 2702://mission complete
			//update on show
			if((int)args.Data != 3){
				//unhandle message
				return;
			}
			UserManager.Instance.SendLoadCityResource(false);
			//load more mission
			missionManagerPanelCtrl.SendLoadMissionList(-1,3,true);
			//reload tip
			UnreadNumTipCtrl[] unreadNumTips = FindObjectsOfType(typeof(UnreadNumTipCtrl)) as UnreadNumTipCtrl[];
			foreach(UnreadNumTipCtrl tip in unreadNumTips){
				//main
				if(tip.funType == 4){
					//send
					tip.SendUnreadNum(UserManager.Instance.playerInfo.CityId);
					break;
				}
			}
			break;
		}
	}
	
	private void UpdateMissBoxTitle(bool haveMiss){
		if(haveMiss){
			missBoxNoMail.Text = string.Empty;
		}else{
			missBoxNoMail.Text = string.Format(I18NManager.Instance.GetProp("miss.missbox.nomiss"));
		}
	}
	
	private void OnMissAllPanelCompleteBring(){
		//if has mission
		if(missBoxList.Count != 0){
			missBoxList.RepositionItems();
		}
	}
	
	//------------------------------
	// create mission box item
	//------------------------------
	public GameObject CreateMissBoxItem(MissionItemData itemData,int itemCount){
		GameObject boxItem = Instantiate(missBoxItemPrefab) as GameObject;
		boxItem.name = "miss-" + itemCount + "-" + itemData.Ctid;
		MissionBoxItemCtrl boxItemCtrl = boxItem.GetComponent<MissionBoxItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = itemData;
		args.Id = itemCount;
		args.SendDelegate = new EZValueChangedDelegate(OnSelectBtnPressed);
		boxItemCtrl.InitItem(this,args);
		return boxItem;
	}
	
	//------------------------------
	// create mission box content
	//------------------------------
	public GameObject CreateMissBoxContent(MissionDetailData detailData){
		GameObject boxContent = Instantiate(missContentPrefab) as GameObject;
		boxContent.name = "miss-" + detailData.Ctid;
		MissionContentListItemCtrl contentItem = boxContent.GetComponent<MissionContentListItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = detailData;
		contentItem.InitItem(this,args);
		return boxContent;
	}
	
	//------------------------------
	// on mission box select btn pressed
	//------------------------------
	public void OnSelectBtnPressed(IUIObject uiObj){
		MissionBoxItemCtrl missBox = (uiObj as IEZDragDrop).Data as MissionBoxItemCtrl;
		// Pressing the entry that is already selected does nothing, which avoids a repeat detail
		// request.
		if(missBox.IsSelect()){
			return;
		}
		for(int i = 0;i < missBoxList.Count;i++){
			MissionBoxItemCtrl selectBox = (missBoxList.GetItem(i) as IUIObject).gameObject.GetComponent<MissionBoxItemCtrl>();
			// Selection is set with force on every entry, so exactly one stays selected and no
			// press events cascade.
			selectBox.SetSelect(selectBox == missBox,true);
		}
		missionManagerPanelCtrl.SendLoadMissionDetail(missBox.ItemData.Ctid);
	}
	
	/// <summary>
	/// Returns the selected entry, or null when nothing is selected or the list is empty.
	/// </summary>
	public MissionBoxItemCtrl GetSelectItem(){
		int count = missBoxList.Count;
		for(int i = 0;i < count;i++){
			MissionBoxItemCtrl selectBox = (missBoxList.GetItem(i) as IUIObject).gameObject.GetComponent<MissionBoxItemCtrl>();
			if(selectBox.IsSelect()){
				return selectBox;
			}
		}
		return null;
	}
}
