/*
 * A second battle-report panel that sends the same report command and lays out the result picture,
 * each side's general and army losses, up to seven reward icons and extra widgets per battle type.
 * ShowPanel turns off any RadarArrows in the scene, stores the callback, sender and attribute, and
 * sends the request. OnResponse passes the shared command to SendLoadBattleReport_Itnl, which
 * builds the report, fires the callback with CALLBACK_CMD_RESPONES and calls ShowReportInfo; that
 * method ends with ShowPanel. Icons come from two prefabs and are placed as children of cells
 * named "cell_N".
 */
using UnityEngine;
using SelveLix.Data;
using SelveLix;


public class BattleReportV2Ctrl : AbstractBasePanelCtrl {
	
	public const int CALLBACK_CMD_BTN_PRESSED = 1;
	public const int CALLBACK_CMD_RESPONES = 2;

	public GameObject expGuideAniObj;
	
	public GameObject resIconPrefab;
	
	public GameObject bagItemPrefab;
	
	public UIPanelBase contentPanel;
	
	public UIStateToggleBtn resultPic;
	
	public SpriteText attackTitle;
	
	public SimpleSprite attGenIcon;
	
	public SpriteText attGenLevelText;
	
	public SpriteText attGenNameText;
	
	public SpriteText attGenLife;
	
	public UIProgressBar attLifebar;
	
	public Transform attackDamageCells;
	
	public SpriteText defenseTitle;
	
	public SimpleSprite defGenIcon;
	
	public SpriteText defGenLevelText;
	
	public SpriteText defGenNameText;
	
	public SpriteText defGenLife;
	
	public UIProgressBar defLifebar;
	
	public Transform defenseDamageCells;
	
	public UIScrollList scrollList;
	
	public Transform normalRewardCells;
	
	public UIButton lotteryBtn;
	
	public SpriteText lotteryText;
	
	public UIButton backBtn;
	
	public Transform[] specialTrans;
	
	public UIProgressBar evaluateBar;
	
	public SpriteText rewardTitle;
	
	private NetClient client;
	
	private object sender;
	
	public BattleReport report;
	
	private ChangeUIEventArgs attribute;
	
	private Util.ChangeUIEventCallBack callback;
	
	public override void Init() {
		
		base.Init();
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(new NetClient.OnResponseDelegate(OnResponse));
		backBtn.SetValueChangedDelegate(OnReportBackBtnPressed);
		lotteryBtn.SetValueChangedDelegate(OnLotteryBtnPressed);
		// The guide animation shows only while the "_HELPCTRL8" preference key exists; the back
		// button deletes that key.
		if(PlayerPrefs.HasKey("_HELPCTRL8"))
			{
				expGuideAniObj.SetActiveRecursively(true);
			}
		else{
			expGuideAniObj.SetActiveRecursively(false);
		}
	}
	
	protected override UIPanelBase GetBasePanel() {
		return contentPanel;
	}
	
	public void ShowPanel(object sender, Util.ChangeUIEventCallBack callBack
		, long reportId, ChangeUIEventArgs attribute ) {
		RadarArrows rad = FindObjectOfType(typeof(RadarArrows)) as RadarArrows;
		if(rad != null)
		{
			rad.enabled = false;
		}
		this.callback = callBack;
		this.sender = sender;
		this.attribute = attribute;
		SendLoadBattleReport(reportId);
		
	}
	
	/// <summary>
	/// The callback reports through its out parameters whether to drop the stored callback and
	/// attribute and whether to hide this panel.
	/// </summary>
	private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args) {
        if (callback != null) {
            bool isHideParent;
            bool isImmediately;
            callback(callBackCMD, sender, args, out isImmediately, out isHideParent, attribute);
		if (isImmediately)
		{
                callback = null;
                sender = null;
                attribute = null;
            }
            if (isHideParent) {
                HidePanel();
            }
        }
    }
	
	private void ShowReportInfo(BattleReport report)
	{
		// The toggle state name is built from the result, so a result of 2 selects "st_2".
		resultPic.SetToggleState("st_" + report.result);
		// Any result other than 1 gets the lose title.
		if(report.Result ==  1)// win
		{
			rewardTitle.Text = I18NManager.Instance.GetProp("report.reward.title.win");
		}
		else
		{
			rewardTitle.Text = I18NManager.Instance.GetProp("report.reward.title.lose");
		}
		 // Each entry fills the attack or the defense block by its Camp, so two entries with the
		 // same camp leave the later one shown.
		 foreach(ExpPlayer ep in report.ExpPlList)
		 {
			 InitPlayer(ep);
		 }
		 ((UIListItemContainer)scrollList.GetItem(0)).ScanChildren();
		 scrollList.RepositionItems();
		 // Old reward icons are cleared from every cell first, so icons from a previous report do
		 // not stay behind.
		 foreach(Transform t in normalRewardCells)
		 {
			Util.Clear(t,true);
		 }
		 for(int i = 0;i < report.listTrophies.Count;i++)
		 {
			 Trophies trophies = report.listTrophies[i];
			// The loop stops past index 6, so at most seven trophies fill cell_1 to cell_7 and the
			// rest are not shown.
			if(i > 6)
				break;
			 Transform tmp = normalRewardCells.FindChild("cell_"+(i+1));
			 // Bag items get a level and quality frame. Every other kind gets a count icon raised
			 // 8 units inside its cell.
			 if(trophies.mainClass == Trophies.BAGITEM)
			 {
				 GameObject item =	CreateBagItem(trophies.displayId,trophies.level,trophies.quality);
				 Util.AsChild(item.transform, tmp);
					
			 }
			 else
			 {
			   GameObject g = CreateItemIcon(trophies.displayId,trophies.count);
				Util.AsChild(g.transform, tmp);
					g.transform.localPosition = Vector3.up * 8;
			 }
		 }
		 // Type 1 hides the evaluation widget in specialTrans[0]. Lottery state 1 then shows the
		 // lottery widget with Times in its text, state 2 hides it, and other states leave it as
		 // it was. Types 2, 8 and 9 show the evaluation bar and hide the lottery widget. Any other
		 // type leaves both widgets as they were.
		 switch(report.BatType)
		 {
		 case 1:
			HideTransform(specialTrans[0],true);
			switch(report.LotteryState)
			{
			case 1:
				lotteryText.Text = string.Format(I18NManager.Instance.GetProp("pvp.lottery.btn.tip"),report.Times);
				HideTransform(specialTrans[1],false);
				break;
			case 2:
				HideTransform(specialTrans[1],true);
				break;
			}
			break;

		case 2:
		case 8:
		case 9:	
			evaluateBar.Value = report.GetScoreShowLevel(); 
			HideTransform(specialTrans[0],false);
			HideTransform(specialTrans[1],true);
			break;
		 }
		 ShowPanel();
	}
	
	/// <summary>
	/// When the guide key exists, the back button clears it and NEXTEXPHELP and stores
	/// NEWPLAYERHELPEND, ending the guide flow before the callback runs.
	/// </summary>
	private void OnReportBackBtnPressed(IUIObject uiObj) {
		if(PlayerPrefs.HasKey("_HELPCTRL8"))
		{
         	PlayerPrefs.DeleteKey("_HELPCTRL8");
			PlayerPrefs.DeleteKey("NEXTEXPHELP");
			PlayerPrefs.SetString("NEWPLAYERHELPEND", "helpEnd");  
			Debug.Log("PlayerPrefs.DeleteKey (NEXTEXPHELP);");        
		}
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = report;
        QuickCallBack(CALLBACK_CMD_BTN_PRESSED, sender, arg);
    }
	
	/// <summary>
	/// This panel hides first, then the LotteryPanelCtrl found in the scene is shown; the lookup
	/// assumes one exists.
	/// </summary>
	private void OnLotteryBtnPressed(IUIObject obj)
	{
		HidePanel();
		LotteryPanelCtrl lp = FindObjectOfType(typeof(LotteryPanelCtrl)) as LotteryPanelCtrl;
		lp.ShowPanel();
	}
	
	/// <summary>
	/// Camp 1 fills the attack block and any other camp fills the defense block. For the defense
	/// side, name, level and icon change only when generalName is non-empty; otherwise the previous
	/// general stays.
	/// </summary>
	private	void InitPlayer(ExpPlayer bp)
		{
			if(bp.Camp == 1)
			{
				attackTitle.Text = bp.cityName;
				attGenNameText.Text = bp.generalName;
				attGenLevelText.Text = System.Convert.ToString(bp.genralLevel);
				Texture2D t =  Resources.Load("general/icon/"+bp.generalAvatar) as Texture2D;
				attGenIcon.renderer.materials[0].mainTexture = t;
				attGenIcon.SetUVs(new Rect(0,0,1,1));
				attGenLife.Text = bp.generalHpNow + "/"+bp.generalHpMax;
				// Max(1, …) keeps a zero maximum from dividing by zero. For example, 30 of 120 hp
				// gives 0.25.
				attLifebar.Value = (float)bp.generalHpNow / Mathf.Max(1,bp.generalHpMax);
				
				foreach(Transform t1 in attackDamageCells)
				{
					Util.Clear(t1,true);
				}
				// The loss count for army i goes into cell_(i+1), and the army id is mapped
				// through Util.armyRel to an icon index.
				for(int i = 0;i < bp.ArmyList.Count;i++)
				{
					ReportArmy ar = bp.ArmyList[i];		
					GameObject g = CreateItemIcon(Util.armyRel[ar.armyId],ar.loseCount);
					Transform tmp = attackDamageCells.FindChild("cell_"+(i+1));
					Util.AsChild(g.transform, tmp);
					g.transform.localPosition = Vector3.up * 8;
				}
			}
			else
			{
				defenseTitle.Text =bp.cityName;
				if(!string.IsNullOrEmpty(bp.generalName))
				{
					defGenNameText.Text = bp.generalName;			
					defGenLevelText.Text = System.Convert.ToString(bp.genralLevel);
					Texture2D t =  Resources.Load("general/icon/"+bp.generalAvatar) as Texture2D;
					defGenIcon.renderer.materials[0].mainTexture = t;
					defGenIcon.SetUVs(new Rect(0,0,1,1));
				}
				// The defense life bar and text update even when no general name came back.
				defLifebar.Value = (float)bp.generalHpNow /Mathf.Max(1, bp.generalHpMax);
				defGenLife.Text = bp.generalHpNow + "/"+bp.generalHpMax;
				foreach(Transform t1 in defenseDamageCells)
				{
					Util.Clear(t1,true);
				}
				for(int i = 0;i < bp.ArmyList.Count;i++)
				{
					ReportArmy ar = bp.ArmyList[i];		
					GameObject g = CreateItemIcon(Util.armyRel[ar.armyId],ar.loseCount);
					Transform tmp = defenseDamageCells.FindChild("cell_"+(i+1));
					Util.AsChild(g.transform, tmp);
					g.transform.localPosition = Vector3.up * 8;
				}
			}
			
			
		}
		
		/// <summary>
		/// Builds a count badge from resIconPrefab: the "count" child shows the number and the
		/// "item icon" child gets the 64x64 frame that Util.GetUVByIndex picks for the display
		/// index.
		/// </summary>
		private GameObject CreateItemIcon(int display, int count) {
			GameObject obj = Instantiate(resIconPrefab) as GameObject;
			SpriteText label = obj.transform.FindChild("count").GetComponent<SpriteText>();
			label.Text = System.Convert.ToString(count);
			SimpleSprite sp = obj.transform.FindChild("item icon").GetComponent<SimpleSprite>(); 
			sp.Setup(64, 64, Util.GetUVByIndex(display), new Vector2(64,64));			
			sp.InitUVs();
			sp.Unclip();
			return obj;
		}
		
		/// <summary>
		/// Builds a bag-item badge. The icon texture loads from "general/bag item/&lt;display&gt;",
		/// the level uses a localized format, and the frame toggles to "st_&lt;quality&gt;".
		/// </summary>
		private GameObject CreateBagItem(int display, int level, int quality)
		{
			GameObject obj = Instantiate(bagItemPrefab) as GameObject;
			UIStateToggleBtn tb = obj.GetComponent<UIStateToggleBtn>();
			SpriteText label = obj.transform.FindChild("level").GetComponent<SpriteText>();		
			SimpleSprite sp = obj.transform.FindChild("icon").GetComponent<SimpleSprite>(); 
			Texture2D t =  Resources.Load("general/bag item/"+display) as Texture2D;
			sp.renderer.materials[0].mainTexture = t;
			sp.SetUVs(new Rect(0,0,1,1));

			label.Text = string.Format(I18NManager.Instance.GetProp("general.my.equipment.level"), level);
			tb.SetToggleState("st_"+quality,true);
			return obj;
		}	
	public void SendLoadBattleReport(long reportId) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("rid", reportId);
		// The request carries only the report id under "rid".
		client.SendRequest(BattleReportCtrl.CMD_LOAD_BATTLE_REPORT, param, false);
	}
	
	private void OnResponse(int cmd, UJObject param) {
		// A null payload is only logged; only the shared report command is handled.
		if (param == null) {
			Debug.LogWarning("Response Error."
				+ "Class BattleReportV2Ctrl ."
				+ "cmd:" + cmd);
			return;
		}
		
		switch(cmd)
		{
		case BattleReportCtrl.CMD_LOAD_BATTLE_REPORT:
			SendLoadBattleReport_Itnl(param);
			break;
		}
	}
	
	private void SendLoadBattleReport_Itnl(UJObject param) {
		
		int state = param.GetInt("state");
		// Any state other than 1 is logged and leaves the previous report and display in place.
		if (state != 1) {
			Debug.LogWarning("SendLoadBattleReport_Itnl ST: " + state);
			return;
		}
		
		report = new BattleReport();
		report.LoadFromUJObject(param);
		ChangeUIEventArgs argss = new ChangeUIEventArgs();
		argss.Data = report;
		// The callback gets the report before ShowReportInfo draws it and shows the panel.
		QuickCallBack(CALLBACK_CMD_RESPONES, sender, argss);
		ShowReportInfo(report);
	}
}
