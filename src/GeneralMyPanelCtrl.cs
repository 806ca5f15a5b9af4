/*
 * Drives the owned-generals tab. UpdateContent reacts to messages keyed by args.Id: case 502 fills
 * the left list with one radio row per general, and case 503 rebuilds the right-hand content list
 * for the selected general. Selecting a row, changing skill points, star upgrades, speed-ups and
 * closing the equipment panel all call generalManagerPanelCtrl.SendLoadFullGeneralInfo for the
 * selected general. lastScrollPos is saved before most of those reloads and applied when case 503
 * rebuilds the content; it is reset to 0 when a different general is chosen. The pstar_ fields
 * hold star-upgrade state for the star upgrade button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 
///  FileName：GeneralMyPanelCtrl.cs
///  Description：武将管理面板的我的武将页面
///  
/// </summary>
public class GeneralMyPanelCtrl : AbstractTabPanelCtrl {
    /// <summary>
    /// 武将面板标题
    /// </summary>
    public SpriteText mailPanelTitle;
    
    /// <summary>
    /// 解雇按钮
    /// </summary>
    public UIButton layoffBtn;
    
    /// <summary>
    /// 列表标题
    /// </summary>
    public SpriteText scrollTitle;
    
    /// <summary>
    /// 拥有人数
    /// </summary>
    public SpriteText personNum;
    
    /// <summary>
    /// 列表控件
    /// </summary>
    public CustomUIScrollList scrollMyGens;
    
    /// <summary>
    /// 列表Item预制件
    /// </summary>
    public GameObject myGensListItemPrefab;

    /// <summary>
    /// 内容控件
    /// </summary>
    public CustomUIScrollList contentScrollList;
    
	/// <summary>
	/// 内容基本属性Item预制件
	/// </summary>
	public GameObject generalMyAttItemPrefab;

	/// <summary>
	/// 内容图片行Item预制
	/// </summary>
	public GameObject contentPicLinePrefab;
	
	/// <summary>
	/// 内容技能Item预制件
	/// </summary>
	public GameObject generalMySkillItemPrefab;
	
	/// <summary>
	/// 内容装备工具条预制件
	/// </summary>
	public GameObject equipmentBarPrefab;
	
	/// <summary>
	///使用技能技能点属性条控件
	/// </summary>
	public AttributeCompCtrl skillPoint;        
        
    	
    /// <summary>
    /// Page of owned generals from the last 502 message. Besides ItemList, its PageNo is displayed
    /// as the skill point value and passed to skill rows as their current points.
    /// </summary>
    private PageList<GeneralAttributeData> gensAttPage;
    
    /// <summary>
    /// Content list scroll position that the next 503 rebuild scrolls back to.
    /// </summary>
    private float lastScrollPos = 0;

	/// <summary>
	/// Cast of managerPanelCtrl taken in Awake; every request this tab sends goes through it.
	/// </summary>
	private GeneralManagerPanelCtrl generalManagerPanelCtrl;
	/// <summary>
	/// The pstar_ fields are copied from the general most recently rendered by
	/// CreateGeneralBaseAttItemPrefab. Case 519 later overwrites the remaining count or the next
	/// time from the reply.
	/// </summary>
	private int pstar_remaning = 0;
	private long pstar_nexttime = 0;
	private long pstar_cgid = 0;
	private string pstar_msg = string.Empty;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.lastScrollPos = 0;
    }
    
	protected override void Awake ()
	{
		base.Awake();
		generalManagerPanelCtrl = this.managerPanelCtrl as GeneralManagerPanelCtrl;
	}
	
	
	public override void Init ()
	{
		base.Init ();
		mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.2.title");
		
		layoffBtn.SetValueChangedDelegate(this.OnLayoffBtnDown);

		scrollTitle.Text = I18NManager.Instance.GetProp("general.my.scroll.title");

	}
	
	/// <summary>
	/// Reads the GeneralInfo that SetLayoffBtnControl stored in the button's Data. A general with
	/// any equipment is refused with a tip. Otherwise a confirm box opens with the general's name
	/// formatted into its message.
	/// </summary>
	private void OnLayoffBtnDown(IUIObject uiObj)
	{
        GeneralInfo geninfo = (uiObj as IEZDragDrop).Data as GeneralInfo;
        if(geninfo == null)
        {
            return;
        }
        
        if(geninfo.GenEquips.Length != 0)
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("general.my.hasequipcannotlayoff"));
            return;
        }
        
		ChangeUIEventArgs temp = ConfirmBoxCtrl.CreateSelfArgs(null, string.Format(I18NManager.Instance.GetProp("general.my.confirm.layoff"), geninfo.AttData.Name), null,null);
		
		ConfirmBoxCtrl.Instance.OpenSelf (this, OnConfirmBoxCallBack, new ChangeUIEventArgs(geninfo ), temp);
	}

	public void OnConfirmBoxCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both out flags start false because every path must assign them. Command 2 sends the
		// layoff for the GeneralInfo in attr.Data with the player's city id and closes the box.
		// Command 1 only closes it, and command 3 leaves it open.
		closePanel = destoryCallBack = false;
		switch (callBackCMD) 
		{
			case 3:
				break;
			case 2:
				GeneralInfo geninfo = attr.Data as GeneralInfo;
				
				generalManagerPanelCtrl.SendLayOfMyGen(geninfo.AttData.Id, UserManager.Instance.playerInfo.CityId);
				closePanel = destoryCallBack = true;
				
				break;
			case 1:
				closePanel = destoryCallBack = true;
				break;
		}
	}
	
	

    protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch(args.Id)
		{
		// Case 504 is only logged.
		case 504:
			Debug.Log("CMD_FIRE_MY_GENERAL");
			break;
		case 503:
			// Only sid 1 rebuilds the content list. The order is a title, the base attributes, the
			// equipment bar, then, if HaveSkills is true, a skills title and one row per skill.
			if((int)args.Attachment["sid"] != 1)
			{
				break;
			}
			
			this.contentScrollList.ClearList(true);
			
			GeneralInfo info = args.Data as GeneralInfo;

			//标题1
			string str = I18NManager.Instance.GetProp("general.my.content.pic.genattr");
			this.contentScrollList.AddItem(this.CreatePicLinePrefab(str));
			
			//基本属性
			this.contentScrollList.AddItem(this.CreateGeneralBaseAttItemPrefab(info.AttData));
			this.contentScrollList.AddItem(this.CreateGeneralEquipmentBarPrefab(info));

			//标题2			
			if(info.HaveSkills ())
			{
				string tempStr = I18NManager.Instance.GetProp("general.my.content.pic.genskl");
				this.contentScrollList.AddItem(this.CreatePicLinePrefab(tempStr));
				
				//武将技能
				GeneralSkill[] geninfo = info.GenSkills;
				for(int i = 0, count = geninfo.Length; i < count; i++)
				{
					// Only the last skill row gets isHide true; with three skills, only i == 2
					// does. Each row compares its skill against gensAttPage.PageNo as the current
					// points.
					this.contentScrollList.AddItem(this.CreateGeneralMySkillItemPrefab(geninfo[i], i == count - 1, gensAttPage.PageNo));
				}
			}
			
			// Layoff availability is recomputed for the rebuilt general before the saved scroll
			// position is applied.
			SetDefaultSelectItemCanPress(info);
			this.contentScrollList.ScrollListTo(this.lastScrollPos);
			break;
		case 502:
			// Replaces the whole left list and shows the page's PageNo as the skill point figure.
			this.gensAttPage = args.Data as PageList<GeneralAttributeData>;
			List<GeneralAttributeData> list = this.gensAttPage.ItemList;
			int itemCount = list.Count;
			
			this.scrollMyGens.ClearList(true);
			for(int i = 0; i < itemCount; i ++)
			{
				this.scrollMyGens.AddItem(this.CreateMyGenItem(list[i], i));
			}
			this.skillPoint.SetRightText("[#000000]" + this.gensAttPage.PageNo);	
			
			this.personNum.Text = string.Format(I18NManager.Instance.GetProp("general.my.scroll.count"),itemCount);
			
			// With at least one general, the first row is selected and its full info requested.
			// With none, the layoff button is disabled and no general is attached.
			if(itemCount > 0)
			{
				this.SetDefaultSelectItem(0);
			}
			else
			{
				this.SetLayoffBtnControl(false, null);
			}
			
			this.scrollMyGens.RepositionItems();
			// Scrolls to a tiny non-zero position now, and BugScrollFixed scrolls to exactly 0 one
			// frame later.
			this.scrollMyGens.ScrollListTo(0.0001f);
			//内部脚本要求延迟一帧执行
			StartCoroutine(BugScrollFixed());
			
			break;
		case 508:
			
			// Case 508 carries the new skill point value as args.Data. Storing it in
			// gensAttPage.PageNo makes skill rows built on the next 503 compare against it.
			int skillP = (int)args.Data;
			gensAttPage.PageNo = skillP;

			this.skillPoint.SetRightText("[#000000]" + skillP);
			
			GeneralMyListItemCtrl itemc1 = GetSelectItem();
			// Reloads the selected general after the points change. The position saved next is
			// applied by the following 503 rebuild.
			generalManagerPanelCtrl.SendLoadFullGeneralInfo(itemc1.GenData.Id, 1);
			//保存滚动列表的位置
			this.lastScrollPos = this.contentScrollList.ScrollPosition;
			break;
		case 2800:
			// Case 2800 only reloads the selected general and saves the scroll position.
			GeneralMyListItemCtrl itemc2 = GetSelectItem();
			generalManagerPanelCtrl.SendLoadFullGeneralInfo(itemc2.GenData.Id, 1);
			//保存滚动列表的位置
			this.lastScrollPos = this.contentScrollList.ScrollPosition;
			break;
		case 519:
			// Case 519 always refreshes city resources. Result 0 records a new next time for star
			// upgrades. Result 1 records the remaining count and reloads the selected general. Any
			// other result changes nothing further.
			UserManager.Instance.SendLoadCityResource();			
			int result = (int)args.Attachment["result"];
			switch(result)
			{
			case 0:
				pstar_nexttime = (long)args.Attachment["nexttime"];
				break;
			case 1:
				pstar_remaning = (int)args.Attachment["remaning"];
				GeneralMyListItemCtrl item = GetSelectItem();
				generalManagerPanelCtrl.SendLoadFullGeneralInfo(item.GenData.Id, 1);
				//保存滚动列表的位置
				this.lastScrollPos = this.contentScrollList.ScrollPosition;
				break;
			}
			break;
		}
	}
	
	private IEnumerator BugScrollFixed()
	{
		// yield return null resumes this coroutine on the next frame, after the 502 rebuild has
		// run.
		yield return null;
		this.scrollMyGens.ScrollListTo(0f);
	}
	
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{}
	
	
	
	protected override void ReleaseTabResource ()
	{
		base.ReleaseTabResource();
	}
    
    /// <summary>
    /// Layoff is allowed only when more than two generals are listed and the general's state is 0.
    /// With exactly two rows, the button is disabled whatever the state.
    /// </summary>
    public void SetDefaultSelectItemCanPress(GeneralInfo info)
    {
        //武将数小于等于武将选择上限则无法解雇
        if(this.scrollMyGens.Count <= 2)
        {
            SetLayoffBtnControl(false, info);
            return;
        }
        
        //队伍状态不为空闲则无法解雇
        if(info.AttData.GetGenShowStateIcon() != 0)
        {
            SetLayoffBtnControl(false, info);
            return;
        }
        
        SetLayoffBtnControl(true, info);
    }
    
    
    /// <summary>
    /// Enabling also stores the general in the button's Data, which OnLayoffBtnDown reads back.
    /// Both branches reuse the same label with a different colour prefix.
    /// </summary>
    public void SetLayoffBtnControl(bool isControl, GeneralInfo info)
    {
        if(isControl)
        {
            this.layoffBtn.Text = "[#f0d399]" + I18NManager.Instance.GetProp("general.my.layoffbtn");
            this.layoffBtn.controlIsEnabled = true;
            this.layoffBtn.Data = info;
        }
        else
        {
            this.layoffBtn.Text = "[#808080]" + I18NManager.Instance.GetProp("general.my.layoffbtn");
            this.layoffBtn.controlIsEnabled = false;
        }
    }
    
    /// <summary>
    /// Scans the rows in order and returns the first whose radio button is on, or null when none
    /// is.
    /// </summary>
    public GeneralMyListItemCtrl GetSelectItem()
    {
    	int len = this.scrollMyGens.Count;
    	for(int i = 0; i < len; i ++)
    	{
    	    GeneralMyListItemCtrl itemCtrl = this.scrollMyGens.GetItem(i).gameObject.GetComponent<GeneralMyListItemCtrl>();
    	    if(itemCtrl.CheckSelected())
    	    {
    	        return itemCtrl;
    	    }
    	}
    	
    	return null;
    }
    
    /// <summary>
    /// Valid indexes run from 0 to Count - 1, so on an empty list every index throws
    /// ArgumentOutOfRangeException. The row is selected with force, which keeps OnSelectMyGensList
    /// out, and the load request is sent here instead.
    /// </summary>
    public void SetDefaultSelectItem(int index)
    {
    	int len = this.scrollMyGens.Count;
	    	
    	if(index < 0 || index > len - 1)
    	{
    		throw new System.ArgumentOutOfRangeException();
    	}
    	
    	GeneralMyListItemCtrl itemCtrl = this.scrollMyGens.GetItem(index).gameObject.GetComponent<GeneralMyListItemCtrl>();
        itemCtrl.SetSelect(true, true);
        
        generalManagerPanelCtrl.SendLoadFullGeneralInfo(itemCtrl.GenData.Id, 1);
    }
    

   
    

	/// <summary>
	/// A skill row receives the skill as Data, the current points as Id, and both button delegates
	/// in Attachment under the keys the item reads. It receives isHide as Boolean.
	/// </summary>
	private GameObject CreateGeneralMySkillItemPrefab(GeneralSkill skill, bool isHide, int curSkillPoints)
	{
		GameObject item = Instantiate(generalMySkillItemPrefab) as GameObject;
		GeneralMySkillItemCtrl itemCtrl = item.GetComponent<GeneralMySkillItemCtrl>();

		//添加列表条目值
		ChangeUIEventArgs ret = new ChangeUIEventArgs();
        ret.Data = skill;
        ret.Id = curSkillPoints;
        Dictionary<string, object> attachObj = new Dictionary<string, object>();
        attachObj.Add("probabilityBtn", new EZValueChangedDelegate(OnSkillProbabilityBtnPressed));
        attachObj.Add("learnBtn", new EZValueChangedDelegate(OnSkillLearnBtnPressed));
        ret.Attachment = attachObj;
        ret.Boolean = isHide;
        
		itemCtrl.InitItem(this, ret);

		return item;
	}

	/// <summary>
	/// Finds the general in the page that owns the clicked row's skill. If that skill cannot be
	/// learned yet, it opens the cost confirm box with Id 1, the same box OnSkillLearnBtnPressed
	/// opens.
	/// </summary>
	private void OnSkillProbabilityBtnPressed(IUIObject uiObj)
	{
	    GeneralMySkillItemCtrl itemCtrl = (uiObj as IEZDragDrop).Data as GeneralMySkillItemCtrl;
	    foreach(GeneralAttributeData tempData in this.gensAttPage.ItemList)
	    {
	        GeneralSkill tempSkill = itemCtrl.skillCompCtrl.GenSkill;
	        if(tempSkill.GeneralId == tempData.Id && !tempSkill.IsSkillCanLearn())
	        {
	            ChangeUIEventArgs args = new ChangeUIEventArgs();
	            args.Data = itemCtrl.GeneralSkill;
	            ChangeUIEventArgs cui = null;
	            args.Id = 1;
	            cui = ConfirmBoxCtrl.CreateSelfArgs(
	                string.Format(I18NManager.Instance.GetProp("general.my.cannotopenskill"), itemCtrl.GeneralSkill.LearnCost, itemCtrl.GeneralSkill.Name));
	            ConfirmBoxCtrl.Instance.OpenSelf(this, OnSkillOpenConfirmBoxCallBack, args, cui);
	        }
	    }
		
	}
	
	/// <summary>
	/// Finds the owning general by GeneralId, then stops searching. A learnable skill is upgraded
	/// only when the general's level exceeds the skill level plus one: a level 5 general can
	/// upgrade a level 3 skill but not a level 4 one. A max-level skill shows a tip instead. A
	/// skill that cannot be learned yet opens the cost confirm box.
	/// </summary>
	private void OnSkillLearnBtnPressed(IUIObject uiObj)
	{
	    GeneralMySkillItemCtrl itemCtrl = (uiObj as IEZDragDrop).Data as GeneralMySkillItemCtrl;
	    foreach(GeneralAttributeData tempData in this.gensAttPage.ItemList)
	    {
	        GeneralSkill tempSkill = itemCtrl.skillCompCtrl.GenSkill;
	        if(tempSkill.GeneralId == tempData.Id)
	        {
	            if(tempSkill.IsSkillCanLearn())
	            {
	                if(tempData.Level > tempSkill.Level + 1)
	                {
                        if(tempSkill.IsMaxLevel())
                        {
                        	TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("general.my.max.skill.level"));
                        }
                        else
                        {
                            generalManagerPanelCtrl.SendLoadUpgradeSkill(itemCtrl.GeneralSkill.Id, itemCtrl.GeneralSkill.GeneralId, UserManager.Instance.playerInfo.CityId);
                        
                            //保存滚动列表的位置
                            this.lastScrollPos = this.contentScrollList.ScrollPosition;
                        }
	                }
	                else
	                {
	                	TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("general.my.cannotupgradeskill"));
	                }
	            }
	            else
	            {
	                ChangeUIEventArgs args = new ChangeUIEventArgs();
		            args.Data = itemCtrl.GeneralSkill;
		            ChangeUIEventArgs cui = null;
		            args.Id = 1;
		            cui = ConfirmBoxCtrl.CreateSelfArgs(
		                string.Format(I18NManager.Instance.GetProp("general.my.cannotopenskill"), itemCtrl.GeneralSkill.LearnCost, itemCtrl.GeneralSkill.Name));
		            ConfirmBoxCtrl.Instance.OpenSelf(this, OnSkillOpenConfirmBoxCallBack, args, cui);
	            }
	            break;
	        }
	    }
	}
	
	public void OnSkillOpenConfirmBoxCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Command 2 reads the skill from attr.Data and the purchase kind from attr.Id. Kind 1
		// checks cash against LearnCost and kind 2 against BuyCost, and the open request is sent
		// only when cash suffices. City resources are requested again on command 2 whatever the
		// outcome.
		closePanel = destoryCallBack = false;
		switch (callBackCMD) 
		{
			case 3:
				break;
			case 2:
				GeneralSkill tempSkill = attr.Data as GeneralSkill;
				int buyType = attr.Id;
				
				switch(buyType)
				{
				case 2:
				    if(UserManager.Instance.CityResourceData.Cash >= tempSkill.BuyCost)
				    {
				        generalManagerPanelCtrl.SendLoadOpenGenSkill(tempSkill.GeneralId, tempSkill.Id, 2);
				    }
				    else
				    {
				        TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("general.my.openskill.not.enough.cash"));
				    }
					break;
				case 1:
				    if(UserManager.Instance.CityResourceData.Cash >= tempSkill.LearnCost)
				    {
					    generalManagerPanelCtrl.SendLoadOpenGenSkill(tempSkill.GeneralId, tempSkill.Id, 1);
				    }
				    else
				    {
				        TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("general.my.openskill.not.enough.cash"));
				    }
					break;
				}
				
	            UserManager.Instance.SendLoadCityResource();
				closePanel = destoryCallBack = true;
				break;
			case 1:
				closePanel = destoryCallBack = true;
				break;
		}
	}
	
	
	private GameObject CreatePicLinePrefab(string titleName)
	{
		GameObject item = Instantiate(contentPicLinePrefab) as GameObject;
		ContentPicListItemCtrl itemCtrl = item.GetComponent<ContentPicListItemCtrl>();

		//添加列表条目值
		ChangeUIEventArgs ret = new ChangeUIEventArgs();
	    ret.Name = titleName;
		itemCtrl.InitItem(this, ret);

		return item;
	}

	/// <summary>
	/// Besides building the row, this copies the general's star upgrade fields into the pstar_
	/// fields, so they follow whichever general was rendered last.
	/// </summary>
	private GameObject CreateGeneralBaseAttItemPrefab(GeneralAttributeData info)
	{
		GameObject item = Instantiate(generalMyAttItemPrefab) as GameObject;
		GenMyAttItemCtrl itemCtrl = item.GetComponent<GenMyAttItemCtrl>();

		//添加列表条目值
		Dictionary<string, object> attachObj = new Dictionary<string, object>();
        attachObj.Add("upgradeStarBtn", new EZValueChangedDelegate(OnUpgradeStarBtnPressed));
		ChangeUIEventArgs ret = new ChangeUIEventArgs();
		ret.Attachment = attachObj;
		ret.Data = info;
		ret.Boolean = true;
	    itemCtrl.InitItem(this, ret);
	    
	    pstar_nexttime = info.PstarNextTime;
	    pstar_remaning = info.PstarRemaning;
	    pstar_cgid = info.Id;
	    pstar_msg = info.PstarMsg;
	    
		return item;
	}

	
	
	/// <summary>
	/// The button is disabled when no upgrades remain. A next time of 0 goes straight to the
	/// confirm dialog. Otherwise Util.QuickJudgeTimeState gives the time left: a negative value
	/// also confirms, and a non-negative one opens the speed-up panel for this general.
	/// </summary>
	private void OnUpgradeStarBtnPressed(IUIObject obj)
	{
	    if(pstar_remaning <= 0)
	    {
	        UIButton upgradeBtn = obj.gameObject.GetComponent<UIButton>();
             upgradeBtn.controlIsEnabled =  false;
	        return;
	    }
	    
	    if(pstar_nexttime == 0)
	    {
	        //直接访问后台进行升级
	        ShowUpgradeStarConfirmDialog(pstar_cgid);
	        return;
	    }
	    
	    long timeleft;
		bool frag = Util.QuickJudgeTimeState(this.pstar_nexttime, out timeleft);
		if(timeleft < 0)
		{
	        //直接访问后台进行升级
		    ShowUpgradeStarConfirmDialog(pstar_cgid);
		}
		else
		{
		    ChangeUIEventArgs param = SpeedUpPanelCtrl.CreateArgs(9, pstar_cgid);
           	SpeedUpPanelCtrl sPanel = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
            sPanel.OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), param);
		}
	}
	
	/// <summary>
	/// The general id travels in Attachment under "cgid". It must stay a long, because
	/// OnUpgradeStarConfirmCallBack unboxes it with a long cast.
	/// </summary>
	private void ShowUpgradeStarConfirmDialog(long cgid)
	{
		ChangeUIEventArgs args = ConfirmBoxCtrl.CreateSelfArgs(null, pstar_msg, null, null);
		ChangeUIEventArgs ui = new ChangeUIEventArgs();
		ui.Attachment = new Dictionary<string, object>();
		ui.Attachment["cgid"] = cgid;
		ConfirmBoxCtrl.Instance.OpenSelf (this, OnUpgradeStarConfirmCallBack, ui, args);
	}
	
	public void OnUpgradeStarConfirmCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Command 2 sends the star upgrade for the stored id and closes the box. Command 1 only
		// closes it, and command 3 keeps it open.
		closePanel = destoryCallBack = false;
		switch (callBackCMD) 
		{
			case 3:
				break;
			case 2:
			    long cgid = (long)attr.Attachment["cgid"];
				
				generalManagerPanelCtrl.SendUpgradeStar(cgid);
				closePanel = destoryCallBack = true;
				break;
			case 1:
				closePanel = destoryCallBack = true;
				break;
		}
	}
	
	
	public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
	    // Command 5 refreshes city resources, reloads the selected general, saves the scroll
	    // position and closes the speed-up panel. Command 8 hides the manager panel. Commands 1 to
	    // 4, 6 and 7 leave everything as it is.
	    closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
        case 5:
			UserManager.Instance.SendLoadCityResource (false);
			GeneralMyListItemCtrl itemc2 = GetSelectItem();
			generalManagerPanelCtrl.SendLoadFullGeneralInfo(itemc2.GenData.Id, 1);
			//保存滚动列表的位置
			this.lastScrollPos = this.contentScrollList.ScrollPosition;
			closePanel = destoryCallBack = true;
			break;
        case 6:
            break;
        case 7:
            break;
        case 8:
            this.managerPanelCtrl.HidePanel ();
            closePanel = destoryCallBack = true;
            break;
        case 1:
        case 2:
        case 3:
        case 4:
            break;
        }
	}
	
	
	
	
	private GameObject CreateGeneralEquipmentBarPrefab(GeneralInfo info)
	{
		GameObject item = Instantiate(equipmentBarPrefab) as GameObject;
		GenEquipmentBarItemCtrl itemCtrl = item.GetComponent<GenEquipmentBarItemCtrl>();

		//添加列表条目值
		ChangeUIEventArgs ret = new ChangeUIEventArgs();
	    ret.Data = info;
        ret.SendDelegate = new EZValueChangedDelegate(this.OnEquipmentPressed);
		itemCtrl.InitItem(this, ret);

		return item;
	}
	
	
	
	/// <summary>
	/// Saves the scroll position, hands the general to the equipment panel with a close handler,
	/// then hides the manager panel. The close handler reloads the selected general.
	/// </summary>
	private void OnEquipmentPressed(IUIObject uiObj)
	{
		GeneralInfo info = (uiObj as IEZDragDrop).Data as GeneralInfo;
	    
        //记录此时面板状态保存起来
        this.lastScrollPos = this.contentScrollList.ScrollPosition;
        
        GeneralEquipmentPanelCtrl panel = ResourceLoader.Instance.GetObjectOf<GeneralEquipmentPanelCtrl>();
        panel.InitPanel(info, OnEqumentPanelCloseHander);

		generalManagerPanelCtrl.HidePanel ();
	}
	
	
	
	private void OnEqumentPanelCloseHander(object sender, ChangeUIEventArgs args)
	{
	    //重新请求武将属性
        generalManagerPanelCtrl.SendLoadFullGeneralInfo(GetSelectItem().GenData.Id, 1);
	}
	
	
    
    /// <summary>
    /// Rows are named "gen-" plus the index plus "-" plus the id, so index 0 for a general with Id
    /// 17 gives gen-0-17. Despite its name, itemCount is the row index and is also passed as the
    /// row's Id.
    /// </summary>
    public GameObject CreateMyGenItem(GeneralAttributeData data, int itemCount)
    {
        GameObject item = Instantiate(myGensListItemPrefab) as GameObject;
		item.name = "gen-" + itemCount + "-" + data.Id;
        GeneralMyListItemCtrl itemCtrl = item.GetComponent<GeneralMyListItemCtrl>();
        
        
        //添加列表条目值
        ChangeUIEventArgs ret = new ChangeUIEventArgs();
        ret.Data = data;
        ret.Id = itemCount;
        ret.SendDelegate = new EZValueChangedDelegate(this.OnSelectMyGensList);
        itemCtrl.InitItem(this, ret);
        
        return item;
    }
    
    
    private void OnSelectMyGensList(IUIObject uiObj)
    {        
        // Events from a button turning off are ignored, so only the newly selected general is
        // loaded. The scroll position is reset so the new general's content starts at the top.
        if(!(uiObj as UIRadioBtn).Value)
        {
            return;
        }
        GeneralMyListItemCtrl itemCtrl = (uiObj as IEZDragDrop).Data as GeneralMyListItemCtrl;
        
        generalManagerPanelCtrl.SendLoadFullGeneralInfo(itemCtrl.GenData.Id, 1); 
        //新的武将信息，将之前保存的信息清除
        this.lastScrollPos = 0;
        return;
    }

}
