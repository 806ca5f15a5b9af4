/*
 * Runs the main mission tab and acts only on replies for mission type 1. A list reply fills the
 * box list, selects the first entry and asks for its detail. A detail reply fills the content
 * scroll and sets up the reward button. Pressing that button asks to complete the mission, and the
 * completion reply refreshes city resources and reloads the list. Every request goes through the
 * MissionManagerPanelCtrl taken in Awake, which routes replies back here through UpdateContent.
 */
using System;
using UnityEngine;

public class MissionMainTabCtrl : AbstractTabPanelCtrl
{
	public SpriteText mainPanelTitle;
	
	public GameObject missBoxItemPrefab;
	public SpriteText missBoxTitle;
	public SpriteText missBoxNoMail;
	public CustomUIScrollList missBoxList;
	
	public GameObject missContentPrefab;
	public CustomUIScrollList missContentScroll;
	public Transform contentHideTran;
	public UIButton getRewardBtn;
	
	private MissionManagerPanelCtrl missionManagerPanelCtrl = null;
    private int currentPage = -1;
	
	protected override void Awake ()
    {
        base.Awake ();
        // Null if this tab sits under another manager type; every request in this class goes
        // through this reference.
        missionManagerPanelCtrl = ManagerPanelCtrl as MissionManagerPanelCtrl;
    }
	
	public override void Init ()
    {
        base.Init ();
        mainPanelTitle.Text = I18NManager.Instance.GetProp("miss.panel.0.title");
		
		missBoxTitle.Text = I18NManager.Instance.GetProp("miss.missbox.title");	
	
		// The button's Data is filled in by each detail reply, so a press completes the mission
		// last shown in the content area.
		getRewardBtn.SetValueChangedDelegate(OnGetRewardBtnPressed);
    }
	
	public void OnGetRewardBtnPressed(IUIObject uiObj)
	{
		MissionDetailData mdData = uiObj.Data as MissionDetailData;
		missionManagerPanelCtrl.SendLoadMissionComplete(mdData.Ctid, mdData.Type);
	}
	
    protected override void LoadContent (object sender, ChangeUIEventArgs args)
    {
    
    }
	
	protected override void ReleaseTabResource ()
    {
        base.ReleaseTabResource ();
        missionManagerPanelCtrl = null;
    }
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
    {
        switch (args.Id) {
		case MissionManagerPanelCtrl.CMD_MISSION_LIST:
			PageList<MissionItemData> page = args.Data as PageList<MissionItemData>;
			
			// Replies for other types, such as the everyday tab's type 3, are ignored here.
			int missType = (int)page.Attr["type"];
			
			if(missType != 1)
				return;
			
			// An empty page clears both lists, shows the no-mission text and hides the content
			// area, but still opens the panel.
			if(page.PageCount ==0)
			{
				missBoxList.ClearList(true);
				UpdateMissBoxTitle(false);
				
				HideTransform(contentHideTran, true);
				missContentScroll.ClearList(true);
				
				if(!missionManagerPanelCtrl.IsShowing)
				{
					missionManagerPanelCtrl.ShowPanel();
				}
			}
			else
			{
				missBoxList.ClearList (true);
				UpdateMissBoxTitle(true);
				
				for (int i = 0; i < page.ItemList.Count; i++) {
					GameObject missbox_obj = CreateMissBoxItem (page.ItemList [i], i);
					missBoxList.AddItem (missbox_obj);
				}
				
				// The first box is selected and its detail requested, so after each reload the
				// content area matches the highlighted first box.
				MissionBoxItemCtrl selectBoxCtrl = missBoxList.GetItem(0).gameObject.GetComponent<MissionBoxItemCtrl>();
				selectBoxCtrl.SetSelect(true, true);
				
				missionManagerPanelCtrl.SendLoadMissionDetail(selectBoxCtrl.ItemData.Ctid);				

				if(!missionManagerPanelCtrl.IsShowing)
				{
					missionManagerPanelCtrl.ShowPanel();
				}
                
				// Subscribes on every non-empty list response; any earlier subscription is removed first.
				missionManagerPanelCtrl.OnPanelCompleteBring-=OnMissAllPanelCompleteBring;
				missionManagerPanelCtrl.OnPanelCompleteBring+=OnMissAllPanelCompleteBring;
                
			}
			break;			
		case MissionManagerPanelCtrl.CMD_MISSION_DETAIL:
			
			MissionDetailData missDetailData = args.Data as MissionDetailData;
			
			if(missDetailData.Type != 1)
				return;
			
			HideTransform(contentHideTran, false);
			UpdateMissBoxTitle(true);
			
			missContentScroll.ClearList(true);	
			GameObject missContent_obj = CreateMissBoxContent(missDetailData);
			missContentScroll.AddItem(missContent_obj);
			
			
			getRewardBtn.Data = missDetailData;
			// The button can be pressed only when the mission's State is 2; any other state leaves
			// it disabled.
			getRewardBtn.controlIsEnabled = (missDetailData.State == 2);
			
			if(!missionManagerPanelCtrl.IsShowing)
			{
				missionManagerPanelCtrl.ShowPanel();
			}

			break;
		case MissionManagerPanelCtrl.CMD_COMPLETE_MISSION:
			 
			 // Data here is the mission type forwarded by the manager's LoadMissionComplete.
			 int c_type = (int)args.Data;
			
			if(c_type != 1)
				return;
			
			//同时载入用户资源信息
			UserManager.Instance.SendLoadCityResource(false);
			
			// Page -1 and type 1 are the same arguments the manager uses to open this tab, so the
			// list and its first detail are rebuilt after a reward is claimed.
			missionManagerPanelCtrl.SendLoadMissionList(-1, 
                                                        1, true);


			break;
		}
    }
	
	private void UpdateMissBoxTitle(bool haveMiss)
	{
		// With missions present the placeholder is cleared; otherwise it shows the localized
		// no-mission text.
		if(haveMiss)
		{
			missBoxNoMail.Text = string.Empty;
		}
		else
			missBoxNoMail.Text = string.Format(I18NManager.Instance.GetProp("miss.missbox.nomiss"));
	}
    
    private void OnMissAllPanelCompleteBring()
    {
        // Repositioning is skipped when the list is empty.
        if(missBoxList.Count != 0)
            missBoxList.RepositionItems();
    }
    
	/// <summary>
	/// CreateMissBoxItem
	/// </summary>
	public GameObject CreateMissBoxItem (MissionItemData itemData, int itemCount)
	{
		GameObject mission_obj = (GameObject)GameObject.Instantiate(missBoxItemPrefab);
		// Names follow "miss-<index>-<ctid>"; for example, index 0 and ctid 42 give "miss-0-42".
		mission_obj.name = "miss-" + itemCount + "-" + itemData.Ctid;
		
		MissionBoxItemCtrl mailitemctrl = mission_obj.GetComponent<MissionBoxItemCtrl>();
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = itemData;
		arg.Id = itemCount;
		// Id holds the list index, and SendDelegate routes the box's press to OnSelectBtnPressed.
		arg.SendDelegate = OnSelectBtnPressed;
		
		mailitemctrl.InitItem(this, arg);
        
		return mission_obj;
	}
	
	public GameObject CreateMissBoxContent(MissionDetailData detailData)
	{
		GameObject mission_obj = (GameObject)GameObject.Instantiate(missContentPrefab);
		mission_obj.name = "miss-" + detailData.Ctid;
		
		MissionContentListItemCtrl mailitemctrl = mission_obj.GetComponent<MissionContentListItemCtrl>();
		
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = detailData;
		
		mailitemctrl.InitItem(this, arg);
		
		return mission_obj;
	}
	
	public void OnSelectBtnPressed(IUIObject uiObj)
	{
		// Expects the pressed object's Data to carry its MissionBoxItemCtrl.
		MissionBoxItemCtrl selectBoxCtrl = uiObj.Data as MissionBoxItemCtrl;
		
		// Pressing the box that is already selected does nothing, which avoids a repeat detail
		// request.
		if(selectBoxCtrl.IsSelect())
			return;
		
		for(int i = 0; i < missBoxList.Count; ++i)
		{
			MissionBoxItemCtrl missboxCtrl = missBoxList.GetItem(i).gameObject.GetComponent<MissionBoxItemCtrl>();
			// In one pass, selects the pressed box and deselects every other box.
			missboxCtrl.SetSelect(missboxCtrl == selectBoxCtrl, true);
		}

		missionManagerPanelCtrl.SendLoadMissionDetail(selectBoxCtrl.ItemData.Ctid);
	}
	
	public MissionBoxItemCtrl GetSelectItem()
	{
		// Returns the first selected box. Returns null if the list is empty or nothing is
		// selected.
		int count = missBoxList.Count;
		for(int i = 0; i < count; ++i)
		{
			MissionBoxItemCtrl missboxCtrl = missBoxList.GetItem(i).gameObject.GetComponent<MissionBoxItemCtrl>();
			if(missboxCtrl.IsSelect())
				return missboxCtrl;
		}
		return null;
	}
}
