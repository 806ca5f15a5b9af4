/*
 * Builds and runs the garrison tab: a list of generals, a list of armies, defensive-plan radios
 * and per-general plan groups. A content reply fills setupConfig and the general list,
 * preselecting generals whose State is 1 or 5. Picking a general requests its detail, and the
 * detail reply rebuilds the army list. Army sliders are clamped so their total stays within the
 * selected general's Uplimit. On submit, every general row and army row is read into parallel
 * arrays and sent through GarrisonManagerPanelCtrl. Withdraw asks for confirmation before sending
 * a cancel request.
 */
using System;
using System.Collections;

using Packet = SelveLix.Data.UJObject;
using SelveLix;
using SelveLix.Data;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;


public class GarrisonTabPanelCtrl : AbstractTabPanelCtrl
{
    #region instance
    /// <summary>
    /// The three DEF_UI_ values are indexes into defensivePlanRadios; Init stores each radio's
    /// index in its Data.
    /// </summary>
    public SpriteText mailPanelTitle;
    public UnityEngine.GameObject defSetupItemPrefab;
    public UnityEngine.GameObject armyGeneralDefItemPrefab;

    public CustomUIScrollList armyScrollList;
    public CustomUIScrollList gensScrollList;

    public const int DEF_UI_FREEDOM = 0;
    public const int DEF_UI_DEF = 1;
    public const int DEF_UI_AWAIT = 2;

    public SpriteText generalTitle;
    public SpriteText armyTitle;

    public SpriteText defensivePlanPicTitle;
    public SpriteText defensivePlanInfo;
    public UIRadioBtn[] defensivePlanRadios;

    public PlanGroupCompCtrl[] generalPlansComp;

    public AttributeCompCtrl defSetupDefenceCountText;
    public AttributeCompCtrl defCurrentCountText;
    public SpriteText defSetupDefenceDesc;

    public GeneralInfoCompCtrl generalInfoCompCtrl;

    public UIButton btnSubmit;
    public UIButton btnWithdraw;

    public SpriteText noGenContentShow;

    /// <summary>
    /// The last content reply; it stays null until one arrives and is cleared again in
    /// ReleaseTabResource.
    /// </summary>
    private GarrisonSetupContentData setupConfig;

    private GarrisonManagerPanelCtrl garrisonManagerPanelCtrl;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        // The owning panel is cast once here; sends for detail, set and cancel go through it.
        garrisonManagerPanelCtrl = ManagerPanelCtrl as GarrisonManagerPanelCtrl;
    }

    private bool HasDefaultGeneralSelect()
    {
        // A general counts as a default pick when its State is 1 or 5; the first such general in
        // list order wins.
        List<GeneralAttributeData> gens = setupConfig.Gens;
        for (int i = 0; i < gens.Count; i++)
        {
            if (gens[i].State == 1 || gens[i].State == 5)
            {
                return true;
            }
        }
        return false;
    }

    private GeneralAttributeData GetDefaultGeneralSelect()
    {
        List<GeneralAttributeData> gens = setupConfig.Gens;
        for (int i = 0; i < gens.Count; i++)
        {
            if (gens[i].State == 1 || gens[i].State == 5)
            {
                return gens[i];
            }
        }
        return null;
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        // Every listed id is accepted without action; the display work is done in UpdateContent.
        switch (args.Id)
        {
            case GarrisonManagerPanelCtrl.CMD_CITY_GARRISON_CONTENT:
                break;
            case GarrisonManagerPanelCtrl.CMD_LOAD_ONE_GENERAL_DETAIL:
                break;
            case GarrisonManagerPanelCtrl.CMD_SET_CITY_GARRISON:
                break;
        }
    }

    private void SetBtnCanControl(UIButton button, bool control)
    {
        button.controlIsEnabled = control;
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case GarrisonManagerPanelCtrl.CMD_CITY_GARRISON_CONTENT:
                {
                    // Submit stays off until a general's detail arrives and an army count is set;
                    // withdraw is enabled only when the garrison already exists.
                    setupConfig = args.Data as GarrisonSetupContentData;

                    SetBtnCanControl(btnSubmit, false);
                    SetBtnCanControl(btnWithdraw, setupConfig.HasGarrison);

                    gensScrollList.ClearList(true);
                    armyScrollList.ClearList(true);
                    for (int i = 0; i < generalPlansComp.Length; i++)
                    {
                        // Each plan group is reset to mode 0 before the saved plan is applied
                        // below.
                        ChangeUIEventArgs cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnGeneralPlansCompPressed, i);
                        generalPlansComp[i].FlushContent(this, cuiArgs);
                    }

                    // Forced selection sets the saved radio without running
                    // OnDefensivePlanRadioPressed.
                    SetDefensivePlanRadiosSelect(setupConfig.DefensivePlanType, true);

                    int genCount = setupConfig.Gens.Count;
                    for (int i = 0; i < genCount; i++)
                    {
                        GeneralAttributeData it = setupConfig.Gens[i];
                        UnityEngine.GameObject item = CreateGeneralListItem(it, i);
                        gensScrollList.AddItem(item);
                    }

                    // With no preselected general, the message depends on whether the list is
                    // empty. The general info view is hidden (Boolean false), and the current
                    // count is shown as 0.
                    bool hasDefaultSelect = HasDefaultGeneralSelect();
                    if (!hasDefaultSelect)
                    {
                        // 无默认选择驻防武将，那么驻防带兵总数显示为0
                        if (gensScrollList.Count != 0)
                        {
                            noGenContentShow.Text = I18NManager.Instance.GetProp("garrison.general.nodefault");
                        }
                        else
                        {
                            noGenContentShow.Text = I18NManager.Instance.GetProp("garrison.general.none");
                        }

                        ChangeUIEventArgs neg = new ChangeUIEventArgs();
                        neg.Boolean = false;
                        generalInfoCompCtrl.LoadContent(this, neg);
                        defCurrentCountText.SetRightText("[#000000]" + 0);
                    }

                    // For each preselected general, the plan group to mark depends on the radio.
                    // Await uses the general's saved DefPlan, Freedom uses 0, and anything else
                    // uses 1. Example: radio 2 with DefPlan 1 calls SetGenDefPlan(2, 1), so group
                    // 1 gets mode 2 and the others mode 1.
                    for (int i = 0; i < gensScrollList.Count; i++)
                    {
                        GarrisonGeneralItemCtrl gggic = (gensScrollList.GetItem(i) as CustomUIListItemContainer).GetAbstractCommonListItemCtrl() as GarrisonGeneralItemCtrl;
                        if (gggic.GenInfo.State == 1 || gggic.GenInfo.State == 5)
                        {
                            gggic.SetSelect(true, false);
                            int defPlan = GetSelectDefPlan();
                            int realSelect;
                            switch (defPlan)
                            {
                                case DEF_UI_AWAIT:
                                    realSelect = gggic.GenInfo.DefPlan;
                                    break;
                                case DEF_UI_FREEDOM:
                                    realSelect = 0;
                                    break;
                                default:
                                    realSelect = 1;
                                    break;
                            }
                            SetGenDefPlan(defPlan, realSelect);
                        }
                    }

                    gensScrollList.ScrollListTo(0.0001f);

                    if (!garrisonManagerPanelCtrl.IsShowing)
                    {
                        garrisonManagerPanelCtrl.ShowPanel();
                    }
                }
                break;
            case GarrisonManagerPanelCtrl.CMD_LOAD_ONE_GENERAL_DETAIL:
                {
                    armyScrollList.ClearList(true);
                    noGenContentShow.Text = string.Empty;
                    // The army title shows 0 of 4 until sliders change counts.
                    armyTitle.Text = string.Format(I18NManager.Instance.GetProp("garrison.info.pic.army"), 0, 4);

                    // Boolean true makes generalInfoCompCtrl show the general, the opposite of the
                    // false sent when no general is preselected.
                    args.Boolean = true;
                    GeneralInfo it = args.Data as GeneralInfo;
                    // The matching general row is refreshed with the detailed attribute data.
                    GarrisonGeneralItemCtrl gggic = GetGeneralSelectCtrlByGeneralId(it.AttData.Id);
                    gggic.UpdateItemGeneral(this, new ChangeUIEventArgs(it.AttData));
                    
                    CalculateGeneralCaptain();
                    // Armies are walked backwards and each is inserted at 0, so the list keeps
                    // setupConfig.Armys order. Example: A, B, C inserts C, then B, then A, which
                    // gives A, B, C. Armies for which CreateArmyItem returns null are skipped.
                    for (int i = setupConfig.Armys.Count - 1; i > -1; i--)
                    {
                        UnityEngine.GameObject item = CreateArmyItem(setupConfig.Armys[i], it.AttData, 
                            (it.AttData.State == 1 || it.AttData.State == 5), GetSelectDefPlan());
                        if (item == null)
                        {
                            continue;
                        }
                        armyScrollList.InsertItem(item.GetComponent<CustomUIListItemContainer>(), 0);
                    }

                    bool hasArmy = false;
                    bool hasGeneral = false;
                    // Submit is enabled only when at least one army has a count above 0 and a
                    // general is selected.
                    if (GetMaxSelectNum() != 0)
                    {
                        hasArmy = true;
                    }

                    if (GetGeneralSelectCtrl() != null)
                    {
                        hasGeneral = true;
                    }

                    SetBtnCanControl(btnSubmit, hasArmy && hasGeneral);
                    generalInfoCompCtrl.LoadContent(this, args);

                    if (!garrisonManagerPanelCtrl.IsShowing)
                    {
                        garrisonManagerPanelCtrl.ShowPanel();
                    }
                }
                break;
            case GarrisonManagerPanelCtrl.CMD_SET_CITY_GARRISON:
                break;
            case GarrisonManagerPanelCtrl.CMD_CANCEL_CITY_GARRISON:
                break;
        }
    }

    public override void Init()
    {
		base.Init();
        this.mailPanelTitle.Text = I18NManager.Instance.GetProp("garrison.panel.0.title");
        btnSubmit.SetValueChangedDelegate(OnSubmitPressed);

        generalTitle.Text = I18NManager.Instance.GetProp("garrison.info.pic.general");

        btnSubmit.Text = I18NManager.Instance.GetProp("garrison.info.army.btnconfirm.text");
        btnWithdraw.SetValueChangedDelegate(OnWithdrawBtnPressed);
        btnWithdraw.Text = I18NManager.Instance.GetProp("garrison.info.army.btnwithdraw.text");

        defSetupDefenceCountText.SetLeftText(I18NManager.Instance.GetProp("garrison.info.detail.armylimit"));
        defCurrentCountText.SetLeftText(I18NManager.Instance.GetProp("garrison.info.detail.curarmy"));

        defSetupDefenceDesc.Text = I18NManager.Instance.GetProp("garrison.info.detail");
        defensivePlanPicTitle.Text = I18NManager.Instance.GetProp("garrison.def.pic.title");
        defensivePlanInfo.Text = I18NManager.Instance.GetProp("garrison.def.info");
        for (int i = 0; i < defensivePlanRadios.Length; i++)
        {
            defensivePlanRadios[i].Text = I18NManager.Instance.GetProp("garrison.def.type." + i);
            defensivePlanRadios[i].Data = i;
            defensivePlanRadios[i].SetValueChangedDelegate(OnDefensivePlanRadioPressed);
        }
    }

    public void SetDefensivePlanRadiosSelect(int index, bool force)
    {
        // Removing the delegate around the assignment keeps the handler from running, so army
        // items and plan groups are left untouched.
        if (force)
        {
            defensivePlanRadios[index].RemoveValueChangedDelegate(OnDefensivePlanRadioPressed);
            defensivePlanRadios[index].Value = true;
            defensivePlanRadios[index].SetValueChangedDelegate(OnDefensivePlanRadioPressed);
        }
        else
        {
            defensivePlanRadios[index].Value = true;
        }
    }

    /// <summary>
    /// Modes passed to CreateSelfArgs: 2 marks the chosen group, 1 leaves a group pressable, and 0
    /// is the mode used outside the await plan. realSelectIndex is read only for DEF_UI_AWAIT. In
    /// other plans the group whose index equals defPlan gets mode 2. Example: defPlan 1 gives group
    /// 1 mode 2 and every other group mode 0. For -1 no group matches.
    /// </summary>
    public void SetGenDefPlan(int defPlan, int realSelectIndex)
    {
        for (int i = 0; i < generalPlansComp.Length; i++)
        {
            ChangeUIEventArgs cuiArgs = null;
            switch (defPlan)
            {
                case DEF_UI_AWAIT:
                    if (i == realSelectIndex)
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnGeneralPlansCompPressed, i);
                    }
                    else
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(1, i, OnGeneralPlansCompPressed, i);
                    }
                    break;
                case DEF_UI_FREEDOM:
                    if (i == defPlan)
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnGeneralPlansCompPressed, i);
                    }
                    else
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnGeneralPlansCompPressed, i);
                    }
                    break;
                default:
                    if (i == defPlan)
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnGeneralPlansCompPressed, i);
                    }
                    else
                    {
                        cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnGeneralPlansCompPressed, i);
                    }
                    break;
            }
            generalPlansComp[i].FlushContent(this, cuiArgs);
        }
    }

    private void OnDefensivePlanRadioPressed(IUIObject uiObj)
    {
        // Data holds the radio's index, set in Init.
        int index = (int)(uiObj as IEZDragDrop).Data;
        int realSelectIndex;
        switch (index)
        {
            case DEF_UI_DEF:
                realSelectIndex = 1;
                break;
            default:
                realSelectIndex = 0;
                break;
        }

        // Plan groups are updated only while a general is selected; army items are updated
        // regardless.
        if (GetGeneralSelectCtrl() != null)
        {
            SetGenDefPlan(index, realSelectIndex);
        }

        for (int i = 0; i < armyScrollList.Count; i++)
        {
            GarrisonArmyItemCtrl garmyItemCstrl = (armyScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonArmyItemCtrl>();
            // Army items with a visible check picture rerun their plan logic; the others only
            // record the new plan index.
            if (!garmyItemCstrl.IsHideCheckPic())
            {
                garmyItemCstrl.DoDefPlanChangeLogic(index, realSelectIndex);
            }
            else
            {
                garmyItemCstrl.DefPlanIndex = index;
            }
        }
    }

    private void OnGeneralPlansCompPressed(IUIObject uiObj)
    {
        // Presses on groups in mode 0 or 2 are ignored, so only pressable mode 1 groups, as set in
        // the await plan, change the choice.
        PlanGroupCompCtrl pgComp = (PlanGroupCompCtrl)(uiObj as IEZDragDrop).Data;
        if (pgComp.SelectIndex == 0)
        {
            return;
        }
        if (pgComp.SelectIndex == 2)
        {
            return;
        }

        // The pressed group becomes mode 2 and every other group returns to mode 1.
        for (int i = 0; i < generalPlansComp.Length; i++)
        {
            ChangeUIEventArgs cuiArgs = null;
            if (generalPlansComp[i] == pgComp)
            {
                cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnGeneralPlansCompPressed, i);
            }
            else
            {
                cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(1, i, OnGeneralPlansCompPressed, i);
            }
            generalPlansComp[i].FlushContent(this, cuiArgs);
        }
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
        // Drops the cached config and both lists, so the next content reply rebuilds from empty.
        setupConfig = null;
        noGenContentShow.Text = string.Empty;
        gensScrollList.ClearList(true);
        armyScrollList.ClearList(true);
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }

    /// <summary>
    /// Returns the first selected general row in list order, or null.
    /// </summary>
    private GarrisonGeneralItemCtrl GetGeneralSelectCtrl()
    {
        int count = gensScrollList.Count;
        for (int i = 0; i < count; i++)
        {
            GarrisonGeneralItemCtrl gggCtrl = (gensScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonGeneralItemCtrl>();
            if (gggCtrl.IsSelect())
            {
                return gggCtrl;
            }
        }
        return null;
    }

    private GarrisonGeneralItemCtrl GetGeneralSelectCtrlByGeneralId(long genId)
    {
        int count = gensScrollList.Count;
        for (int i = 0; i < count; i++)
        {
            GarrisonGeneralItemCtrl gggCtrl = (gensScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonGeneralItemCtrl>();
            if (gggCtrl.GenInfo.Id == genId)
            {
                return gggCtrl;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts army rows whose NeedSetArmyCount is above 0, not the largest count.
    /// </summary>
    private int GetMaxSelectNum()
    {
        int count = armyScrollList.Count;
        int selectCount = 0;
        for (int i = 0; i < count; i++)
        {
            GarrisonArmyItemCtrl gggCtrl = (armyScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonArmyItemCtrl>();

            if (gggCtrl.NeedSetArmyCount > 0)
            {
                selectCount++;
            }
        }
        return selectCount;
    }

    private bool IsMaxSelectNum()
    {
        // True once four or more army rows have a count above 0.
        return GetMaxSelectNum() > 3;
    }

    /// <summary>
    /// Sum of NeedSetArmyCount over all army rows.
    /// </summary>
    private int CalculateGarrisonArmysCount()
    {
        int count = armyScrollList.Count;
        int selectCount = 0;
        for (int i = 0; i < count; i++)
        {
            GarrisonArmyItemCtrl gggCtrl = (armyScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonArmyItemCtrl>();

            selectCount += gggCtrl.NeedSetArmyCount;
        }
        return selectCount;
    }

    private void CalculateGeneralCaptain()
    {
        // The limit text shows the selected general's Uplimit, or 0 when the list is empty or
        // nothing is selected.
        if (gensScrollList.Count != 0)
        {
            GarrisonGeneralItemCtrl genItemCtrl = GetGeneralSelectCtrl();
            if (genItemCtrl == null)
            {
                defSetupDefenceCountText.SetRightText("[#000000]" + 0);
            }
            else
            {
                defSetupDefenceCountText.SetRightText("[#000000]" + genItemCtrl.GenInfo.Uplimit);
            }
        }
        else
        {
            defSetupDefenceCountText.SetRightText("[#000000]" + 0);
        }
    }

    /// <summary>
    /// Same two checks OnSubmitPressed makes, minus the tip messages.
    /// </summary>
    private bool SubmitBtnControl()
    {
        if (GetGeneralSelectCtrl() == null)
        {
            return false;
        }

        if (GetMaxSelectNum() == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passed to each army item under "armynumber"; it refreshes the count title and submit state,
    /// then starts the scroll nudge.
    /// </summary>
    public void SetArmyNum(object sender, ChangeUIEventArgs args)
    {
        int count = GetMaxSelectNum();
        armyTitle.Text = string.Format(I18NManager.Instance.GetProp("garrison.info.pic.army"), count, 4);

        SetBtnCanControl(btnSubmit, SubmitBtnControl());
        StartCoroutine(BugScrollMove());
    }

    /// <summary>
    /// Waits two frames, then moves the army list 0.001 past its current scroll position.
    /// </summary>
    private IEnumerator BugScrollMove()
    {
        yield return null;
        yield return null;
        armyScrollList.ScrollListTo(armyScrollList.ScrollPosition + 0.001f);
    }
    private void OnSliderValueChanged(IUIObject uiObj)
    {
        int count = armyScrollList.Count;

        GarrisonArmyItemCtrl gaormyItemCstrl = ((uiObj as IEZDragDrop).Data as GarrisonArmyItemCtrl);
        UISlider uiSlider = uiObj as UISlider;
        GeneralAttributeData gInfo = gaormyItemCstrl.GenInfo;
        int upLimit = gInfo.Uplimit;

        // calSum and selectCount cover every army row except the one whose slider moved.
        int calSum = 0;
        int selectCount = 0;
        
        for (int i = 0; i < count; i++)
        {
            GarrisonArmyItemCtrl gaormyItemCstrlTmp = (armyScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonArmyItemCtrl>();
            if (gaormyItemCstrlTmp == gaormyItemCstrl)
            {
                continue;
            }

            if (gaormyItemCstrlTmp.NeedSetArmyCount > 0)
            {
                selectCount++;
            }
            calSum += gaormyItemCstrlTmp.NeedSetArmyCount;
        }

        // If four other rows already hold counts, the move is ignored and this row's
        // NeedSetArmyCount is unchanged.
        if (selectCount >= 4)
        {
            return;
        }

        float value = uiSlider.Value;
        // The count is the slider fraction of MaxArmyCount, rounded down. If that exceeds what
        // remains of Uplimit, it is clamped and the slider is moved to the matching fraction.
        // Example: Uplimit 1000, others 700, Max 500, slider 0.8 gives 400, clamped to 300, slider
        // 0.6.
        int curCount = UnityEngine.Mathf.FloorToInt(gaormyItemCstrl.MaxArmyCount * uiSlider.Value);
        if (upLimit - calSum < curCount)
        {
            curCount = upLimit - calSum;
            value = Convert.ToSingle(curCount) / gaormyItemCstrl.MaxArmyCount;

            // The delegate is detached so moving the slider back does not reenter this handler.
            uiSlider.RemoveValueChangedDelegate(OnSliderValueChanged);
            uiSlider.Value = value;
            uiSlider.SetValueChangedDelegate(OnSliderValueChanged);
        }
        gaormyItemCstrl.NeedSetArmyCount = curCount;

        calSum += curCount;

        gaormyItemCstrl.CalcExpArmy(value);

        // The current count shows the total of all rows, including the clamped value.
        defCurrentCountText.SetRightText("[#000000]" + calSum);
        armyTitle.Text = string.Format(I18NManager.Instance.GetProp("garrison.info.pic.army"), GetMaxSelectNum(), 4);
        SetBtnCanControl(btnSubmit, SubmitBtnControl());
    }

    private UnityEngine.GameObject CreateArmyItem(GarrisonSetupArmyData defSetupData, GeneralAttributeData info, bool defaultDef, int defPlanIndex)
    {
        // Armies with both GarCount and Count at 0 get no row; the caller skips the null.
        if (defSetupData.GarCount == 0 && defSetupData.Count == 0)
        {
            return null;
        }

        UnityEngine.GameObject item = UnityEngine.Object.Instantiate(defSetupItemPrefab) as UnityEngine.GameObject;
        // Row names end with the army's Caid.
        item.name = item.name + "-" + defSetupData.Caid;

        GarrisonArmyItemCtrl df = item.GetComponent<GarrisonArmyItemCtrl>();
        ChangeUIEventArgs cUIArgs = new ChangeUIEventArgs();
        cUIArgs.Data = defSetupData;
        cUIArgs.Boolean = defaultDef;
        cUIArgs.SendDelegate = OnSliderValueChanged;

        // The general, plan index and count-update handler go to the row under the keys
        // "GeneralInfo", "defPlanIndex" and "armynumber".
        cUIArgs.Attachment = new Dictionary<string, object>();
        cUIArgs.Attachment["GeneralInfo"] = info;
        cUIArgs.Attachment["defPlanIndex"] = defPlanIndex;
        cUIArgs.Attachment["armynumber"] = new Util.UIEventHandler(SetArmyNum);
        df.InitItem(this, cUIArgs);

        return item;
    }

    private UnityEngine.GameObject CreateGeneralListItem(GeneralAttributeData info, int count)
    {
        UnityEngine.GameObject item = UnityEngine.Object.Instantiate(armyGeneralDefItemPrefab) as UnityEngine.GameObject;
        item.name = "gen - " + info.Id + " - " + count;

        GarrisonGeneralItemCtrl df = item.GetComponent<GarrisonGeneralItemCtrl>();

        ChangeUIEventArgs cUIArgs = new ChangeUIEventArgs();
        // Id holds the general's position in setupConfig.Gens; selection changes go to
        // OnSelectGenChanged.
        cUIArgs.Id = count;
        cUIArgs.Data = info;
        cUIArgs.SendDelegate = OnSelectGenChanged;
        df.InitItem(this, cUIArgs);

        return item;
    }

    // 选中的武将被改变
    private void OnSelectGenChanged(IUIObject uiObj)
    {
        // General rows are radios, so deselection also fires this; only selection is handled.
        if (!(uiObj as UIRadioBtn).Value)
        {
            return;
        }

        GarrisonGeneralItemCtrl gggCtrl = ((uiObj as IEZDragDrop).Data as GarrisonGeneralItemCtrl);
        GeneralAttributeData curGeneral = gggCtrl.GenInfo;

        int defPlan = GetSelectDefPlan();
        // Plan groups are reset for the new general. Await marks group 0 with mode 2 and leaves
        // the rest pressable. Freedom marks group 0 and sets the rest to 0. Any other radio marks
        // group 1 and sets the rest to 0.
        for (int i = 0; i < generalPlansComp.Length; i++)
        {
            ChangeUIEventArgs cuiArgs = null;
            switch (defPlan)
            {
                case DEF_UI_AWAIT:
                    cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(i == 0 ? 2 : 1, i, OnGeneralPlansCompPressed, i);
                    break;
                case DEF_UI_FREEDOM:
                    cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(i == 0 ? 2 : 0, i, OnGeneralPlansCompPressed, i);
                    break;
                default:
                    cuiArgs = PlanGroupCompCtrl.CreateSelfArgs(i == 1 ? 2 : 0, i, OnGeneralPlansCompPressed, i);
                    break;
            }
            generalPlansComp[i].FlushContent(this, cuiArgs);
        }

        // The detail reply comes back through the manager as CMD_LOAD_ONE_GENERAL_DETAIL, and
        // UpdateContent then rebuilds the army list.
        garrisonManagerPanelCtrl.SendLoadFullGeneralInfo(curGeneral.Id);
        SetBtnCanControl(btnSubmit, SubmitBtnControl());
    }

    /// <summary>
    /// Index of the first radio that is on, or -1.
    /// </summary>
    private int GetSelectDefPlan()
    {
        for (int i = 0; i < defensivePlanRadios.Length; i++)
        {
            if (defensivePlanRadios[i].Value)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Index of the first plan group reporting itself selected, or -1.
    /// </summary>
    private int GetGenDefPlan()
    {
        for (int i = 0; i < generalPlansComp.Length; i++)
        {
            if (generalPlansComp[i].GetSelect())
            {
                return i;
            }
        }
        return -1;
    }

    private void OnSubmitPressed(IUIObject obj)
    {
        if (GetGeneralSelectCtrl() == null)
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("garrison.submit.gen"));
            return;
        }

        if (GetMaxSelectNum() == 0)
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("garrison.submit.army"));
            return;
        }

        // One entry per row, not only selected rows, in list order.
        int gensCount = gensScrollList.Count;
        int armyCount = armyScrollList.Count;

        long[] id = new long[gensCount];
        int[] cursta = new int[gensCount];
        int[] cgaistate = new int[gensCount];
        for (int i = 0; i < gensCount; i++)
        {
            GarrisonGeneralItemCtrl gggCtrl = (gensScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonGeneralItemCtrl>();
            GeneralAttributeData gInfo = gggCtrl.GenInfo;
            id[i] = gInfo.Id;
            // Only the selected general sends cursta 1 with the chosen plan group; every other
            // general sends 0 for both.
            if (gggCtrl.IsSelect())
            {
                cgaistate[i] = GetGenDefPlan();
                cursta[i] = 1;
            }
            else
            {
                cgaistate[i] = 0;
                cursta[i] = 0;
            }
        }

        int[] aid = new int[armyCount];
        long[] caid = new long[armyCount];
        int[] garcount = new int[armyCount];
        int[] caaistate = new int[armyCount];
        for (int i = 0; i < armyCount; i++)
        {
            GarrisonArmyItemCtrl gggCtrl = (armyScrollList.GetItem(i) as IUIObject).gameObject.GetComponent<GarrisonArmyItemCtrl>();
            GarrisonSetupArmyData vinfo = gggCtrl.setupInfo;
            aid[i] = vinfo.Aid;
            caid[i] = vinfo.Caid;
            // Rows with a count of 0 are sent too. An army with no plan selected (-1) is sent as
            // plan 1.
            garcount[i] = gggCtrl.NeedSetArmyCount;
            int selectPlanIndex = gggCtrl.GetSelecArmyPlanstIndex();
            if (selectPlanIndex == -1)
            {
                caaistate[i] = 1;
            }
            else
            {
                caaistate[i] = selectPlanIndex;
            }
        }

        int plantype = GetSelectDefPlan();

        garrisonManagerPanelCtrl.SendLoadSetGarrison(garrisonManagerPanelCtrl.GarrisonId, id, cursta, aid, caid, garcount, plantype, cgaistate, caaistate);
    }

    private void OnWithdrawBtnPressed(IUIObject uiObj)
    {
        ConfirmBoxCtrl cbCstrl = ConfirmBoxCtrl.Instance;
        ChangeUIEventArgs cfmArgs = ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("garrison.info.withdraw.message"), null, null);
        // The answer arrives in OnConfirmBoxCallBack.
        cbCstrl.OpenSelf(this, OnConfirmBoxCallBack, new ChangeUIEventArgs(), cfmArgs);
    }

    public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args,
        out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both flags start false; only commands 1 and 2 set them. Command 2 also sends the cancel
        // request for the open garrison.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                garrisonManagerPanelCtrl.SendLoadCancelGarrison(garrisonManagerPanelCtrl.GarrisonId);
                closePanel = destoryCallBack = true;
                break;
            case 1:
                closePanel = destoryCallBack = true;
                break;
        }
    }
}
