/*
 * Runs the wall army production tab: it lists producible armies, shows the selected army's costs
 * and stats, and sends a production order for a chosen amount. UpdateContent with Id 400 builds
 * the choice rows and selects the first one, which triggers OnSelectPricArmy. That handler marks
 * one row selected, refreshes the info panel and enables or disables the slider and the button.
 * SilderCalcCondition stores maxCount and inputCount, which the slider handler, the enable checks
 * and the produce request all read. GetMaxCount derives the upper limit from city resources and
 * the army's free space.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallDefPrcCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle;
	public SpriteText picPric;
	public AttributeCompCtrl pricTime;
	public AttributeCompCtrl pricCount;
	public AttributeCompCtrl idleSpace;
	public UISlider slider;
	public AttributeCompCtrl sliderCount;
	public SpriteText picCondition;
	public SpriteText postionBuildingText; //选中武器的位置的需求 如2级防御所
	public SpriteText gold;
	public SpriteText wood;
	public SpriteText costSpace;
	public SpriteText picAttribute;
	public AttributeCompCtrl attack;//攻
	public AttributeCompCtrl defence;//防
	public AttributeCompCtrl range;//射程
	public AttributeCompCtrl population;
	public AttributeCompCtrl cityWallSpace;
	public UIButton btnProduce;
	public CustomUIScrollList selectScrollList;
	public GameObject selectWallArmyItemPrefab;
	/// <summary>
	/// Holds the amount to produce, set by SilderCalcCondition from maxCount and the slider; a
	/// value of zero keeps the produce button disabled.
	/// </summary>
	private int inputCount;
	/// <summary>
	/// Holds the most units that current resources and space allow, as computed by GetMaxCount; a
	/// value of zero disables the slider for an unlocked army.
	/// </summary>
	private int maxCount;
	private WallManagerCtrl wallManagerCtrl ; 
	
	protected override void Awake()
	{
		base.Awake();
		wallManagerCtrl = ManagerPanelCtrl as WallManagerCtrl ; 
	}
	
	public override void  Init()
	{
		base.Init();
		mailPanelTitle.Text = I18NManager.Instance.GetProp("wall.panel.0.title");
		slider.SetValueChangedDelegate(OnPracBarSliderChanged);
		picPric.Text = I18NManager.Instance.GetProp("wall.produce.pic.pric");
		pricCount.SetLeftText(I18NManager.Instance.GetProp("wall.produce.count.left"));
		idleSpace.SetLeftText(I18NManager.Instance.GetProp("wall.produce.space.left"));
		picAttribute.Text = I18NManager.Instance.GetProp("wall.produce.pic.attr");
		attack.SetLeftText(I18NManager.Instance.GetProp("wall.produce.attr.attack.left"));
		defence.SetLeftText(I18NManager.Instance.GetProp("wall.produce.attr.defence.left"));
		range.SetLeftText(I18NManager.Instance.GetProp("wall.produce.attr.life.left"));
		population.SetLeftText(I18NManager.Instance.GetProp("wall.produce.attr.pop.left"));
		cityWallSpace.ClearContent();
		btnProduce.Text = I18NManager.Instance.GetProp("wall.produce.btn.practice");
		btnProduce.SetValueChangedDelegate(OnProduceBtnPressed);
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch(args.Id)
		{
		case 400:
			PageList<ArmyInfo> attrs = args.Data as PageList<ArmyInfo>;
			
			List<ArmyInfo> infos =  attrs.ItemList;
			selectScrollList.ClearList(true);
			for(int i = 0 ; i < infos.Count ; i++)
			{
				GameObject itemGO = CreateSelectItem(infos[i],i);
				selectScrollList.AddItem(itemGO);
			}
			//重置默认
			SelectWallArmsItemCtrl tempCtrl = selectScrollList.GetItem(0).gameObject.GetComponent<SelectWallArmsItemCtrl>();
			// Passing force false makes the row call OnSelectPricArmy, which fills the info panel
			// for this first army as the default choice.
			tempCtrl.SetSelect(true, false);
			// The manager panel is shown only after the list is ready, and only if it is not
			// already visible.
			if(!wallManagerCtrl.IsShowing)
			{
				wallManagerCtrl.ShowPanel();
			}
			break;
		case 402:
			break;
		};
	}
	
	public int GetCostTimeStr(ArmyInfo armyInfo ,int count)
	{
		// Multiplies the per-unit time by count and by one plus AdditionRes, divides by 1000 and
		// drops any fraction: DisciplineTime 60000, count 3 and AdditionRes 0 give 180.
		return (int)(armyInfo.DisciplineTime*count*(1+armyInfo.AdditionRes)/1000);
	}
	/// <summary>
	/// 选择枪兵显示属性
	/// </summary>
	public void SelectShowPricInfo(ArmyInfo armyInfo)
	{
		if(armyInfo == null)
		{
			return ;
		}
		//生产费用
		string colorTag = armyInfo.HasAddition()?"[#4a961c]":"[#000000]"; 
		pricTime.LoadContent(colorTag + I18NManager.Instance.GetProp("wall.produce.time.left"),colorTag + DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo,1) ,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));		
		pricCount.SetRightText("[#000000]" + 0);
		//空闲
		idleSpace.SetRightText("[#000000]" + 0);
		//数量拉条
		sliderCount.SetRightText("[#000000]" + 0);
		slider.Value = 0;
		// Resets to an empty slider, which also recomputes maxCount and leaves inputCount at zero.
		SilderCalcCondition(armyInfo ,0 );
		//需求建筑
		if(armyInfo.RequireBuildings.Count == 0)
		{
			postionBuildingText.Text = string.Empty ;
		}
		else
		{
			// Only the first required building is shown, and its line turns red when the wall
			// building's level is below the required level.
			int level = armyInfo.RequireBuildings[0].Level;
			string buildingName = armyInfo.RequireBuildings[0].Name;
			int wallLv = wallManagerCtrl.WallBuildingCtrl.SelfCityBuilding.Level;
			postionBuildingText.Text = string.Format((wallLv >= level ? "[#000000]" : "[#ff0000]") +  I18NManager.Instance.GetProp("wall.produce.cond.building"),buildingName,level);
		}
		attack.SetRightText("[#000000]" + armyInfo.MinAttack);
		defence.SetRightText("[#000000]" + armyInfo.Defence);
		range.SetRightText("[#000000]" + armyInfo.AttackRange);
		population.SetRightText("[#000000]" + armyInfo.CostPopulation);
	}
	
	public void SilderCalcCondition(ArmyInfo armyInfo ,float percent)
	{
		CityResourceData resourceData = UserManager.Instance.CityResourceData;
		maxCount = GetMaxCount(resourceData,armyInfo);
		// Floors the slider's share of the maximum, so maxCount 25 at a slider value of 0.5 gives
		// 12.
		inputCount = Mathf.FloorToInt(maxCount*percent);
		sliderCount.SetRightText("[#000000]" + maxCount);
		sliderCount.SetLeftText("[#000000]" + 0);
		//默认显示
		pricCount.SetRightText("[#000000]" + inputCount);
		// Shows the free space left after this order: SurCount 100, CostPopulation 2 and
		// inputCount 12 show 76.
		idleSpace.SetRightText("[#000000]" + (armyInfo.SurCount - armyInfo.CostPopulation*inputCount));
		//计算所需资源  时间、金石木尘  和 空闲
		if(maxCount == 0){//显示1级数量时所需的资源  红色
			string colorTag = armyInfo.HasAddition()?"[#4a961c]":"[#000000]"; 
			pricTime.LoadContent(colorTag + I18NManager.Instance.GetProp("wall.produce.time.left"),colorTag + DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo,1) ,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			// Nothing can be produced here, so one-unit costs are shown. Each cost is red when the
			// stock divided by that cost is zero, and a zero cost stays black.
			if(armyInfo.CostGold == 0)
			{
				gold.Text = "[#000000]" + armyInfo.CostGold;
			}
			else
			{
				gold.Text = resourceData.GoldAmount / armyInfo.CostGold != 0 ? "[#000000]" + armyInfo.CostGold : "[#ff0000]" + armyInfo.CostGold;
			}
			if(armyInfo.CostWood == 0)
			{
				wood.Text = "[#000000]" + armyInfo.CostWood;
			}
			else
			{
				wood.Text = resourceData.WoodAmount / armyInfo.CostWood != 0 ? "[#000000]" + armyInfo.CostWood : "[#ff0000]" + armyInfo.CostWood;
			}
			// inputCount is zero in this branch, so the space cost turns red only when IdleSpace
			// is zero.
			costSpace.Text = (armyInfo.IdleSpace- armyInfo.CostPopulation*inputCount != 0) ? "[#000000]" + armyInfo.CostPopulation : "[#ff0000]" + armyInfo.CostPopulation;		
		}else if(inputCount == 0){//显示第一个条件界面  黑色 inputCount是0时的界面即无法生产数量为0的界面
			string colorTag = armyInfo.HasAddition()?"[#4a961c]":"[#000000]"; 
			pricTime.LoadContent(colorTag + I18NManager.Instance.GetProp("wall.produce.time.left"),colorTag + DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo,1) ,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			wood.Text = "[#000000]" + armyInfo.CostWood ;
			gold.Text = "[#000000]" + armyInfo.CostGold ;
			costSpace.Text = "[#000000]" + armyInfo.CostPopulation ;
		}else{
			string colorTag = armyInfo.HasAddition()?"[#4a961c]":"[#000000]"; 
			// Shows totals for inputCount units, including the time from GetCostTimeStr.
			pricTime.LoadContent(colorTag + I18NManager.Instance.GetProp("wall.produce.time.left"),colorTag + DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo,inputCount) ,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			wood.Text = "[#000000]" + armyInfo.CostWood*inputCount ;
			gold.Text = "[#000000]" + armyInfo.CostGold*inputCount ;
			costSpace.Text = "[#000000]" + armyInfo.CostPopulation*inputCount; 		
		}
	}

	public GameObject CreateSelectItem(ArmyInfo data , int index)
	{
		GameObject itemGO = GameObject.Instantiate(selectWallArmyItemPrefab) as GameObject;
		SelectWallArmsItemCtrl ctrl = itemGO.GetComponent<SelectWallArmsItemCtrl>();
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = data;
		arg.SendDelegate = new EZValueChangedDelegate(OnSelectPricArmy);
		ctrl.InitItem(this,arg);
		return itemGO;
	}
	
	private void OnSelectPricArmy(IUIObject obj)
	{
		// The mask button's Data holds its row, set in SelectWallArmsItemCtrl.UpdateItem.
		SelectWallArmsItemCtrl ctrl = (obj as IEZDragDrop).Data as SelectWallArmsItemCtrl;
		for(int i = 0 ; i < selectScrollList.Count ; i ++)
		{
			SelectWallArmsItemCtrl comp = (selectScrollList.GetItem(i)).gameObject.GetComponent<SelectWallArmsItemCtrl>();
			if(comp == ctrl)
			{
				// Passing force true keeps SetSelect from calling this handler again for every
				// row.
				comp.SetSelect(true,true);
			}
			else
			{
				comp.SetSelect(false,true);
			}
		}
		// This runs SilderCalcCondition at zero, so maxCount and inputCount are fresh for the
		// enable checks below. Because inputCount is zero, an unlocked army's produce button stays
		// off until the slider moves.
		SelectShowPricInfo(ctrl.ArmyData);
		//设置锁定界面
		if(!ctrl.Open)
		{
			// A locked army can neither change the amount nor be produced.
			slider.controlIsEnabled = btnProduce.controlIsEnabled = false ;
		}
		else
		{
			slider.controlIsEnabled = maxCount == 0 ? false : true ;
			btnProduce.controlIsEnabled = 	inputCount == 0 ? false : true ;
		}
	}
	
	private SelectWallArmsItemCtrl GetSelecttWallArmsItemCtrl()
	{
		// Returns the first row in a selected state, or null if there is none, in which case both
		// handlers below do nothing.
		for(int i = 0 ; i < selectScrollList.Count ; i ++)
		{
			SelectWallArmsItemCtrl comp = (selectScrollList.GetItem(i)).gameObject.GetComponent<SelectWallArmsItemCtrl>();
			if(comp.IsSelect())
			{
				return comp ;
			}
		}
		return null ;
	}
	
	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed ();
		// Clears the amounts so a reopened tab does not reuse the last order.
		inputCount  = maxCount = 0;
	}
	
	private void OnPracBarSliderChanged(IUIObject obj)
	{
		SelectWallArmsItemCtrl selectCtrl = GetSelecttWallArmsItemCtrl();
		if(selectCtrl == null)
		{
			return ;
		}
		// Recomputes the amount for the selected army at the slider's position and enables the
		// button based on the result.
		SilderCalcCondition(selectCtrl.ArmyData , slider.Value);
		btnProduce.controlIsEnabled = 	inputCount == 0 ? false : true ;
	}
	
	private void OnProduceBtnPressed(IUIObject obj)
	{
		//发送生产
		SelectWallArmsItemCtrl selectCtrl = GetSelecttWallArmsItemCtrl();
		if(selectCtrl == null)
		{
			return ;
		}
		// Orders inputCount units of the selected army at the wall building for the player's city.
		wallManagerCtrl.SendLoadProduceingArmy(wallManagerCtrl.WallBuildingCtrl.SelfCityBuilding.Id , 
			selectCtrl.ArmyData.Aid , 
			inputCount,
			UserManager.Instance.playerInfo.CityId);
	}
	
	//计算数量
	private int GetMaxCount(CityResourceData res , ArmyInfo info)
	{
		// A resource the army does not cost stays at float.MaxValue, so it never lowers the
		// minimum.
		float foodCount = float.MaxValue;
		float woodCount = float.MaxValue;
		float stoneCount = float.MaxValue;
		float ironCount = float.MaxValue;
		if(info.CostFood > 0)
		{
			foodCount = res.FoodAmount / info.CostFood;
		}
		if(info.CostWood > 0)
		{
			woodCount = res.WoodAmount / info.CostWood;
		}
		if(info.CostStone > 0)
		{
			stoneCount = res.StoneAmount / info.CostStone;
		}
		if(info.CostIron > 0)
		{
			ironCount = res.IronAmount / info.CostIron;
		}
		float spaceCount = float.MaxValue;
		if(info.CostPopulation > 0)
		{
			spaceCount = info.SurCount / info.CostPopulation;
		}

		float goldCount = float.MaxValue;
		if(info.CostGold > 0)
		{
			goldCount = res.GoldAmount / info.CostGold;
		}
		
		// The smallest per-resource count wins: if food allows 33, wood allows 25 and nothing else
		// is costed, the result is 25.
		float tempMin = Mathf.Min(foodCount,woodCount);
		tempMin = Mathf.Min(tempMin,stoneCount);
		tempMin = Mathf.Min(tempMin,ironCount);
		if(goldCount >= 0)
		{
			tempMin = Mathf.Min(tempMin,goldCount);
		}
		if(spaceCount >= 0)
		{
			tempMin = Mathf.Min(tempMin,spaceCount);
		}
		int tempInt = Mathf.FloorToInt(tempMin);
		// Clamping to the range from 0 to tempInt turns a negative count into 0 and leaves any
		// other count unchanged.
		return Mathf.Clamp(tempInt,0,tempInt);
	}
}
