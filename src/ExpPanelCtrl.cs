/*
 * Runs the expedition panel, where the player picks a free general and how many soldiers of each
 * army to send, within limits from the server, and then submits the expedition. OpenSelf stores
 * the caller's args and requests army data (404). That reply fills the army list and requests the
 * free generals (511), whose reply fills the general list. Picking a general requests its details
 * (503), which set the soldier cap, reset every slider and show the panel. Slider moves update
 * selectMap and the totals; OnExpPress validates the selection and sends 801, and that reply loads
 * a scene or opens a bubble depending on the mode.
 */
using System.Collections.Generic;
using SelveLix.Data;
using SelveLix;
using UnityEngine;
using System;


public class ExpPanelCtrl : AbstractBasePanelCtrl
{

	//军队列表
	public GameObject expArmyPrefab;
	//武将列表
	public GameObject expGeneralPrefab;

	public CustomUIScrollList armyScroll;
	public CustomUIScrollList generalScroll;
	
	public AttributeCompCtrl totalExpCostFood;
	public AttributeCompCtrl totalExpCount;
	
	public AttributeCompCtrl fcLimit;
	
	public AttributeCompCtrl genFCText;
	
	public SpriteText expExplicitDetail;
	public SpriteText armyTitle;
	public SpriteText generalTitle;
	
	public UIButton expBtn;
	public UIButton closeBtn;
	public SpriteText actionPointCount;
	public AttributeCompCtrl apCostText;
	public SpriteText apCostColonText;
	
	public SpriteText armyNoContentShow;
	public SpriteText genNoContentShow;
	
	public GameObject expGuideAniObj;
	
	#region server cmd
	public const int CMD_FREE_GENERALS = 511;

	public const int CMD_EXPEDITION_ARMYS = 404;

	public const int CMD_SUBMIT_EXPEDITION = 801;

	public const int CMD_GENERAL_DETAIL = 503;

	#endregion

	/// <summary>
	/// 士兵选中状态
	/// </summary>
	private Dictionary<long, int> selectMap;
	
	/// <summary>
	/// Maps army id to army and is rebuilt on each army reply; selectMap uses the same keys, so
	/// every id in selectMap can be looked up here.
	/// </summary>
	private Dictionary<long, CityArmy> cityArmyDir;
	
	/// <summary>
	/// Cap on the total soldiers across all armies, taken from the selected general's Uplimit in
	/// the detail reply; while it is zero, every slider clamps to zero soldiers.
	/// </summary>
	private int expUplimt;
	
	/// <summary>
	/// Food for the current selection, rebuilt from scratch on every slider change as ExpCostFood
	/// times the chosen count for each army.
	/// </summary>
	private int totalCostFood;
	
	private NetClient client;
	
	/// <summary>
	/// Cached in Awake and handed to each list item, so its radio button or slider calls back into
	/// this panel.
	/// </summary>
	private EZValueChangedDelegate OnGeneralSelectChanged;

	private EZValueChangedDelegate OnArmySelectChanged;
	
	protected override void Awake()
	{
		base.Awake();
		OnGeneralSelectChanged = OnSelectGen;
		OnArmySelectChanged = OnSliderChanged;
		// The dismiss handler is added to any existing one, while the bring and start-dismiss
		// handlers replace whatever was set before.
		OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
		OnPanelCompleteBring = OnPanelCompleteBring1;
		OnPanelStartDismiss = OnPanelStartDismiss1;
	}
	
	public void OnPanelCompleteBring1()
	{
		// A culling mask of 0 makes the main camera render nothing while the panel is up.
		Util.FindMainCameraAndModifyCullingMask(0);
	}
	
	public void OnPanelStartDismiss1()
	{
		// Sets the main camera back to every layer except 8 and 15 as the panel starts to close.
		Util.FindMainCameraAndModifyCullingMask(~((1 << 8) | (1 << 15)));
	}
	
	private void OnPanelCompleteDismiss1()
	{
		// Clears the per-opening state so the next OpenSelf starts from fresh server data.
		senderArgs = null;
		expPanelData = null;
		totalCostFood = 0;
		expUplimt = 0;
		info = null;
	}

	public UIPanelBase mailPanel;

	protected override UIPanelBase GetBasePanel()
	{
		return mailPanel;
	}

	public override void Init()
	{
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);

		closeBtn.SetValueChangedDelegate(OnClosePress);
		expBtn.SetValueChangedDelegate(OnExpPress);
		
		armyTitle.Text = I18NManager.Instance.GetProp("exp.army.title");
		generalTitle.Text = I18NManager.Instance.GetProp("exp.general.title");
		expExplicitDetail.Text = I18NManager.Instance.GetProp("exp.explicit.info");
		
		totalExpCount.SetLeftText(I18NManager.Instance.GetProp("exp.army.total"));
		totalExpCostFood.SetLeftText(I18NManager.Instance.GetProp("exp.army.costfood"));
		
		apCostText.SetLeftText(I18NManager.Instance.GetProp("exp.army.apcost.left"));
		apCostColonText.Text = I18NManager.Instance.GetProp("exp.army.apcost.left.colon");
		// 目前是遗留星引导，需要指导就的显示
		if(!PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
		{
			// The guide animation stays hidden unless this user's war-guide key is set; the help
			// key below turns it on regardless and also disables the close button.
			expGuideAniObj.SetActiveRecursively(false);
		}
		
		if(PlayerPrefs.HasKey("_HELPCTRL8"))
		{
			expGuideAniObj.SetActiveRecursively(true);
			closeBtn.controlIsEnabled = false;
		}
	}

	public GeneralInfoCompCtrl generalInfoCompCtrl;

	private void OnSelectGen(IUIObject obj)
	{
		UIRadioBtn btn = obj as UIRadioBtn;
		
		// Only a change to selected requests details; a change to unselected is ignored.
		if (!btn.Value)
		{
			return;
		}

		ExpGeneralsItemCtrl item = obj.Data as ExpGeneralsItemCtrl;
		SendLoadExpFullGeneralInfo(item.GenInfo.Id);
	}

	private GameObject CreateArmyItem(CityArmy army, int expType)
	{
		GameObject armyItem = Instantiate(expArmyPrefab) as GameObject;
		ExpArmyInfoCtrl armyCtrl = armyItem.GetComponent<ExpArmyInfoCtrl>();

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = army;
		// The expedition mode from senderArgs travels in args.Id, so each army item receives it.
		args.Id = expType;
		args.SendDelegate = this.OnArmySelectChanged;

		armyCtrl.InitItem(this, args);

		return armyItem;
	}

	private GameObject CreateGeneralListItem(GeneralAttributeData info, int count)
	{
		GameObject obj = Instantiate(expGeneralPrefab) as GameObject;
		obj.name = "gen - " + info.Id + " - " + count;
		ExpGeneralsItemCtrl ctrl = obj.GetComponent<ExpGeneralsItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		// The list position goes in args.Id and also makes the object name unique.
		args.Id = count;
		args.Data = info;
		args.SendDelegate = this.OnGeneralSelectChanged;
        
		ctrl.InitItem(this, args);
		return obj;
	}

	private void OnClosePress(IUIObject obj)
	{
		HidePanel();
	}

	/// <summary>
	/// 远征执行判断
	/// 1. 行动力必须满足
	/// 2. 粮草必须满足
	/// 3. 武将血量必须充足
	/// 4. 战争类型下总战斗力不能超过上限
	/// </summary>
	/// <param name="obj"></param>
	private void OnExpPress(IUIObject obj)
	{
		// Checks run in a fixed order and stop at the first failure with a tip: no generals, no
		// armies (silently), action points, food, general selected and its details loaded, general
		// health, the fight-power cap in modes 1 and 6, and at least one army with soldiers.
		if (generalScroll.Count == 0)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.gen.none"));
			return;
		}
		if (armyScroll.Count == 0) {
			return;
		}

		// 行动力必须满
		if ((int)(expPanelData.PageNo - (int)expPanelData.Attr["costap"]) < 0)
		{
			// Reached when PageNo, which holds the player's action points, is below
			// Attr["costap"]; for example, 3 points against a cost of 5 gives -2 and blocks.
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.tip.noactionpoint"));
			return;
		}

		// 粮草必须满
		if ((int)(expPanelData.PageSize - totalCostFood) < 0)
		{
			// PageSize holds the food on hand; this check fails only when the selection's food
			// exceeds it, so spending exactly all of the food passes.
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.tip.nofood"));
			return;
		}

		// Needs both the selected list item, which supplies the id to submit, and the detail reply
		// in info, which supplies the health to check.
		GeneralAttributeData genAtt = GetSelectGeneral();

		if (genAtt == null || info == null)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.gen.unselect"));
			return;
		}

		// Health below 60% of the maximum blocks, e.g. 55/100 = 0.55; the float casts keep integer
		// division from turning every partial ratio into 0.
		if (((float)info.AttData.HpNow / (float)info.AttData.HpMax) < 0.6f)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.tip.gen.hurt"));
			return;
		}
		
		// Only modes 1 and 6 have a fight-power cap; other modes go straight to building the
		// submission.
		switch (senderArgs.Id)
		{
			case 1:
			case 6:
				
				int totalFightPower = 0;
				
				// Sums CostPopulation times chosen count over every army (zero entries add
				// nothing), then adds the general's level times the player's GeneralFigterCap.
				foreach(KeyValuePair<long, int> item in selectMap)
				{
					int cost = cityArmyDir[item.Key].CostPopulation;
					totalFightPower += GetArmyFightPower(cost, item.Value);
				}
				
				totalFightPower+= GetGeneralFightPower(genAtt);
				
				// 总战斗力不能超过上限
				if (totalFightPower > (int)expPanelData.Attr["fclim"])
				{
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.tip.gen.overflow.fp"));
					return;
				}
				break;
		}
		// Only armies with a positive count are sent, so a selection with every slider at zero
		// stops here.
		Dictionary<long, int> submitExp = new Dictionary<long, int>();
		foreach (KeyValuePair<long, int> item in selectMap)
		{
			if (item.Value > 0)
			{
				submitExp.Add(item.Key, item.Value);
			}
		}
		if (submitExp.Count == 0)
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("exp.tip.army.none"));
			return;
		}
		
		SoundManager.Instance.PlayExpClick(this.audio);
		// Sends the general's id with the map of army id to count; the reply reaches
		// LoadSubmitExpArmy through OnResponse.
		SendSubmitExpArmy(submitExp, genAtt.Id);
	}

	public GeneralAttributeData GetSelectGeneral()
	{
		// Returns the first item in list order that reports itself selected, or null when none is.
		int num = generalScroll.Count;
		for (int i = 0; i < num; i++)
		{
			IUIObject item = generalScroll.GetItem(i);
			ExpGeneralsItemCtrl genItem = item.gameObject.GetComponent<ExpGeneralsItemCtrl>();
			if (genItem.IsSelect())
			{
				return genItem.GenInfo;
			}
		}

		return null;
	}

    private void OnSliderChanged(IUIObject obj)
	{
		
		// The slider's Data is the army item, which gives access to its CityArmy.
		UISlider slider = (UISlider)obj;
		ExpArmyInfoCtrl armyCtrl = (ExpArmyInfoCtrl)slider.Data;
		
		int cot = 0;
	
		int totalArmysFight = 0;
		
		// 当前武将战斗力
		GeneralAttributeData gen = GetSelectGeneral();
		// A null general counts as zero fight power.
		int genFP = GetGeneralFightPower(gen);
		
		totalCostFood = 0;
		
		int neqZeroCount = 0;
		
		// Totals every other army's current selection: cot counts soldiers, totalCostFood their
		// food, and totalArmysFight their fight power, along with how many of them are non-zero.
		// This army's old value is left out because it is about to be replaced.
		foreach(KeyValuePair<long, int> item in selectMap)
		{
			if (item.Key == armyCtrl.cityArmy.Id)
			{
				continue;
			}
			
			if (item.Value > 0)
			{
				neqZeroCount++;
				totalArmysFight += cityArmyDir[item.Key].CostPopulation * item.Value;
			}
			
			cot+= item.Value;
			totalCostFood += (int)(cityArmyDir[item.Key].ExpCostFood * item.Value);
		}
		
		// A slider moved while four or more other armies already hold soldiers is set back to 0,
		// and the rest of the update is skipped.
		if (neqZeroCount >= 4)
		{
			slider.Value = 0;	
			return;
		}
		
		totalArmysFight+= genFP;
		
		// 就近分配
		float changeProp = slider.Value;
		// The count follows the slider fraction, rounded down: 50 soldiers at 0.6 gives 30.
		int orgAssignCnt = Mathf.FloorToInt(armyCtrl.cityArmy.Count * slider.Value);
		
		// Clamps to the general's cap: with a cap of 100 and 80 already chosen elsewhere, 30
		// becomes 20 and the slider moves to 20/50 = 0.4. The delegate is removed around the write
		// so that setting Value does not re-enter this method.
		if (cot + orgAssignCnt > expUplimt)
		{
			orgAssignCnt = expUplimt - cot;
			changeProp = Convert.ToSingle(orgAssignCnt) / armyCtrl.cityArmy.Count;
			slider.RemoveValueChangedDelegate(OnSliderChanged);
			slider.Value = changeProp;
			slider.SetValueChangedDelegate(OnSliderChanged);
		}
		
		switch (senderArgs.Id)
		{
			case 2:
				break;
			case 1:
			case 6:
					// Others plus the general plus this army must stay within Attr["fclim"]. For
					// example, with a cap of 500, others at 480, CostPopulation 2 and 20 soldiers,
					// the total is 520, so the army drops to (500 - 480) / 2 = 10 soldiers and the
					// slider to 10/Count. A negative remainder becomes 0.
					int phyFightPower = GetArmyFightPower(armyCtrl.cityArmy.CostPopulation, orgAssignCnt);
					int thqFightPower = (int)expPanelData.Attr["fclim"];
					if (phyFightPower + totalArmysFight > thqFightPower)
					{
						phyFightPower = thqFightPower - totalArmysFight;
						phyFightPower = phyFightPower < 0 ? 0 : phyFightPower;
						orgAssignCnt = phyFightPower / armyCtrl.cityArmy.CostPopulation;						
						changeProp = Convert.ToSingle(orgAssignCnt) / armyCtrl.cityArmy.Count;
						slider.RemoveValueChangedDelegate(OnSliderChanged);
						slider.Value = changeProp;
						slider.SetValueChangedDelegate(OnSliderChanged);
					}
				
					// The total is shown in black while within the cap and in red above it.
					string headCol = totalArmysFight + phyFightPower <= thqFightPower ? 
									"[#000000]" : "[#ff0000]";
				string val = headCol + string.Format("{0}/{1}", totalArmysFight + phyFightPower, thqFightPower);
				fcLimit.SetRightText(val);
				break;
		}
		
		// The clamped count is stored, and the soldier and food totals shown then include it; the
		// food total turns red once it reaches or passes the food on hand.
		selectMap[armyCtrl.cityArmy.Id] = orgAssignCnt;
		
		cot += orgAssignCnt;
		totalCostFood += (int)(armyCtrl.cityArmy.ExpCostFood * orgAssignCnt);
		armyCtrl.CalcExpArmy(changeProp);
		string AP_COUNT_FORMAT = I18NManager.Instance.GetProp("exp.army.apcount.format");
		string showCnt = string.Format(AP_COUNT_FORMAT, cot, expUplimt);
		totalExpCount.SetRightText(showCnt);
		string showCost = string.Format(AP_COUNT_FORMAT, totalCostFood, expPanelData.PageSize);
		totalExpCostFood.SetRightText((totalCostFood >= expPanelData.PageSize ? "[#ff0000]" : "[#000000]") + showCost);
	}
	
	
	
	/// <summary>
	/// Army reply data: ItemList holds the armies, PageNo is read as action points, PageSize as
	/// food, and PageCount is shown as the maximum action points. Attr holds the action cost
	/// (costap) and the fight-power cap (fclim).
	/// </summary>
	private PageList<CityArmy> expPanelData;

	private void LoadContent(object sender, ChangeUIEventArgs args)
	{
		// Applies a parsed reply to the UI; args.Id carries the command number that produced it.
		switch (args.Id)
		{
			case CMD_EXPEDITION_ARMYS:
				// 我方队伍，锐士，粮食，等信息根用户信息绑定
				expPanelData = args.Data as PageList<CityArmy>;	

				List<CityArmy> dataSource = expPanelData.ItemList;

				// Both maps are rebuilt and both lists cleared, so the general list, which the
				// free-general reply fills next, also starts empty.
				cityArmyDir = new Dictionary<long, CityArmy>();
				
				selectMap = new Dictionary<long, int>();
				armyScroll.ClearList(true);
				generalScroll.ClearList(true);
				foreach (CityArmy army in dataSource)
				{
					selectMap.Add(army.Id, 0);
					cityArmyDir.Add(army.Id, army);
					// Reads senderArgs, so OpenSelf must have run first.
					GameObject armyItem = CreateArmyItem(army, senderArgs.Id);
					armyScroll.AddItem(armyItem);
				}
				
				if (dataSource.Count == 0)
				{	
					armyNoContentShow.Text = I18NManager.Instance.GetProp("exp.army.nocontent");
				}
				else
				{
					armyNoContentShow.Text = string.Empty;
				}
				
				// Mode 2 has no fight-power cap, so its label is cleared; modes 1 and 6 show it.
				switch(senderArgs.Id)
				{
					case 2:
						fcLimit.ClearContent();
						break;
					case 1:
					case 6:
						fcLimit.SetLeftText(I18NManager.Instance.GetProp("exp.army.fc.limit"));
						break;
				}
				
				

				actionPointCount.Text = "[#000000]" + string.Format(I18NManager.Instance.GetProp("exp.army.apcount.format"), expPanelData.PageNo, expPanelData.PageCount);

				apCostText.SetRightText("[#000000]" + ((int)expPanelData.Attr["costap"]).ToString());
				
				for (int i = 0; i < armyScroll.Count; i++)
				{
					armyScroll.GetItem(i).gameObject.GetComponent<CustomUIListItemContainer>().ScanChildren();
				}
				// The general list is requested only after the armies are in place, because the
				// detail reply later zeroes selectMap entries by walking cityArmyDir.
				SendLoadFreeGenList(UserManager.Instance.playerInfo.CityId);
				break;
			case CMD_SUBMIT_EXPEDITION:
				break;
			case CMD_GENERAL_DETAIL:
				
				info = args.Data as GeneralInfo;

				args.Boolean = true;
				// The general's Uplimit becomes the soldier cap, and every army's selection is
				// zeroed so that choices made under another general do not carry over.
				expUplimt = info.AttData.Uplimit;
				
				foreach(long key in cityArmyDir.Keys)
				{
					selectMap[key] = 0;
				}

				string AP_COUNT_FORMAT = I18NManager.Instance.GetProp("exp.army.apcount.format");
				string expCount = string.Format(AP_COUNT_FORMAT, 0, expUplimt);
				totalExpCount.SetRightText(expCount);
				totalExpCostFood.SetRightText("[#000000]" + string.Format(AP_COUNT_FORMAT, 0, expPanelData.PageSize));

				switch(senderArgs.Id)
				{
					case 2:
						genFCText.ClearContent();
						
						break;
					case 1:
					case 6:
						// The general alone can exceed the cap; for example, level 10 times a
						// GeneralFigterCap of 30 gives 300 against a cap of 250, which is shown in
						// red.
						int genFC = GetGeneralFightPower(info.AttData.Level);
						int tfclo = (int)expPanelData.Attr["fclim"];
						string col = genFC <= tfclo ? "[#000000]" : "[#ff0000]";
						string val = col + string.Format("{0}/{1}", genFC, tfclo);
						fcLimit.SetRightText(val);
						genFCText.LoadContent(I18NManager.Instance.GetProp("exp.gen.fight.left"), 
										 "[#000000]" + GetGeneralFightPower(info.AttData.Level));
						break;
				}
				
				// reset army count
				for (int i = 0; i < armyScroll.Count; i++)
				{
					ExpArmyInfoCtrl armyInfoCtrl = armyScroll.GetItem(i).gameObject.GetComponent<ExpArmyInfoCtrl>();
					armyInfoCtrl.ResetNumber();
				
					// 引导设置值
					if(PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
					{
						armyInfoCtrl.slider.Value = 0.5f;
					}
					// When both guide keys are set, the later value of 0.6 wins.
					if(PlayerPrefs.HasKey("_HELPCTRL8"))
					{
						armyInfoCtrl.slider.Value = 0.6f;
					}
 
				}
				
				generalInfoCompCtrl.LoadContent(this, args);
				
				// The panel is first shown here, once a general's details have loaded.
				if (!IsShowing)
				{
					ShowPanel();
				}
				
				break;
			case CMD_FREE_GENERALS:
				PageList<GeneralAttributeData> infos = args.Data as PageList<GeneralAttributeData>;
				for (int i = 0; i < infos.ItemList.Count; i++)
                {
                    GameObject obj = CreateGeneralListItem(infos.ItemList[i], i);
				
					generalScroll.AddItem(obj);
                }
				// The first general is selected; the panel is shown in this branch only when there
				// are no generals, and otherwise the detail branch shows it.
				if (infos.ItemList.Count > 0)
				{
					ExpGeneralsItemCtrl gen = (generalScroll.GetItem(0) as CustomUIListItemContainer).abstractCommonListItemCtrl as ExpGeneralsItemCtrl;
					gen.SetSelect(true, false);
					genNoContentShow.Text = string.Empty;
				}
				else
				{
					genNoContentShow.Text = I18NManager.Instance.GetProp("exp.gen.none");
					generalInfoCompCtrl.LoadContent(this, new ChangeUIEventArgs(false));
					if (!IsShowing)
					{
						ShowPanel();
					}
				}
				generalScroll.LateUpdate();
				break;
		}
	}

	/// <summary>
	/// Soldiers times CostPopulation, e.g. 20 times 2 gives 40.
	/// </summary>
	private int GetArmyFightPower(int cospop, int count)
	{
		return count * cospop;
	}
	
	private int GetGeneralFightPower(GeneralAttributeData attData)
	{
		return attData == null ? 0 : GetGeneralFightPower(attData.Level);
	}
	
	private int GetGeneralFightPower(int genLevel)
	{
		// Level times the player's GeneralFigterCap.
		return genLevel * UserManager.Instance.playerInfo.GeneralFigterCap;
	}

	private void OnResponse(int cmd, UJObject param)
	{
		// The do/while(false) lets a null reply break out after the tip; commands other than the
		// four are ignored.
		do
		{
			if (param == null)
			{
				TipBoxCtrl.Instance.Show("Response ERROR:Class ExpPanelCtrl .cmd:" + cmd);
				break;
			}
			
			if (cmd == CMD_EXPEDITION_ARMYS)
			{
				LoadExpeditionArmys(param);
			}
			else if (cmd == CMD_SUBMIT_EXPEDITION)
			{
				LoadSubmitExpArmy(param);
			}
			else if (cmd == CMD_GENERAL_DETAIL)
			{
				LoadExpFullGeneralInfo(param);
			}
			else if (cmd == CMD_FREE_GENERALS)
			{
				LoadFreeGenList(param);
			}
		} while (false);
	}
	
    public void SendLoadFreeGenList(long cid)
    {
        UJObject uo = UJObject.NewInstance();
        uo.PutLong("cid", cid);
		// The sid of 2 tags this request; LoadFreeGenList drops replies with any other sid.
		uo.PutInt("sid", 2);
        client.SendRequest(CMD_FREE_GENERALS, uo);
    }

    //武将具体信息
    private void LoadFreeGenList(UJObject param)
    {
		int sid = param.GetInt("sid");
		if (sid != 2)
		{
			return;
		}
		
        // A state of -1 is logged and drops the reply; a missing data array gives an empty list,
        // which the UI shows as no generals.
        int state = param.GetInt("state");
        if (state == -1)
        {
            Debug.LogWarning("LoadFreeGenList : " + param.GetUtfString("msg"));
            return;
        }


        List<GeneralAttributeData> fullGenInfoList = new List<GeneralAttributeData>();
		UJArray arays = param.GetUJArray("data");
		if (arays != null)
		{
			for (int i = 0; i < arays.Size(); i++)
	        {
	            GeneralAttributeData info = new GeneralAttributeData();
	            info.LoadFromUJObject(arays.GetUJObject(i));
	            fullGenInfoList.Add(info);
	        }
		}
       
        PageList<GeneralAttributeData> dataBind = new PageList<GeneralAttributeData>(0, 0, 0, fullGenInfoList);
        ChangeUIEventArgs uiargs = new ChangeUIEventArgs();
        uiargs.Data = dataBind;
        uiargs.Id = CMD_FREE_GENERALS;
        LoadContent(this, uiargs);
    }
	

	public void SendLoadExpeditionArmys(int type, int mode, long ecid)
	{
		UJObject uo = UJObject.NewInstance();
		uo.PutInt("type", type);
		uo.PutInt("mode", mode);
		// 势力ID
		uo.PutLong("ecid", ecid);
		// Sends type 7, the caller's mode, the target id and the current PVE difficulty.
		uo.PutInt("hardlevel",PVEMapManager.PVEType);
		client.SendRequest(CMD_EXPEDITION_ARMYS, uo);
	}

	private void LoadExpeditionArmys(UJObject param)
	{
		int state = param.GetInt("state");
		// Any state other than 1 shows the server message and goes no further, so the panel stays
		// unopened.
		if (state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}

		List<CityArmy> toDispList = new List<CityArmy>();
		UJArray armsData = param.GetUJArray("data");
		if (armsData != null && armsData.Size() > 0)
		{
			int num = armsData.Size();
			for (int i = 0; i < num; i++)
			{
				UJObject obj = armsData.GetUJObject(i);
				CityArmy info = new CityArmy();
				info.LoadFromUJObject(obj);
				
				// Armies with no soldiers are left out of the list.
				if (info.Count == 0)
					continue;
				
				toDispList.Add(info);
			}
		}
		
		int maxActPoint = param.GetInt("maxactpoint");
		int actPoint = param.GetInt("actpoint");
		int actCost = param.GetInt("costap");
		
		int foodCnt = param.GetInt("food");
		
		int fcLimit = param.GetInt("figcap");
		
		// Action points, food and maximum action points go into the PageList constructor, with the
		// action cost and fight-power cap stored in Attr.
		PageList<CityArmy> dataBind = new PageList<CityArmy>(actPoint, foodCnt, maxActPoint, toDispList);
		dataBind.Attr["costap"] = actCost;
		dataBind.Attr["fclim"] = fcLimit;

		ChangeUIEventArgs uiargs = new ChangeUIEventArgs();
		uiargs.Data = dataBind;
		uiargs.Id = CMD_EXPEDITION_ARMYS;
		
		LoadContent(this, uiargs);

	}

	public void SendLoadExpFullGeneralInfo(long cgid)
	{
		UJObject uo = UJObject.NewInstance();
		uo.PutLong("cgid", cgid);
		// The sid of 3 tags this request; LoadExpFullGeneralInfo drops replies with another sid.
		uo.PutInt("sid", 3);

		client.SendRequest(CMD_GENERAL_DETAIL, uo);
	}

	//武将具体信息
	private void LoadExpFullGeneralInfo(UJObject param)
	{
		int sid = param.GetInt("sid");
		if (sid != 3)
		{
			Debug.Log("sid >>> : " + sid);
			return;
		}

		int state = param.GetInt("state");
		if (state == -1)
		{
			Debug.LogWarning("LoadExpFullGeneralInfo : " + param.GetUtfString("msg"));
			return;
		}

		Debug.Log("is this run ???");
		
		GeneralInfo fullInfo = new GeneralInfo();
		fullInfo.LoadFromUJObject(param);
		
		fullInfo.RemoveDisableSkill();

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = fullInfo;
		args.Id = CMD_GENERAL_DETAIL;
		LoadContent(this, args);
	}
	
	
	private void SendSubmitExpArmy(Dictionary<long, int> expArmys, long genId)
	{
		UJObject obj = UJObject.NewInstance();
		UJObject eobj = UJObject.NewInstance();
		
		// sobj describes the sending side: the player's city, league and general, plus one
		// caid/count entry per army.
		obj.PutLong("scid", UserManager.Instance.playerInfo.CityId);
		obj.PutLong("sleaid", UserManager.Instance.playerInfo.LeagueId);
		obj.PutLong("scgid", genId);
		
		UJArray ary = UJArray.NewInstance();
		foreach(KeyValuePair<long, int> item in expArmys)
		{	
			UJObject armyObj = UJObject.NewInstance();
			armyObj.PutLong("caid", item.Key);
			armyObj.PutInt("count", item.Value);
			ary.AddUJObject(armyObj);
		}
		obj.PutUJArray("sdata", ary);
		
		// The target follows the shape built by CreateArgs: modes 1, 2 and 6 send it as ecid, and
		// other modes send it as eleaid together with posnum.
		switch(senderArgs.Id)
		{
			case 1:
			case 2:
			case 6:
				eobj.PutLong("ecid", (long)senderArgs.Attachment["batid"]);
				break;
			default:
				eobj.PutLong("eleaid", (long)senderArgs.Attachment["batid"]);
				eobj.PutInt("posnum", (int)senderArgs.Attachment["posnum"]);
				break;
		}
		
		UJObject submit = UJObject.NewInstance();
		submit.PutInt("mode", senderArgs.Id);
		submit.PutUJObject("sobj", obj);
		submit.PutUJObject("eobj", eobj);
		submit.PutInt("hardlevel", PVEMapManager.PVEType);
		client.SendRequest(CMD_SUBMIT_EXPEDITION, submit);
	}
	
	private void LoadSubmitExpArmy(UJObject param)
	{
		int state = param.GetInt("state");
		if (state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		
		long battleId = param.GetLong("bid");
		int scene = param.GetInt("sceid");

		// 设置玩家状态
		UserManager.Instance.playerInfo.State = PlayerInfo.BATTLE;
		UserManager.Instance.playerInfo.BattleId = battleId;
		
		// Modes 1 and 6 load the PVE war scene for the returned scene index, mode 2 closes the
		// panel and shows a bubble with the general's icon and name, and modes 3 to 5 load scene
		// 11.
		switch(senderArgs.Id)
		{
			case 1:
			case 6:
				
				PVEBattleManager.battleId = battleId;
				Debug.Log("battleId : " + battleId + "  scene:" + scene);
				PVEBattleManager.expType = senderArgs.Id;
				StartCoroutine(Util.LoadScene(Util.GetPVE_WAR_INDEXByIndex(scene)));
				
				break;
			case 2:
				GeneralAttributeData gen = GetSelectGeneral();
				if (gen == null)
				{
					return;
				}
				HidePanel();
				senderArgs = null;
				BubblePanelCtrl bpc = BubblePanelCtrl.Instance();
				Texture2D avata = Resources.Load("general/icon/" + gen.Avata) as Texture2D;
				ChangeUIEventArgs args = BubblePanelCtrl.CreateArgs(I18NManager.Instance.GetProp("exp.bub.tip.text"), 
								I18NManager.Instance.GetProp("exp.bub.tip.btn"), avata, gen.Name);
				bpc.OpenSelf(this, BubblePanelCallback, null, args);
				break;
			case 3:
				StartCoroutine(Util.LoadScene(11));
				break;
			case 4:
				StartCoroutine(Util.LoadScene(11));
				break;
			case 5:
				StartCoroutine(Util.LoadScene(11));
				break;
		}
	}

	public void BubblePanelCallback(int callBackCMD, System.Object sender, ChangeUIEventArgs args, out bool destoryCallBack, 
        out bool closePanel, ChangeUIEventArgs attr)
    {
        // Only callback command 5 sets both out flags to true; every other command leaves them
        // false.
        destoryCallBack = closePanel = false;

        switch (callBackCMD)
        {
            case 5:
                destoryCallBack = closePanel = true;
                break;
        }
    }

	/// <summary>
	/// 创建参数
	/// </summary>
	/// <param name="expType">
	/// 远征类型
	/// </param>
	/// <param name="battleTypeId">
	/// 种类ID
	/// </param>
	/// <param name="posNum">
	/// 位置编号
	/// </param>
	/// <returns>
	/// 参数
	/// </returns>
	public static ChangeUIEventArgs CreateArgs(int expType, long battleTypeId, int posNum)
	{
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = expType;
		
		args.Attachment = new Dictionary<string, object>();
		// Modes 1, 2 and 6 store only the target id; other modes also store posnum, which
		// SendSubmitExpArmy reads for those modes.
		switch(expType)
		{
			case 1:
			case 2:
			case 6:
				args.Attachment["batid"] = battleTypeId;
				break;
			default:
				args.Attachment["batid"] = battleTypeId;
				args.Attachment["posnum"] = posNum;
				break;
		}
		
		return args;
	}
	
	private ChangeUIEventArgs senderArgs;

	public void OpenSelf(object sender, ChangeUIEventArgs args)
	{
		senderArgs = args;
		// Opening starts with the army request; the panel appears only after the replies chain
		// through to a general's details or to an empty general list.
		SendLoadExpeditionArmys(7, senderArgs.Id, (long)senderArgs.Attachment["batid"]);
	}
	
	private GeneralInfo info;
}
