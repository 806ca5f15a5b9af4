/*
 * Shows the upgrade tab of a city building and drives its single button. UpdateContent receives
 * command 2200 with a CityBuildingImproveData and an attached cbLevel. From these it fills the
 * current and next level text, the gold cost, the required building level and the time. It
 * receives command 2201 after an upgrade request succeeds, and then switches the cached data into
 * the in-progress state. The field data is shared by UpdateContent, SpeedUpCallback and Update, so
 * a 2200 must arrive before they run. Update counts down TecTime only while initTimer is set, and
 * when time runs out it asks CityManager to load the content again.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

/// <summary>
/// 升级页的控制器
/// </summary>
public class CityImproveTabCtrl : AbstractTabPanelCtrl
{
	#region UIControl
	//这是文字
	public SpriteText mailTitle;
	
	public SpriteText descGroupPic;
	public SimpleSprite descGroupIcon;
	public SpriteText descGroupDesc;
	
	public SpriteText curLevelPic;
	public SpriteText curLevelText;
	public SpriteText curLevelDesc;
	
	//用于隐藏
	public Transform nextTran;
	public SpriteText nextLevelPic;
	public SpriteText nextLevelText;
	public SpriteText nextLevelDesc;
	
	public Transform upgradeTran;
	public SpriteText upgradeFullText;

	public SpriteText condPic;
	public IconAndContentCompCtrl condCostGold;
	public AttributeCompCtrl condBulidingLevel;
	public AttributeCompCtrl condUpgradeTime;
	
	public UIButton submitBtn;
	
	#endregion
	
	/// <summary>
	/// Looked up once in Init and used to send upgrade and reload requests; stays null if no
	/// CityManager exists in the scene.
	/// </summary>
	private CityManager cityManager;
	/// <summary>
	/// Holds the last 2200 payload. Command 2201 and Update change its CityState and TecTime in
	/// place, with no new load.
	/// </summary>
	private CityBuildingImproveData data;
	
	/// <summary>
	/// Gates the countdown in Update. It is set when the state becomes 2 and cleared when the tab
	/// closes or the countdown ends.
	/// </summary>
	private bool initTimer = false;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// 初始化当前tab页面
	/// </summary>
	public override void Init()
	{
		//初始化父类的通用属性
		base.Init();
		
		cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
		
		// The handler reads the button's Data, not the field, so every path that refreshes data
		// also assigns submitBtn.Data.
		submitBtn.SetValueChangedDelegate(OnSubmitBtnPressed);
	}
	
	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{

	}
	
	public override void OnTabPanelClosed()
	{
		base.OnTabPanelClosed();
		// Stops Update from counting down after the tab closes. Only a later state-2 update turns
		// it back on.
		initTimer = false;
	}
	
	protected override void ReleaseTabResource()
	{
		base.ReleaseTabResource();
	}

	
	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		int CMD = args.Id;
		
		//显示内容
		switch(CMD)
		{
		case 2200 :
			
			data = args.Data as CityBuildingImproveData;
			
			ImproveCurLevelData curLevel = data.CurLevel;
			ImproveNextLevelData nextLevel = data.NextLevel;
			int tid = curLevel.Tid;
			// Throws if the sender attached no cbLevel or boxed it as a type other than int. The
			// storage manager supplies its own building's level here.
			int cbLevel = (int)args.Attachment["cbLevel"];
			submitBtn.Data = data;
			
			mailTitle.Text = I18NManager.Instance.GetProp("improve.mailtitle." + tid);
			descGroupPic.Text = I18NManager.Instance.GetProp("improve.desc.title." + tid);
			descGroupDesc.Text = "[#6e2f0c]" + I18NManager.Instance.GetProp("improve.desc.content." + tid);
			
			// The icon texture is loaded from Resources by tid, e.g. tid 7 loads improve/7. The
			// UVs are then reset to cover the whole texture.
			Texture2D test = Resources.Load("improve/"+ tid) as Texture2D;
			descGroupIcon.renderer.materials[0].mainTexture = test;
			descGroupIcon.SetUVs(new Rect(0f,0f,1f,1f));
			
			curLevelPic.Text = I18NManager.Instance.GetProp("improve.cur.pic");
			curLevelText.Text = string.Format(I18NManager.Instance.GetProp("improve.cur.namelv"),
				curLevel.Name,curLevel.Level);
			curLevelDesc.Text = "[#000000]" + curLevel.Description;
			
			
			nextLevelPic.Text = I18NManager.Instance.GetProp("improve.next.pic");
			
			// Starts true, and each unmet requirement turns it off. Its final value becomes the
			// button's enabled flag.
			bool isEnable = true;
			CityResourceData cityResourceData = UserManager.Instance.CityResourceData;
			Debug.Log("data.level : " + data.LFullLevel);
			
			// Per the case comments, 0 means more levels remain and 1 means full level. Any other
			// value matches neither case, so isEnable stays true.
			switch(data.LFullLevel)
			{
				//非满级
				case 0:
					HideTransform(nextTran,false);
					HideTransform(upgradeTran,false);
					upgradeFullText.Text = string.Empty;
					
					nextLevelText.Text = string.Format(I18NManager.Instance.GetProp("improve.cur.namelv"),
						curLevel.Name,nextLevel.NextLevel);
					nextLevelDesc.Text = "[#000000]" + nextLevel.NextLevelDes;
					condPic.Text = I18NManager.Instance.GetProp("improve.cond.pic");
					
					//银两
					ChangeUIEventArgs temp = new ChangeUIEventArgs();
					
					if(cityResourceData.GoldAmount < nextLevel.CostGold)
					{
						isEnable = false;
					}
					
					// Example: with 500 gold and a cost of 800, the cost is shown in red and the
					// button is disabled. With 800 or more gold it is shown in black, since the
					// test is >=.
					temp.Name = (cityResourceData.GoldAmount >= nextLevel.CostGold) ?
						"[#000000]" + nextLevel.CostGold : "[#ff0000]" + nextLevel.CostGold;
					temp.Attachment = new Dictionary<string, object>();
					temp.Attachment["wh"] = new Vector2(64,64);
					temp.Attachment["pos"] = Util.GetResUVByResPrototype(2);
					condCostGold.FlushContent(this,temp);
					
					// Only the first required building is shown and checked. An empty
					// RequireBuildings list throws here.
					BuildingPrototype requireBuilding = nextLevel.RequireBuildings[0];
					condBulidingLevel.SetLeftText(string.Format(I18NManager.Instance.GetProp("improve.cond.level.left"),requireBuilding.Name));
				
					// cbLevel is the owning building's level. For example, level 3 against a
					// requirement of 4 disables the button and colours the text red.
					if(cbLevel < requireBuilding.Level)
					{
						isEnable = false;
					}
					
					string bulidLeveltemp = cbLevel < requireBuilding.Level
						? "[#ff0000]" + string.Format(I18NManager.Instance.GetProp("improve.cond.level.right"),requireBuilding.Level)
							: "[#000000]" + string.Format(I18NManager.Instance.GetProp("improve.cond.level.right"),requireBuilding.Level);
					
					condBulidingLevel.SetRightText(bulidLeveltemp);
					
					// Per Update's labels, 1 is not upgrading and 2 is upgrading. In state 2 the
					// button becomes a speed-up action and is forced enabled, even if the gold or
					// level checks above failed.
					switch(data.CityState)
					{
						case 1:
							//时间附加
							string curColorHeader = nextLevel.HasAddition() ? "[#4a961c]" : "[#000000]" ;
							condUpgradeTime.LoadContent(curColorHeader + I18NManager.Instance.GetProp("improve.cond.costtime"),
								curColorHeader + DateTimeUtil.GetTimeStr(nextLevel.NeedTime, 
									DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
							
							submitBtn.Text = I18NManager.Instance.GetProp("improve.btn.upgrade");
							submitBtn.Data = data;
						break;
					
						case 2:
							// Update replaces this right-hand text every frame with the time
							// remaining until TecTime.
							condUpgradeTime.LoadContent("[#000000]" + I18NManager.Instance.GetProp("improve.cond.costtime"),
								"[#000000]" + DateTimeUtil.GetTimeStr(data.TecTime, 
									DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
							submitBtn.Text = I18NManager.Instance.GetProp("improve.btn.speed");
							//监听 TecTime
							initTimer = isEnable = true;
						break;
					}
					break;
					
				case 1: //满级
					// At full level the next-level and upgrade blocks are hidden, and only the
					// full-level message is shown.
					HideTransform(nextTran,true);
					HideTransform(upgradeTran,true);
					
					nextLevelPic.Text = nextLevelText.Text = nextLevelDesc.Text = string.Empty;
					condPic.Text = I18NManager.Instance.GetProp("improve.cond.pic");
					upgradeFullText.Text = I18NManager.Instance.GetProp("improve.cond.full.level");
					
					isEnable = false;
					break;
			}
			
			// Assigned again after the switch so the button carries the latest data whichever case
			// ran.
			submitBtn.Data = data;
			submitBtn.controlIsEnabled = isEnable;
			break;
		case 2201 :
			//升级 按钮状态
			long multipleTime = (long)args.Attachment["ctid"];
			long finishTime = (long)args.Attachment["finishTime"];

			// Marks the cached data as upgrading, with finishTime as the target. The button and
			// Update then treat it as in progress without reloading content.
			data.TecTime = finishTime;
			data.CityState = 2;
			submitBtn.Text = I18NManager.Instance.GetProp("improve.btn.speed");
			submitBtn.controlIsEnabled = true;
			
			// Gold was spent, so the city resources are reloaded.
			UserManager.Instance.SendLoadCityResource(false);
			
			//监听 TecTime
			initTimer = true;
			break;
		}
	}
	
	/// <summary>
	/// 立即完成,升级按钮
	/// </summary>
	/// <param name="uiObj">Ui obj.</param>
	private void OnSubmitBtnPressed(IUIObject uiObj)
	{
		// This local shadows the field and holds the 2200 payload that was stored on
		// submitBtn.Data.
		CityBuildingImproveData data = (uiObj as IEZDragDrop).Data as CityBuildingImproveData;

		switch(data.CityState)
		{
			case 1:
				// In state 1 the button sends an upgrade request keyed by the current level's Ctid
				// and the player's city id.
				cityManager.SendLoadImproveUpgrade(data.CurLevel.Ctid,UserManager.Instance.playerInfo.CityId);
				break;
			case 2:
				SpeedUpPanelCtrl spCtrl = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
				// In state 2 the button opens the speed-up panel for this Ctid. The panel's
				// choices return through SpeedUpCallback.
				ChangeUIEventArgs spAttr = SpeedUpPanelCtrl.CreateArgs(8,data.CurLevel.Ctid);
				spCtrl.OpenSelf(this,SpeedUpCallback,new ChangeUIEventArgs(),spAttr);
				break;
		}
		
	}
	
	
	private void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, 
	                            out bool destoryCallBack,out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both outputs default to false, so the speed-up panel stays open and keeps this callback
		// unless a case sets them.
		closePanel = destoryCallBack = false;
		
		switch (callBackCMD)
		{
			case 5: //使用钻石立即完成，刷新数据
				UserManager.Instance.SendLoadCityResource(false);
				// Resources and improve content are reloaded so that fresh data replaces the
				// in-progress state.
				cityManager.SendLoadImproveContent(data.CurLevel.Tid,UserManager.Instance.playerInfo.CityId);
				closePanel = destoryCallBack = true;
				break;
			case 8:
				// Hides the whole manager panel, and the speed-up panel closes too.
				managerPanelCtrl.HidePanel();
				closePanel = destoryCallBack = true;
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
	
	private void Update()
	{
		if(!initTimer)
		{
			return;
		}
		switch(data.CityState)
		{
			case 1: //未升级,暂时不管
				break;
			case 2: //升级中
				long remainTime;
				// As used here, a false result marks the countdown as finished, and remainTime is
				// the time left until TecTime.
				bool isTimeEnough = Util.QuickJudgeTimeState(data.TecTime,out remainTime);

				condUpgradeTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(remainTime,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
				
				if(!isTimeEnough)
				{
					// Going back to state 1 and clearing initTimer means the reload request is
					// sent once, not every frame.
					data.CityState = 1;
					condUpgradeTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(0,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
					cityManager.SendLoadImproveContent(data.CurLevel.Tid,UserManager.Instance.playerInfo.CityId);
					//暂时在这里重置一下timer
					initTimer = false;
				}
				break;
		}
	}
}
