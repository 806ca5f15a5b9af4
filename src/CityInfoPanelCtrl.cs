/*
 * Drives the city government tab, which has three parts: a two-button sound toggle, city renaming,
 * and a no-war (truce) section with a countdown. Init sets the static texts and button handlers
 * once. UpdateContent with id 301 fills the panel from a TruceData, and id 302 refreshes the name
 * and asks govManagerPanelCtrl to reload the truce. The truce state decides whether the buy button
 * shows and whether Update runs a countdown. When the countdown ends, Update requests a reload and
 * stops itself. govManagerPanelCtrl is taken from managerPanelCtrl in Awake, and every request
 * goes through it.
 */
using UnityEngine;
using System;

public class CityInfoPanelCtrl : AbstractTabPanelCtrl 
{
	public const int SOUND_OPEN_INDEX = 0;
	
	public const int SOUND_CLOSE_INDEX = 1;
	
	public SpriteText mainPanelTitle;
	
	public SpriteText govSoundPicTitle;
	
	public SpriteText govRenamePicTitle;
	
	public SpriteText govRenameGroupLeft;
	
	public UITextField nameText;
	
	public UIButton editNameBtn;

	public AttributeCompCtrl editNameCostCash;
	
	public SpriteText govNoWarPicTitle;
	
	public UIButton noWarBtn;
	
	public SpriteText normalNoWarDesc;
	
	public SpriteText redNoWarDesc;
	
	public AttributeCompCtrl timeShowGroup;
	
	public SpriteText govNoWarDescTitle;
	
	public SpriteText[] govNoWarDescs;
	
	public AttributeCompCtrl costCashGroup;
	
	private GovManagerPanelCtrl govManagerPanelCtrl;
	
	private TruceData truceData;
	
	/// <summary>
	/// Gates the per-frame countdown in Update, which reads truceData only while this is true.
	/// </summary>
	private bool initTimer = false;

	
	public SoundItemCompCtrl[] soundCtrls;
	
	public CustomUIScrollList contentScrollList;
	
	public GameObject[] attachPrefabs;
	
	protected override void OnTabPanelChange()
	{
		base.OnTabPanelChange();
	}
	
	protected override void ReleaseTabResource()
	{
		base.ReleaseTabResource();
		// Clearing initTimer together with truceData stops Update from reading a released
		// TruceData.
		truceData = null;
		initTimer = false;
	}
	
	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed();	
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		//do nothing
	}

	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		int cmd = args.Id;
		switch(cmd)
		{
		case 301:
			truceData = args.Data as TruceData;
			
			CityManager cManager = CityManager.Instance;
			
			nameText.Text = cManager.cityInfo.Name;
			
			costCashGroup.SetRightText("[#000000]"+UserManager.Instance.CityResourceData.CashAmount);

			// State 1 shows the buy button and has no timer. States 2 and 3 hide the button, show
			// the truce or cooldown text and start the countdown against FinishTime. Any other
			// state leaves the previous texts and timer flag unchanged.
			switch(truceData.State)
			{
			case 1:
				HideTransform(noWarBtn.transform,false);
				normalNoWarDesc.Text = I18NManager.Instance.GetProp("gov.info.nowar.normal.desc");
				redNoWarDesc.Text = string.Empty;
				timeShowGroup.ClearContent();
				initTimer = false;
				break;
			case 2:
				HideTransform(noWarBtn.transform,true);
				redNoWarDesc.Text = I18NManager.Instance.GetProp("gov.info.nowar.truce.desc");
				normalNoWarDesc.Text = string.Empty;
				// The right side starts with a placeholder default time, and Update replaces it on
				// the next frame.
				timeShowGroup.LoadContent(I18NManager.Instance.GetProp("gov.info.nowar.truce.time"),"[#000000]"+I18NManager.Instance.GetProp("common.time.default.time"));
				initTimer = true;
				break;
			case 3:
				HideTransform(noWarBtn.transform,true);
				redNoWarDesc.Text = I18NManager.Instance.GetProp("gov.info.nowar.cooldown.desc");
				normalNoWarDesc.Text = string.Empty;
				timeShowGroup.LoadContent(I18NManager.Instance.GetProp("gov.info.nowar.cooldown.time"),"[#000000]"+I18NManager.Instance.GetProp("common.time.default.time"));
				initTimer = true;
				break;
			}
			
			
			
			bool soundOpen = SoundManager.Instance.Open;
			
			ChangeUIEventArgs tempArgs = null;
			
			// The button for the current state (open or closed) gets 2 as its first argument and
			// the other button gets 1. OnSoundToggleBtnPressed builds its arguments the same way.
			if(soundOpen)
			{
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(2,SOUND_OPEN_INDEX,new EZValueChangedDelegate(OnSoundToggleBtnPressed),SOUND_OPEN_INDEX);
				soundCtrls[SOUND_OPEN_INDEX].FlushContent(this,tempArgs);
				
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(1,SOUND_CLOSE_INDEX,new EZValueChangedDelegate(OnSoundToggleBtnPressed),SOUND_CLOSE_INDEX);
				soundCtrls[SOUND_CLOSE_INDEX].FlushContent(this, tempArgs);
			}else
			{
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(1,SOUND_OPEN_INDEX,new EZValueChangedDelegate(OnSoundToggleBtnPressed),SOUND_OPEN_INDEX);
				
				soundCtrls[SOUND_OPEN_INDEX].FlushContent(this,tempArgs);
				
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(2,SOUND_CLOSE_INDEX,new EZValueChangedDelegate(OnSoundToggleBtnPressed),SOUND_CLOSE_INDEX);
				
				soundCtrls[SOUND_CLOSE_INDEX].FlushContent(this, tempArgs);
			}
			
			
			// The extra prefab item is added only while the list holds a single item, so repeated
			// 301 updates do not add it again.
			if(contentScrollList.Count == 1)
			{
				contentScrollList.AddItem(CreateItem(attachPrefabs[0]));
			}
			
			if(!govManagerPanelCtrl.IsShowing)
			{
				govManagerPanelCtrl.ShowPanel();
			}
			
			// Sets the scroll position to 1 and then scrolls to item 0 over 0.1 seconds, so the
			// list starts from item 0 each time the panel is filled.
			contentScrollList.ScrollPosition = 1;
			contentScrollList.ScrollToItem(0,0.1f);
			break;
		case 302:
			
			nameText.Text = CityManager.Instance.cityInfo.Name;
			
			govManagerPanelCtrl.SendLoadUpdateTruce();
			break;
		}
	}

	/// <summary>
	/// The pressed control is recovered from the button's Data. The handler returns early when its
	/// SelectIndex is 0 or 2. Otherwise the sound turns on only if the pressed control is
	/// soundCtrls[0]. All controls are then re-flushed so that the pressed one gets 2 and the
	/// others get 1.
	/// </summary>
	private void OnSoundToggleBtnPressed(IUIObject uiObj)
	{
		SoundItemCompCtrl tempCtrl = (SoundItemCompCtrl)((IEZDragDrop)uiObj).Data;
		if(tempCtrl.SelectIndex == SOUND_OPEN_INDEX)
		{
			return;	
		}
		if(tempCtrl.SelectIndex == 2)
		{
			return;	
		}
		
		
		SoundManager.Instance.Open = ((tempCtrl == soundCtrls[0]) ? true : false );
		
		for(int i = 0;i<soundCtrls.Length;i++)
		{
			ChangeUIEventArgs tempArgs = null;
			
			if(soundCtrls[i] == tempCtrl)
			{
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(2,i,new EZValueChangedDelegate(OnSoundToggleBtnPressed),i);
			}
			else
			{
				tempArgs = SoundItemCompCtrl.CreateSelfArgs(1,i,new EZValueChangedDelegate(OnSoundToggleBtnPressed),i);
			}
			
			soundCtrls[i].FlushContent(this,tempArgs);
		}
	}
	
	
	public override void Init ()
	{
		base.Init ();
		
		mainPanelTitle.Text = I18NManager.Instance.GetProp("city.panel.0.title");
		
		govSoundPicTitle.Text = I18NManager.Instance.GetProp("gov.info.sound.pic.title");
		
		govRenamePicTitle.Text = I18NManager.Instance.GetProp("gov.info.rename.pic.title");
		
		govRenameGroupLeft.Text = I18NManager.Instance.GetProp("gov.info.rename.left.title");
		
		editNameBtn.Text = I18NManager.Instance.GetProp("gov.info.rename.btn");

		editNameCostCash.LoadContent(I18NManager.Instance.GetProp("gov.info.rename.cost.left"),"[#000000]"+UserManager.Instance.playerInfo.UpdateCityNameCostCash);
		
		govNoWarPicTitle.Text = I18NManager.Instance.GetProp("gov.info.nowar.pic.title");
		
		noWarBtn.Text = I18NManager.Instance.GetProp("gov.info.nowar.btn");
		
		govNoWarDescTitle.Text = I18NManager.Instance.GetProp("gov.info.nowar.desc.title");
		
		// Each description line i reads the key gov.info.nowar.desc.i, so govNoWarDescs must not
		// hold more entries than there are such keys.
		for(int i = 0;i<govNoWarDescs.Length;i++)
		{
			govNoWarDescs[i].Text = I18NManager.Instance.GetProp("gov.info.nowar.desc."+i);
		}
		
		costCashGroup.SetLeftText(I18NManager.Instance.GetProp("gov.info.nowcash.left"));
		
		this.editNameBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnPressEditName));
		
		this.noWarBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnNoWarBtnPressed));
	}
	
	private void OnNoWarBtnPressed(IUIObject uiObj)
	{
		// Opens the goods purchase panel with 10 as its last argument, and OnTruceCallback handles
		// the result.
		GoodsNetManagerCtrl.Instance().OpenSelf(this,OnTruceCallback, new ChangeUIEventArgs(), 10);	
	}
	
	private void OnTruceCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr)
	{
		// Both out flags must be set on every path. Commands other than 5 leave the purchase panel
		// open and the callback in place.
		closePanel = destoryCallBack = false;
		switch(callBackCMD)
		{
		case 5://购买完成，删除此回调面板
			this.govManagerPanelCtrl.SendLoadUpdateTruce();
			
			closePanel = destoryCallBack = true;
			break;
		}
	}
	
	private void Update()
	{
		// Runs only after a 301 update with state 2 or 3 has set initTimer.
		if(!initTimer)return;
		
		switch(truceData.State)
		{
		case 1:
			break;
		case 2:
			long diff;
			bool isSubTime = Util.QuickJudgeTimeState(truceData.FinishTime,out diff);
			// A negative diff is shown as zero. For example, a diff of -3 renders the countdown at
			// 0.
			this.timeShowGroup.SetRightText("[#000000]"+DateTimeUtil.GetTimeStr(diff<0?0:diff,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			// When QuickJudgeTimeState returns false, the text falls back to the default time, a
			// fresh truce state is requested and the timer stops, so the reload is sent only once.
			if(!isSubTime)
			{
				this.timeShowGroup.SetRightText("[#000000]"+I18NManager.Instance.GetProp("common.time.default.time"));
				govManagerPanelCtrl.SendLoadUpdateTruce();
				initTimer = false;
			}
			break;
		case 3:
			isSubTime = Util.QuickJudgeTimeState(truceData.FinishTime,out diff);
			this.timeShowGroup.SetRightText("[#000000]"+DateTimeUtil.GetTimeStr(diff<0?0:diff,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			if(!isSubTime)
			{
				this.timeShowGroup.SetRightText("[#000000]"+I18NManager.Instance.GetProp("common.time.default.time"));
				govManagerPanelCtrl.SendLoadUpdateTruce();
				initTimer = false;
			}
			break;
		}
	}
	
	protected override void OnPanelStartBring1 ()
	{
		base.OnPanelStartBring1 ();
	}
	
	protected override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1 ();
	}
	
	protected override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();	
	}
	
	private void OnPressEditName(IUIObject obj)
	{
		CityResourceData r = UserManager.Instance.CityResourceData;
		
		int needCash = UserManager.Instance.playerInfo.UpdateCityNameCostCash;
		
		// A balance equal to the cost is enough. For example, 50 cash against a cost of 50 sends
		// the rename.
		if(r.CashAmount < needCash)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("gov.info.rename.nocash"));
		}else
		{
			this.govManagerPanelCtrl.SendEditCityName(nameText.Text,UserManager.Instance.playerInfo.CityId);
		}			
	}

	protected override void Awake ()
	{
		base.Awake ();
		
		// If managerPanelCtrl is not a GovManagerPanelCtrl, the as-cast leaves this null, and
		// UpdateContent and the button handlers depend on it.
		govManagerPanelCtrl = this.managerPanelCtrl as GovManagerPanelCtrl;
	}
	
	private GameObject CreateItem(GameObject prefab)
	{
		GameObject itemObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		
		AbstractCommonListItemCtrl lineItem = itemObject.GetComponent<AbstractCommonListItemCtrl>() ;
		
		// The item is initialised with null args, so the prefab's list item must accept a null
		// argument.
		lineItem.InitItem(this,null);
		
		return itemObject;
	}
}
