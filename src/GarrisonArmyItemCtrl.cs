/*
 * Drives one row of a garrison setup list for a single army type: a slider picks how many troops
 * to station, from 0 up to the garrisoned count plus the available count, and a row of plan group
 * controls shows the defence plan. UpdateItem stores the row's data and the parent's callbacks and
 * sets isFirstRun; on the next LateUpdate, BugFixedSliderAndText sets the maximum, the starting
 * count and the slider position without firing the slider delegate, then calls the parent's
 * army-number handler. Slider moves reach the parent's delegate, and CalcExpArmy turns a slider
 * fraction into a troop count and updates the labels. The check picture and the plan groups are
 * shown or cleared together through HideCheckPic.
 */
using System;
using UnityEngine;

public class GarrisonArmyItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText armyName;

    public SpriteText sliderMax;

    public SpriteText sliderMin;

    public SpriteText personNum;

    public SimpleSprite armyProPic;

    public UISlider slider;

    [HideInInspector]
    public GarrisonSetupArmyData setupInfo;

    public SimpleSprite checkedPic;

    public PlanGroupCompCtrl[] armyPlansCtrl;

    private int needSetArmyCount;

    /// <summary>
    /// Parent callback from the "armynumber" attachment, called with null arguments once the first
    /// layout is done.
    /// </summary>
    private Util.UIEventHandler armyNumberHander;

    private int cityRemainArmyCount;

    private int maxArmyCount;

    private EZValueChangedDelegate sliderValueChangeMethod;

    private GeneralAttributeData genInfo;

    private bool isFirstRun;

    /// <summary>
    /// From args.Boolean: when true the row starts at the already garrisoned count, otherwise at 0.
    /// </summary>
    private bool defauleDefGen;

    private int defPlanIndex;

    /// <summary>
    /// Group to highlight when the plans are shown again: ArmyDefPlan for plan type 2, group 0 for
    /// type 0, group 1 otherwise.
    /// </summary>
    private int defalutRealSelect;

    public int NeedSetArmyCount
    {
        get { return needSetArmyCount; }
        set { needSetArmyCount = value; }
    }

    public int MaxArmyCount
    {
        get { return maxArmyCount; }
    }

    public GeneralAttributeData GenInfo
    {
        get { return genInfo; }
    }

    public bool IsFirstRun
    {
        get { return isFirstRun; }
        set { isFirstRun = value; }
    }

    public int DefPlanIndex
    {
        get { return defPlanIndex; }
        set { defPlanIndex = value; }
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
    }

    void LateUpdate()
    {
        if (isFirstRun)
        {
            BugFixedSliderAndText();
            isFirstRun = false;
        }
    }

    void BugFixedSliderAndText()
    {
        // Example: GarCount 20 and Count 80 give a maximum of 100; when defauleDefGen is true the
        // count starts at 20 and the slider at 0.2, otherwise both start at 0.
        maxArmyCount = (int)(setupInfo.GarCount + setupInfo.Count);
        if (defauleDefGen)
        {
            needSetArmyCount = setupInfo.GarCount;
        }
        else
        {
            needSetArmyCount = 0;
        }
        sliderMax.Text = "[#000000]" + setupInfo.Count;
        personNum.Text = String.Format(I18NManager.Instance.GetProp("garrison.armyitem.person"), needSetArmyCount);
        // The value is set with the delegate detached, so this start-up value does not reach the
        // parent's slider handler.
        SetSliderValue((float)needSetArmyCount / (float)maxArmyCount, true);
        // Forced, so the check picture and plan groups match the starting count even if they
        // already looked right.
        HideCheckPic(needSetArmyCount == 0, true);
        armyNumberHander(null, null);
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        setupInfo = args.Data as GarrisonSetupArmyData;
        genInfo = args.Attachment["GeneralInfo"] as GeneralAttributeData;
        armyNumberHander = args.Attachment["armynumber"] as Util.UIEventHandler;

        // The parent's slider handler; slider.Data points back to this row so that handler can
        // find it.
        sliderValueChangeMethod = args.SendDelegate as EZValueChangedDelegate;
        armyName.Text = "[#000000]" + setupInfo.ArmyName;

        //兵种图标
        armyProPic.Setup(90, 90, Util.GetUVByArmyPrototypeId(setupInfo.ArmyPrototypeId), new Vector2(90, 90));
        armyProPic.InitUVs();
        armyProPic.Unclip();

        //兵种选择
        defPlanIndex = (int)args.Attachment["defPlanIndex"];
        switch (defPlanIndex)
        {
            case 2://武将自选
                defalutRealSelect = setupInfo.ArmyDefPlan;
                break;
            case 0://全部
                defalutRealSelect = 0;
                break;
            default:
                defalutRealSelect = 1;
                break;
        }

        sliderMin.Text = "[#000000]" + 0;
        slider.Data = this;
        defauleDefGen = args.Boolean;
        slider.SetValueChangedDelegate(sliderValueChangeMethod);

        isFirstRun = true;
    }
    /// <summary>
    /// slider 控制方法
    /// </summary>
    public void CalcExpArmy(float percent)
    {
        // Floors the scaled value: maximum 100 at 0.255 gives 25 troops, and the max label then
        // shows the remaining 75.
        needSetArmyCount = Mathf.FloorToInt(maxArmyCount * percent);
        // Not forced, so the plan groups are only reset when the count crosses to or from zero.
        HideCheckPic(needSetArmyCount == 0,false);
        personNum.Text = String.Format(I18NManager.Instance.GetProp("garrison.armyitem.person"), needSetArmyCount);
        sliderMax.Text = "[#000000]" + (maxArmyCount - needSetArmyCount);
    }
    public float GetSliderRealValue()
    {
        return slider.Value;
    }
    public int GetNeedSetArmyCount()
    {
        // The cast truncates toward zero, which matches CalcExpArmy's floor for the slider's
        // non-negative values.
        return (int)(GetSliderRealValue() * maxArmyCount);
    }
    public bool IsHideCheckPic()
    {
        return IsHideTransform(checkedPic.transform);
    }
    public void HideCheckPic(bool hide,bool force)
    {
        // With force the requested state is always applied; otherwise it is applied only when it
        // differs from the check picture's current visibility.
        if (force)
        {
            if (hide)
            {
                HidePlanGroupLogic(hide);
                HideTransform(checkedPic.transform, hide);
            }
            else
            {
                HidePlanGroupLogic(hide);
                HideTransform(checkedPic.transform, hide);
            }
        }
        else if (IsHideCheckPic())
        {
            if (!hide)
            {
                HidePlanGroupLogic(hide);
                HideTransform(checkedPic.transform, hide);
            }
        }
        else
        {
            if (hide)
            {
                HidePlanGroupLogic(hide);
                HideTransform(checkedPic.transform, hide);
            }
        }
    }

    public void HidePlanGroupLogic(bool hide)
    {
        if (hide)
        {
            //清空
            for (int i = 0; i < armyPlansCtrl.Length; i++)
            {
                var args = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnArmyPlansCompPressed, i);
                armyPlansCtrl[i].FlushContent(this, args);
            }
        }
        else
        {
            // Showing restores the plan highlight from defPlanIndex and defalutRealSelect.
            DoDefPlanChangeLogic(defPlanIndex, defalutRealSelect);
        }
    }

    public void DoDefPlanChangeLogic(int planType, int selectIndex)
    {
        // State 2 marks the highlighted group; in plan type 2 the other groups get state 1, in all
        // other types state 0.
        defPlanIndex = planType;
        for (int i = 0; i < armyPlansCtrl.Length; i++)
        {
            ChangeUIEventArgs args = null;
            switch (planType)
            {
                //自选
                case 2:
                    {
                        if (i == selectIndex)
                        {
                            args = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnArmyPlansCompPressed, i);
                        }
                        else
                        {
                            args = PlanGroupCompCtrl.CreateSelfArgs(1, i, OnArmyPlansCompPressed, i);
                        }
                    }
                    break;
                //备选
                case 1:
                    {
                        // For plan type 1, a range army highlights group 2 and any other army
                        // highlights group 1.
                        if (setupInfo.IsRangeArmy())
                        {
                            switch (i)
                            {
                                case 2:
                                    args = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnArmyPlansCompPressed, i);
                                    break;
                                default:
                                    args = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnArmyPlansCompPressed, i);
                                    break;
                            }

                        }
                        else
                        {
                            switch (i)
                            {
                                case 1:
                                    args = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnArmyPlansCompPressed, i);
                                    break;
                                default:
                                    args = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnArmyPlansCompPressed, i);
                                    break;
                            }
                        }
                    }
                    break;
                //全部
                default:
                    {
                        // Compares against defPlanIndex, which now equals planType, so plan type 0
                        // highlights group 0.
                        if (i == defPlanIndex)
                        {
                            args = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnArmyPlansCompPressed, i);
                        }
                        else
                        {
                            args = PlanGroupCompCtrl.CreateSelfArgs(0, i, OnArmyPlansCompPressed, i);
                        }
                    }
                    break;
            }

            armyPlansCtrl[i].FlushContent(this, args);
        }
        // Moves the owning scroll list's position by 0.000001.
        GetScrollList().ScrollListTo(GetScrollList().ScrollPosition + 0.000001f);
    }
    void OnArmyPlansCompPressed(IUIObject uiObj)
    {
        var planComp = (PlanGroupCompCtrl)((IEZDragDrop)uiObj).Data;
        var planCompIndex = planComp.SelectIndex;
        // Presses on groups in state 0 or 2 are ignored, so only state 1 groups, as set for plan
        // type 2, can be picked; the picked one becomes 2 and all others 1.
        if (planCompIndex == 0)
        {
            return;
        }
        if (planCompIndex == 2)
        {
            return;
        }
        for (int i = 0; i < armyPlansCtrl.Length; i++)
        {
            ChangeUIEventArgs args = null;
            if (armyPlansCtrl[i] == planComp)
            {
                args = PlanGroupCompCtrl.CreateSelfArgs(2, i, OnArmyPlansCompPressed, i);
            }
            else
            {
                args = PlanGroupCompCtrl.CreateSelfArgs(1, i, OnArmyPlansCompPressed, i);
            }
            armyPlansCtrl[i].FlushContent(this, args);
        }
    }

    public int GetSelecArmyPlanstIndex()
    {
        for (int i = 0; i < armyPlansCtrl.Length; i++)
        {
            if (armyPlansCtrl[i].GetSelect())
            {
                return i;
            }
        }
        // -1 when no group reports itself selected.
        return -1;
    }

    void OnDestroy()
    {
        setupInfo = null;
    }
    private void SetSliderValue(float val, bool ignoreEvent)
    {
        if (ignoreEvent)
        {
            // Detaching around the assignment keeps a value set in code from reaching the parent's
            // slider handler.
            slider.RemoveValueChangedDelegate(sliderValueChangeMethod);
            slider.Value = val;
            slider.SetValueChangedDelegate(sliderValueChangeMethod);
        }
        else
        {
            slider.Value = val;
        }
    }
}
