/*
 * Drives the recruit tab: a left list of recruitable generals and a right detail list for the
 * selected one. A list-loaded message rebuilds the left list and selects its first entry, whose
 * radio-button change requests that general's details. The detail message rebuilds the right list,
 * enables recruiting only when both cash and gold cover the cost, and arms a countdown. Update
 * polls that countdown each frame and, when Util.QuickJudgeTimeState returns false, requests a new
 * list, which restarts the cycle. The recruit button sends the selected general's identifiers to
 * the manager panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GeneralRecruitPanelCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle;			//title text

	//scroll left
	//flush time
	public AttributeCompCtrl flushTime;
    //recruit btn
    public UIButton recruitBtn;

	public SpriteText scrollTitle;
	public SpriteText personNum;
	public SpriteText noContentText;
	public CustomUIScrollList genScroll;
    public GameObject generalListItemPrefab;
    
	public EZValueChangedDelegate gensListSelectChanged;

	//right content
	public CustomUIScrollList contentScroll;
	public GameObject contentPicLinePrefab;
    public GameObject generalBaseAttItemPrefab;
    public GameObject generalRaiseSkillItemPrefab;
    public GameObject generalCostListItemPrefab;



    private GeneralManagerPanelCtrl generalManagerPanelCtrl;

	/// <summary>
	/// -1 means no countdown has been set; InitTimer rejects -1, so it never replaces a valid end
	/// time.
	/// </summary>
	private long endTime = -1;
	//data
	private PageList<GeneralAttributeData> genDataList;

	/// <summary>
	/// True while Update should poll the countdown. It is cleared when the list comes back empty or
	/// once a refresh has been requested.
	/// </summary>
	private bool inited = false;

    protected override void Awake()
    {
        base.Awake();
		// Stored once so every list item receives the same delegate instance, which SetSelect can
		// later detach and reattach.
		gensListSelectChanged = OnSelectChanged;

        // All recruit and load requests go through this reference; it is null if the managing
        // panel is not a GeneralManagerPanelCtrl.
        generalManagerPanelCtrl = ManagerPanelCtrl as GeneralManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();
        mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.1.title");
        recruitBtn.SetValueChangedDelegate(OnRecruitBtnDown);
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case (int)AllEnum.GeneralMessage.LOAD_GET_CENERAL_LIST_SUCCESS:
				genDataList = args.Data as PageList<GeneralAttributeData>;
                genScroll.ClearList(true);

				scrollTitle.Text = I18NManager.Instance.GetProp("general.recruit.scroll.title");

				int count1 = genDataList.Count();
				for (int i = 0; i < count1; i++)
				{
					genScroll.AddItem(CreateGensItem(genDataList.ItemList[i], i));
				}
				personNum.Text = string.Format(I18NManager.Instance.GetProp("general.recruit.scroll.count"), count1);

				// With at least one general, the first one is selected without force. The callback
				// therefore stays attached, OnSelectChanged requests that general's details, and
				// the detail message then fills the right side.
				if(genDataList.Count() != 0) 
				{
					noContentText.Text = string.Empty;
					(genScroll.GetItem(0) as UIListItemContainer).GetComponent<GeneralRecruitItemCtrl>().SetSelect(true, false);
				}
				else
				{
					// With no generals, the recruit button is greyed and disabled, polling stops,
					// and the right list and flush time are cleared, so nothing from the previous
					// list remains.
					noContentText.Text = I18NManager.Instance.GetProp("general.recruit.content.nocontent");

					recruitBtn.Text = "[#808080]" + I18NManager.Instance.GetProp("general.recruit.recruitbtn");
					recruitBtn.controlIsEnabled = false;
					inited = false;
					contentScroll.ClearList(true);
					flushTime.ClearContent();
				}
				break;

            case (int)AllEnum.GeneralMessage.LOAD_RECRUIT_GEN_INFO_SUCCESS:
                GeneralInfo genInfo = args.Data as GeneralInfo;
                // Health is shown as full by copying HpMax into HpNow before the attribute item is
                // built.
                genInfo.AttData.HpNow = genInfo.AttData.HpMax;

                contentScroll.ClearList(true);

				// The right list is built in order: picture title, base attributes, an optional
				// skill title with its skills, then the cost item.
				GameObject item = CreatePicLinePrefab(I18NManager.Instance.GetProp("general.recruit.content.genpic.title"));
				contentScroll.AddItem(item);

				item = CreateGeneralBaseAttItemPrefab(genInfo.AttData);
				contentScroll.AddItem(item);

                if (genInfo.HaveSkills())
                {
                    item = CreatePicLinePrefab(I18NManager.Instance.GetProp("general.recruit.content.sklpic.title"));
                    contentScroll.AddItem(item);

                    GeneralSkill[] skills = genInfo.GenSkills;
                    for (int i = 0; i < skills.Length; i++)
                    {
                        // Only the last skill passes true, so only that item hides its separator
                        // line; for example, with three skills only index 2 hides it.
                        item = CreateGeneralRaiseSkillItemPrefab(skills[i], i == (skills.Length - 1));
                        contentScroll.AddItem(item);
                    }
                }
				// The button's text colour and its enabled state are always set together from this
				// one check.
				bool enough = CheckResourceEnough(genInfo.AttData);
				if(enough)
				{
					recruitBtn.Text = "[#f0d399]" + I18NManager.Instance.GetProp("general.recruit.recruitbtn");
					recruitBtn.controlIsEnabled = true;
				}
				else
				{
					recruitBtn.Text = "[#808080]" + I18NManager.Instance.GetProp("general.recruit.recruitbtn");
					recruitBtn.controlIsEnabled = false;
				}

				item = CreateGeneralCostListItemPrefab(
                    UserManager.Instance.CityResourceData.CashAmount, genInfo.AttData.RecruitCostCash,
                    UserManager.Instance.CityResourceData.GoldAmount, genInfo.AttData.RecruitCostGold);
				contentScroll.AddItem(item);
                flushTime.SetLeftText(I18NManager.Instance.GetProp("general.recruit.flushtimeleft"));
				// Sets the countdown to this general's expiration time, and Update polls it from
				// here on.
				InitTimer(genInfo.AttData.ExpirationTime);
                genScroll.RepositionItems();
                contentScroll.RepositionItems();
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Recruiting needs both checks to pass; failing either the gold or the cash check disables the
	/// button.
	/// </summary>
	private bool CheckResourceEnough(GeneralAttributeData attData)
	{
		CityResourceData cityRes = UserManager.Instance.CityResourceData;
		bool goldEnough = CheckReruitResEnough(attData.RecruitCostGold, cityRes.GoldAmount);
		bool cashEnough = CheckReruitResEnough(attData.RecruitCostCash, cityRes.CashAmount);
		if(goldEnough && cashEnough)
		{
			return true;
		}
		return false;	

	}

	/// <summary>
	/// A cost of zero or less always passes. Otherwise the current amount must reach the cost: with
	/// a cost of 500, holding 300 fails and holding 500 passes.
	/// </summary>
	private bool CheckReruitResEnough(int costRes, int curRes)
	{
		if(costRes > 0)
		{
			if(curRes >= costRes)
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		return false;
	}

	private void OnReflushBtnDown(IUIObject uiObj)
	{

	}

	private void OnRecruitBtnDown(IUIObject uiObj)
	{
		// Nothing is sent when no list item is selected, as happens with an empty list.
		GeneralRecruitItemCtrl selectItem = GetGeneralSelectCtrl();
		if(selectItem == null)
		{
			return;
		}
		generalManagerPanelCtrl.SendRecruitGeneralMessage(selectItem.Data.Cgrid, selectItem.Data.Id, selectItem.Data.Level,
            UserManager.Instance.playerInfo.CityId);
	}

    private GameObject CreateGeneralBaseAttItemPrefab(GeneralAttributeData info)
    {
        GameObject newItem = GameObject.Instantiate(generalBaseAttItemPrefab) as GameObject;

        GenMyAttItemCtrl itemCtrl = newItem.GetComponent<GenMyAttItemCtrl>();

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = info;
        args.Boolean = true;
        itemCtrl.InitItem(this, args);
        return newItem;
    }

	private GameObject CreateGeneralCostListItemPrefab(int curCash, int costCash, int curGold, int costGold)
	{
		GameObject newItem = GameObject.Instantiate(generalCostListItemPrefab) as GameObject;

		GeneralCostItemCtrl itemCtrl = newItem.GetComponent<GeneralCostItemCtrl>();

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		// Costs and current amounts travel as four named entries in the attachment dictionary
		// rather than as typed fields.
		args.Attachment = new Dictionary<string, object>();
		args.Attachment["gold"] = costGold;
		args.Attachment["cash"] = costCash;
		args.Attachment["curGold"] = curGold;
		args.Attachment["curCash"] = curCash;
		itemCtrl.InitItem(this, args);
		return newItem;
	}

	private GameObject CreatePicLinePrefab(string titleName)
    {
        GameObject newItem = GameObject.Instantiate(contentPicLinePrefab) as GameObject;

		ContentPicListItemCtrl itemCtrl = newItem.GetComponent<ContentPicListItemCtrl>();

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Name = titleName;
        itemCtrl.InitItem(this, args);

        return newItem;
    }

    private GameObject CreateGeneralRaiseSkillItemPrefab(GeneralSkill skill, bool hideLine)
    {
        GameObject newItem = GameObject.Instantiate(generalRaiseSkillItemPrefab) as GameObject;
        GeneralRaiseSkillItemCtrl itemCtrl = newItem.GetComponent<GeneralRaiseSkillItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Name = I18NManager.Instance.GetProp("general.recruit.content.sklpic.title");
        args.Data = skill;
        args.Boolean = hideLine;
        itemCtrl.InitItem(this, args);

        return newItem;
    }

	public GameObject CreateGensItem(GeneralAttributeData data, int itemCount)
	{
		GameObject newItem = GameObject.Instantiate(generalListItemPrefab) as GameObject;
		// Names follow gen-<index>-<Id>; for example, index 2 and Id 57 give gen-2-57.
		newItem.name = "gen-" + itemCount + "-" + data.Id;

		GeneralRecruitItemCtrl itemCtrl = newItem.GetComponent<GeneralRecruitItemCtrl>();
		
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
		// Each item attaches this delegate to its radio button, routing its selection changes to
		// OnSelectChanged.
		args.SendDelegate = gensListSelectChanged;
		itemCtrl.InitItem(this, args);
		
		return newItem;
	}


	private void OnSelectChanged(IUIObject uiObj)
	{
		// Only a button becoming selected triggers a request; a change to false is ignored.
		bool value = (uiObj as UIRadioBtn).Value;
		if(!value)
		{
			return;
		}

		// Each item set itself as its radio button's Data in its Init, which leads back to the
		// general's Cgrid.
		GeneralRecruitItemCtrl itemCtrl = (uiObj as IEZDragDrop).Data as GeneralRecruitItemCtrl;
		//request message

        generalManagerPanelCtrl.SendLoadRecruitGenInfo(itemCtrl.Data.Cgrid);
	}

    private void Update()
    {
		// Every frame while inited, the remaining time is formatted into the flush-time text.
		if(inited)
		{
			long timeLeft;
			bool over = Util.QuickJudgeTimeState(endTime, out timeLeft);
			
			string refleshInfo = string.Format(I18NManager.Instance.GetProp("general.recruit.flushtimeright"), DateTimeUtil.GetTimeStr(Convert.ToInt64(timeLeft), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
			flushTime.SetRightText(refleshInfo);

			// When QuickJudgeTimeState returns false, inited is cleared first so the list request
			// is sent only once. The display is pinned to a zero countdown until new data arrives.
			if(!over)
			{
				//end or start wait and flush
				inited = false;
				generalManagerPanelCtrl.SendLoadRecruitGenList(UserManager.Instance.playerInfo.CityId);
				refleshInfo = string.Format(I18NManager.Instance.GetProp("general.recruit.flushtimeright"), DateTimeUtil.GetTimeStr(Convert.ToInt64(0), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
				flushTime.SetRightText(refleshInfo);
			}
		}
    }

    private GeneralRecruitItemCtrl GetGeneralSelectCtrl()
    {
        // Returns the first selected item in list order, or null when none is selected.
        int count = this.genScroll.Count;
        for (int i = 0; i < count; i++)
        {
            GeneralRecruitItemCtrl selectedItemCtrl = this.genScroll.GetItem(i).gameObject.GetComponent<GeneralRecruitItemCtrl>();
            if (selectedItemCtrl.IsSelect())
                return selectedItemCtrl;
        }
        return null;
    }


	public void InitTimer(long end)
    {
        // An end time of -1 is logged and ignored, leaving any running countdown unchanged.
        if (end == -1)
        {
            Debug.LogWarning("invalid args for init timer");
            return;
        }
        endTime = end;
		// Calling this again while already polling only moves the target time.
		if(!inited)
		{
			inited = true;
		}
    }

    /// <summary>
    /// These tab and panel lifecycle overrides only forward to the base class.
    /// </summary>
    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }

	protected override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
    }

	protected override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
    }

	protected override void OnPanelStartBring1()
	{
        base.OnPanelStartBring1();
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
    }
}
