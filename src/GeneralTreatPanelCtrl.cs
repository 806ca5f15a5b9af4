/*
 * Lists generals under treatment on a general-management tab. UpdateContent with id 507 rebuilds
 * the list from GeneralTreatContentData, creating one GeneralTreatItemCtrl per entry. Each entry
 * shares one treat-button delegate and one timer callback, both built in Awake. Pressing treat
 * opens the speed-up panel for that general. A finished speed-up or an expired timer asks
 * generalBuildingCtrl to reload the treat content for the player's city.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 将领治疗面板.
/// </summary>
public class GeneralTreatPanelCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle;
	
	public CustomUIScrollList contentList; 
	
	public SpriteText nameTitle;
	
	public SpriteText levelTitle;
	
	public SpriteText lifeTitle;
	
	public SpriteText timeTitle;
	
	public SpriteText noContentShow;
	
	public GameObject generalTreatItemPrefab;
	
	private EZValueChangedDelegate treatButtonFunction;
	
	private GeneralTreatItemCtrl.TimerTaskEndDelegate timerCallBackFunction;
	
	//泛型将领界面控件
	private GeneralManagerPanelCtrl generalBuildingCtrl;
	
	protected override void Awake()
	{
		base.Awake();
		
		treatButtonFunction = new EZValueChangedDelegate(OnTreatBtnPressed);
		
		timerCallBackFunction = new GeneralTreatItemCtrl.TimerTaskEndDelegate(OnTimerTaskEnd);
		
		generalBuildingCtrl = this.ManagerPanelCtrl as GeneralManagerPanelCtrl;
	}
	
	public override void Init()
	{
		base.Init();
		
		this.mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.3.title");
		
		this.nameTitle.Text = I18NManager.Instance.GetProp("general.treat.table.genname");
		
		this.levelTitle.Text = I18NManager.Instance.GetProp("general.treat.table.genlevel");
		
		this.lifeTitle.Text = I18NManager.Instance.GetProp("general.treat.table.genlife");
		
		this.timeTitle.Text = I18NManager.Instance.GetProp("general.treat.table.revertTime");
	}
	
	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{
		//do nothing.
	}
	
	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		int cmd = args.Id;
		switch(cmd)
		{
			case 507:
				this.noContentShow.Text = string.Empty;
			
				GeneralTreatContentData contentData = args.Data as GeneralTreatContentData;
			
				// The list is cleared before each rebuild, so a reload replaces the old items
				// rather than adding to them.
				contentList.ClearList(true);
				
				if(contentData.TreatList != null)
				{
					List<GeneralTreatData> treatList = contentData.TreatList;
					
					for(int i = 0;i < treatList.Count; i++)
					{
						// Only entries that pass UserManager.CompareClientTime for their EndTime
						// get a row.
						if(UserManager.CompareClientTime(treatList[i].EndTime))
						{
							UnityEngine.Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>:::::::::::::::::::::::::::"+ i);
							
							GameObject item = CreateTreatListItem(treatList[i],i);
							
							contentList.AddItem(item);
						}
					}
				}
				else
				{
					noContentShow.Text = "[#000000]"+ contentData.PromptMsg;
				}
				break;
		}
	}
	
	private GameObject CreateTreatListItem(GeneralTreatData data,int count)
	{
		GameObject itemObject = UnityEngine.Object.Instantiate(generalTreatItemPrefab) as GameObject;
		
		// The item name combines the data Id with its list index, for example gen - 12 - 0.
		itemObject.name = "gen - "+ data.Id + " - " + count;
		
		GeneralTreatItemCtrl treatItemCtrl = itemObject.GetComponent<GeneralTreatItemCtrl>();
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		
		Dictionary<string,object> attachent = new Dictionary<string,object>();
		
		// The key callback must match the key GeneralTreatItemCtrl.Init reads.
		attachent.Add("callback",timerCallBackFunction);
		
		args.Id = count;
		
		args.Data = data;
		
		args.Attachment = attachent;
		
		args.SendDelegate = treatButtonFunction;
		
		treatItemCtrl.InitItem(this,args);
		
		return itemObject;
	}
	
	private void OnTreatBtnPressed(IUIObject uiObj)
	{
		GeneralTreatItemCtrl item = ((IEZDragDrop)uiObj).Data as GeneralTreatItemCtrl;
		
		// The speed-up panel is opened with 4 and the general's Id as its arguments.
		ChangeUIEventArgs args = SpeedUpPanelCtrl.CreateArgs(4,item.TreatData.Id);
		
		SpeedUpPanelCtrl speedPanel = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
		
        speedPanel.OpenSelf(this,SpeedUpCallback,new ChangeUIEventArgs(),args);
	}
    
	public void SpeedUpCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr)
	{
		// Commands other than 8 and 5 leave the speed-up panel open and its callback in place.
		closePanel = destoryCallBack = false;
		
		switch(callBackCMD)
		{
			case 8:
				this.managerPanelCtrl.HidePanel();
				closePanel = destoryCallBack = true;
			break;
			case 5:
				// After command 5, both city resources and the treatment list are reloaded, so the
				// balance and the remaining times refresh together.
				UserManager.Instance.SendLoadCityResource(false);
				generalBuildingCtrl.SendLoadTreatContent(UserManager.Instance.playerInfo.CityId);
				closePanel = destoryCallBack = true;
				break;
		}
	}
    
	/// <summary>
	/// A single item's timer ending triggers a reload of the whole list, not removal of that item.
	/// </summary>
	private void OnTimerTaskEnd(GameObject sender)
	{
		generalBuildingCtrl.SendLoadTreatContent(UserManager.Instance.playerInfo.CityId);
	}
}
