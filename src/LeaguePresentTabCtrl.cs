/*
 * Renders the transfer list for one target city and collects the amounts the player picks. On a
 * content reply it rebuilds the scroll list with one prefab item per entry; each item gets the
 * shared cap and a slider callback, and the manager panel is shown if it is hidden. Slider changes
 * clamp each item to its RealityCapacity, and the send button stays enabled only while some item
 * has a positive amount. Pressing send gathers those amounts with their item ids and sends them
 * with the stored target id. The transfer reply shows a tip whose close callback refreshes city
 * resources on state 1 and then hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeaguePresentTabCtrl : AbstractTabPanelCtrl {

	public SpriteText mailPanelTitle;

	public SpriteText onceInfo;
	
	public SpriteText noContentShow;
	
	public UIButton btnAssign;


	public GameObject itemPrefab;

	public CustomUIScrollList contentScrollList;


	private LeaguePresentManagerPanelCtrl leaguePresentManagerPanelCtrl;
	
	/// <summary>
	/// Holds the latest content reply. The send handler reads its targetCid attribute.
	/// </summary>
	private PageList<LeaguePresentItemData> pageList;


	protected override void Awake()
	{
		base.Awake();
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{
		int cmd = args.Id;
		switch(cmd){
		case LeaguePresentManagerPanelCtrl.CMD_PRESENT_CONTENT :
			break;
			
		}
	}

	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{

		int cmd = args.Id;
		switch(cmd){
		case LeaguePresentManagerPanelCtrl.CMD_PRESENT_CONTENT :
			pageList = args.Data as PageList<LeaguePresentItemData>;
			
			//清理掉原有的数据
			contentScrollList.ClearList(true);
			
			string desc = pageList.Attr["titleDesc"] as string;
			mailPanelTitle.Text = "[#000000]" + desc;
			
			// The manager stored a boxed int, so this unboxing cast must stay (int).
			int traresCap = (int)pageList.Attr["traresCap"];
			
			List<LeaguePresentItemData> list = pageList.ItemList;
			// The button is disabled on every reload. Only OnSliderValueChanged turns it back on,
			// once some item has a positive amount.
			btnAssign.controlIsEnabled = false;

			if (list.Count != 0)
			{
				noContentShow.Text = string.Empty;
				for (int i = 0; i < list.Count; i++)
				{
					GameObject item = CreateItem(list[i],traresCap);
					contentScrollList.AddItem(item);
				}
			} else
			{
				noContentShow.Text = I18NManager.Instance.GetProp("lea.present.nocontentshow");
			}
			if (!leaguePresentManagerPanelCtrl.IsShowing)
			{
				leaguePresentManagerPanelCtrl.ShowPanel();
			}
			break;
		case LeaguePresentManagerPanelCtrl.CMD_PRESENT_RES_PLAYER:
			// Data holds the boxed state int. perState is captured so the tip's close callback can
			// read it.
			int perState = (int)args.Data;
			TipBoxCtrl.Instance.Show(args.Name,
				delegate(object sender2, ChangeUIEventArgs args1)
				{
				    // State 1 asks UserManager to reload city resources. The panel hides whatever
				    // the state.
				    if(perState == 1)
				    {
					   UserManager.Instance.SendLoadCityResource(false);
				    }
					
					leaguePresentManagerPanelCtrl.HidePanel();
				}, this, ChangeUIEventArgs.Empty);
			break;
		
		}

	}

    public override void Init()
    {
		base.Init();
		// The manager reference is set here, so UpdateContent and the send handler depend on Init
		// having run first.
		leaguePresentManagerPanelCtrl = ManagerPanelCtrl as LeaguePresentManagerPanelCtrl;
		onceInfo.Text = I18NManager.Instance.GetProp("lea.present.info.once");
		btnAssign.Text = I18NManager.Instance.GetProp("lea.present.btn.send");
		
		btnAssign.SetValueChangedDelegate(delegate(IUIObject uiObj){
			
			List<ConditonData<int,int>> liData = new List<ConditonData<int, int>>();
			// Only items with CurrentNum greater than 0 go into the request, each pairing
			// ItemData.Id with CurrentNum.
			for(int i = 0;i < contentScrollList.Count;i++)
			{
			    LeaguePresentItemCtrl itemCtrl = contentScrollList.GetItem(i).gameObject.GetComponent<LeaguePresentItemCtrl>();
			    if(itemCtrl.CurrentNum > 0)
			    {
			    	ConditonData<int,int> data = new ConditonData<int, int>();
			    	data.Type1 = itemCtrl.ItemData.Id;
			    	data.Type2 = itemCtrl.CurrentNum;
			    	liData.Add(data);
			    }
			    
			}
			
			leaguePresentManagerPanelCtrl.SendLoadPresenResource((long)pageList.Attr["targetCid"], liData);
		});
    }
	
	public GameObject CreateItem(LeaguePresentItemData data,int maxNum){
		GameObject item = Instantiate(itemPrefab) as GameObject;
		LeaguePresentItemCtrl itemCtrl = item.GetComponent<LeaguePresentItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
		// The cap travels in args.Id rather than in Data, and the item's InitItem reads it from
		// there.
		args.Id = maxNum;
		args.SendDelegate = new EZValueChangedDelegate(OnSliderValueChanged);
		itemCtrl.InitItem(this, args);
		return item;
	}

	protected override void OnTabPanelChange()
	{
		base.OnTabPanelChange();
	}


	public override void OnTabPanelClosed()
	{
		base.OnTabPanelClosed();
	}

	protected override void ReleaseTabResource()
	{
		
	}
	
	
	/// <summary>
	/// Returns true at the first item with a positive amount. An empty list gives false.
	/// </summary>
	private bool CheckBtnCanClick()
	{
		 for(int i =0;i < contentScrollList.Count;i++)
		 {
		    LeaguePresentItemCtrl itemCtrl = contentScrollList.GetItem(i).gameObject.GetComponent<LeaguePresentItemCtrl>();
		    if(itemCtrl.CurrentNum > 0)
		    {
		    	return true;
		    }
		 }
		 
		 return false;
	}
	
	private void OnSliderValueChanged(IUIObject uiobj){
		LeaguePresentItemCtrl curValCtrl = uiobj.Data as LeaguePresentItemCtrl;

		float perVal = curValCtrl.slider.Value;

		int changeVal = curValCtrl.GetCurValue();
		// Example: with Capacity 1000 and RealityCapacity 300, a slider value worth 450 is clamped
		// to 300. perVal becomes 300/1000 = 0.3 and the slider is moved back to 0.3.
		// Convert.ToSingle keeps this from being integer division, which would give 0.
		if(changeVal > curValCtrl.RealityCapacity)
		{
			changeVal = curValCtrl.RealityCapacity;
			perVal = Convert.ToSingle(changeVal)/curValCtrl.ItemData.Capacity;
		    curValCtrl.SetSliderValue(true,perVal);
		}

		curValCtrl.SetCurNumText(changeVal);
		
		btnAssign.controlIsEnabled = CheckBtnCanClick();
	}
	

}
