/*
 * Drives the recruit sub-panel: a left list of army types, and a right pane showing the chosen
 * type's stats, requirements and cost, with a slider for how many to recruit. LoadContent finds
 * the scene's ArmyBuildingCtrl. UpdateContent with id 400 uses that controller to fix the city
 * building, rebuilds the left list and marks its first row selected. Each row is given
 * OnSelectPricArmy as its delegate, and that handler fills the pane through SelectShowPricInfo.
 * Moving the slider reruns SilderCalcCondition, which keeps maxCount and inputCount current for
 * the recruit button. Id 402 shows a tip whose callback reloads resources and the list.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 募兵 子面板 中的 控制器
/// </summary>
public class ArmyManagerPanelCtrl : AbstractTabPanelCtrl
{
    #region Instance

    /// <summary>
    /// 标题的控制器
    /// </summary>
    public SpriteText mailPanelTitle;

    #endregion

    #region InterfaceItems

    /// <summary>
    /// 兵种的图片
    /// </summary>
    public SimpleSprite armyPic;

    /// <summary>
    /// 兵种的名称
    /// </summary>
    public SpriteText armyName;

    /// <summary>
    /// 兵种的简介
    /// </summary>
    public SpriteText armyDesc;

    /// <summary>
    /// 募兵按钮
    /// </summary>
    public UIButton pricBtn;

    /// <summary>
    /// 募兵属性标题
    /// </summary>
    public SpriteText attrTitle;

    /// <summary>
    /// 属性信息攻击力
    /// </summary>
    public SpriteText attack;

    /// <summary>
    /// 属性信息防御力
    /// </summary>
    public SpriteText defence;

    /// <summary>
    /// 属性信息攻击范围
    /// </summary>
    public SpriteText range;

    /// <summary>
    /// 属性信息战斗力
    /// </summary>
    public SpriteText fightPower;

    /// <summary>
    /// 属性信息移动速度
    /// </summary>
    public SpriteText speed;

    /// <summary>
    /// 属性信息出征耗粮
    /// </summary>
    public SpriteText expCostFood;

    /// <summary>
    /// 所需条件标题
    /// </summary>
    public SpriteText conditionTitle;

    /// <summary>
    /// 所需条件募兵所级别左侧信息
    /// </summary>
    public SpriteText armyLevelLeft;

    /// <summary>
    /// 所需条件留粮保证左侧信息
    /// </summary>
    public SpriteText food;

    /// <summary>
    /// 所需条件留木保证左侧信息
    /// </summary>
    public SpriteText wood;

    /// <summary>
    /// 所需条件留金保证左侧信息
    /// </summary>
    public SpriteText gold;

    /// <summary>
    /// 所需条件人口保证左侧信息
    /// </summary>
    public SpriteText costSpace;

    /// <summary>
    /// 所需条件募兵所级别右侧信息
    /// </summary>
    public SpriteText armyLevelRight;

    /// <summary>
    /// 募兵标题
    /// </summary>
    public SpriteText pricTitle;

    /// <summary>
    /// 募兵信息-所需时间
    /// </summary>
    public SpriteText pricTime;

    /// <summary>
    /// 募兵信息-出征规模
    /// </summary>
    public SpriteText pricCount;

    /// <summary>
    /// 募兵信息-出征规模最小值
    /// </summary>
    public SpriteText minPricCount;

    /// <summary>
    /// 募兵信息-出征规模最大值
    /// </summary>
    public SpriteText maxPricCount;

    /// <summary>
    /// 募兵信息-剩余人口
    /// </summary>
    public SpriteText idleSpace;

    /// <summary>
    /// 募兵数量选择的滑动条
    /// </summary>
    public UISlider pricSlider;

    /// <summary>
    /// 右侧募兵信息列表
    /// </summary>
    public CustomUIScrollList contentScrollList;

    /// <summary>
    /// 左侧兵种选择列表
    /// </summary>
    public CustomUIScrollList selectScrollList;

    /// <summary>
    /// 左侧选项的预制件
    /// </summary>
    public GameObject selectArmyItemPrefab;

    /// <summary>
    /// 募兵所在城池建筑信息
    /// </summary>
    private CityBuilding cityBuilding;

    /// <summary>
    /// 募兵数量
    /// </summary>
    [HideInInspector]
    public int inputCount;

    /// <summary>
    /// 最大可募兵数量
    /// </summary>
    [HideInInspector]
    public int maxCount = 0;
  
    /// <summary>
    /// 募兵页面的控制器
    /// </summary>
    ArmyBuildingCtrl armyBuildingCtrl;

    /// <summary>
    /// Parent manager panel, cast once in Init and used to show the panel, send the recruit request
    /// and reload the list, so Init must run before any of those paths.
    /// </summary>
    private ArmyManagerCtrl armyManagerCtrl;

    #endregion

    public override void Init()
    {
        base.Init();
        armyManagerCtrl = ManagerPanelCtrl as ArmyManagerCtrl;

        mailPanelTitle.Text = I18NManager.Instance.GetProp("army.manager.panel.0.title");
        // Button and slider are wired once here; both handlers look up the selected row themselves
        // and return early until the left list has one.
        pricBtn.SetValueChangedDelegate(OnPricBtnPressed);
        pricSlider.SetValueChangedDelegate(OnSliderChanged);
        attrTitle.Text = I18NManager.Instance.GetProp("army.pric.condition.attr");
        conditionTitle.Text = I18NManager.Instance.GetProp("army.pric.condition.title");
        pricTitle.Text = I18NManager.Instance.GetProp("army.pric.title");
    }

    /// <summary>
    /// 选择兵种时显示相关信息
    /// </summary>
    /// <param name="armyInfo">选择的兵种des信息</param>
    public void SelectShowPricInfo(ArmyInfo armyInfo)
    {
        // A null selection leaves the pane as it was.
        if (armyInfo == null)
        {
            return;
        }

        // These zero values are written first and then partly overwritten by SilderCalcCondition
        // below, which recomputes time, count, remaining population and maximum for a slider at
        // zero.
        pricTime.Text = string.Format(I18NManager.Instance.GetProp("army.pric.time"),
                DateTimeUtil.GetTimeStr(0, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_SHOW_TIME));
        pricCount.Text = string.Format(I18NManager.Instance.GetProp("army.pric.count"), 0);
        idleSpace.Text = string.Format(I18NManager.Instance.GetProp("army.pric.space"), 0);
        maxPricCount.Text = Convert.ToString(0);
        // The slider is put back to zero so its position agrees with the inputCount of 0 computed
        // next.
        pricSlider.Value = 0.00f;

        SilderCalcCondition(armyInfo, 0.0f);
        // RequireBuildings must hold at least one entry; only the first is read, for both the
        // building name and the required level.
        armyLevelLeft.Text = Color.black + string.Format(I18NManager.Instance.GetProp("army.pric.leftlevel"), armyInfo.RequireBuildings[0].Name);
        var requireLevel = armyInfo.RequireBuildings[0].Level;

        // cityBuilding is set in UpdateContent case 400, so this method relies on that having run;
        // the right-hand level text gets red when the building is below the required level and
        // black otherwise.
        if (cityBuilding.Level < requireLevel)
        {
            armyLevelRight.Text = Color.red + string.Format(I18NManager.Instance.GetProp("army.pric.rightlevel"), requireLevel);
        }
        else
        {
            armyLevelRight.Text = Color.black + string.Format(I18NManager.Instance.GetProp("army.pric.rightlevel"), requireLevel);
        }

        attack.Text = string.Format(I18NManager.Instance.GetProp("army.pric.attack"), armyInfo.MinAttack);
        defence.Text = string.Format(I18NManager.Instance.GetProp("army.pric.defence"), armyInfo.Defence);
        range.Text = string.Format(I18NManager.Instance.GetProp("army.pric.range"), armyInfo.AttackRange);
        fightPower.Text = string.Format(I18NManager.Instance.GetProp("army.pric.fightpower"), armyInfo.CostPopulation);
        speed.Text = string.Format(I18NManager.Instance.GetProp("army.pric.movespeed"), armyInfo.MoveSpeed);
        expCostFood.Text = string.Format(I18NManager.Instance.GetProp("army.pric.expcostfood"), armyInfo.Burden);
        
        // The picture is looked up by the army's Pid under Resources/Army; assigning to
        // sharedMaterial changes the material for every renderer that shares it, and the UVs are
        // then set to cover the whole texture.
        Texture2D t = Resources.Load("Army/pve_army_" + armyInfo.Pid) as Texture2D;
        armyPic.renderer.sharedMaterial.mainTexture = t;
        armyPic.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
        armyName.Text = Color.red + armyInfo.Name;
        armyDesc.Text = armyInfo.Description;
        // Relays out the right-hand list after its texts have changed.
        contentScrollList.RepositionItems();
    }

    /// <summary>
    /// 根据滑动条数值自动计算出征数量和募兵条件
    /// </summary>
    /// <param name="armyInfo">兵种信息</param>
    /// <param name="percent">滑动条值</param>
    public void SilderCalcCondition(ArmyInfo armyInfo, float percent)
    {
        // The maximum is recomputed from the current city resources on every call, so slider moves
        // after a resource reload use fresh limits.
        var resData = UserManager.Instance.CityResourceData;
        maxCount = GetMaxCount(resData, armyInfo);

        // Example: maxCount 7 and percent 0.5 give floor(3.5) = 3; percent 1 gives the full
        // maximum and percent 0 gives 0.
        inputCount = Mathf.FloorToInt(maxCount * percent);

        maxPricCount.Text = Convert.ToString(maxCount);
        minPricCount.Text = Convert.ToString(0);
        pricCount.Text = string.Format(I18NManager.Instance.GetProp("army.pric.count"), inputCount);
        // Remaining population after this batch: SurCount 20, CostPopulation 2 and inputCount 3
        // show 14.
        idleSpace.Text = string.Format(I18NManager.Instance.GetProp("army.pric.space"), armyInfo.SurCount - armyInfo.CostPopulation * inputCount);

        // Three display cases follow; with maxCount 0, inputCount is also 0, so per-unit costs are
        // shown, each coloured by whether the city can pay for one unit.
        if (maxCount == 0)
        {
            // Time for a single unit, in the CHINA_SHOW_TIME style unlike the other two branches;
            // the green tag marks armies whose HasAddition is true.
            pricTime.Text = (armyInfo.HasAddition() ? "[#4a961c]" : "[#000000]") + string.Format(I18NManager.Instance.GetProp("army.pric.time"),
                DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo, 1), DateTimeUtil.TIME_FORMAT_STYLE.CHINA_SHOW_TIME));

            // A zero cost is shown black without dividing, so the division below never divides by
            // zero; otherwise a quotient of zero, for example with FoodAmount 0, turns the cost
            // red.
            if (armyInfo.CostFood == 0)
            {
                food.Text = "[#000000]" + armyInfo.CostFood;
            }
            else
            {
                food.Text = (resData.FoodAmount / armyInfo.CostFood != 0 ? "[#000000]" : "[#ff0000]") + armyInfo.CostFood;
            }

            if (armyInfo.CostWood == 0)
            {
                wood.Text = "[#000000]" + armyInfo.CostWood;
            }
            else
            {
                wood.Text = (resData.WoodAmount / armyInfo.CostWood != 0 ? "[#000000]" : "[#ff0000]") + armyInfo.CostWood;
            }

            if (armyInfo.CostGold == 0)
            {
                gold.Text = "[#000000]" + armyInfo.CostGold;
            }
            else
            {
                gold.Text = (resData.GoldAmount / armyInfo.CostGold != 0 ? "[#000000]" : "[#ff0000]") + armyInfo.CostGold;
            }

            // inputCount is 0 in this branch, so the cost turns red only when IdleSpace itself is
            // 0.
            costSpace.Text = (armyInfo.IdleSpace - armyInfo.CostPopulation * inputCount != 0 ? "[#000000]" : "[#ff0000]") + armyInfo.CostPopulation;
        }
        else if (inputCount == 0)
        {
            // Some can be recruited but the slider fraction floors to zero: one unit's time and
            // costs are shown, all in black, as a preview.
            pricTime.Text = (armyInfo.HasAddition() ? "[#4a961c]" : "[#000000]") + string.Format(I18NManager.Instance.GetProp("army.pric.time"),
                DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo, 1), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
            food.Text = "[#000000]" + armyInfo.CostFood;
            wood.Text = "[#000000]" + armyInfo.CostWood;
            gold.Text = "[#000000]" + armyInfo.CostGold;
            costSpace.Text = "[#000000]" + armyInfo.CostPopulation;
        }
        else
        {
            // A real batch: time and each cost scale with inputCount, so CostFood 80 with
            // inputCount 3 shows 240.
            pricTime.Text = (armyInfo.HasAddition() ? "[#4a961c]" : "[#000000]") + string.Format(I18NManager.Instance.GetProp("army.pric.time"),
                DateTimeUtil.GetTimeStr(GetCostTimeStr(armyInfo,
                inputCount), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
            food.Text = "[#000000]" + armyInfo.CostFood * inputCount;
            wood.Text = "[#000000]" + armyInfo.CostWood * inputCount;
            gold.Text = "[#000000]" + armyInfo.CostGold * inputCount;
            costSpace.Text = "[#000000]" + armyInfo.CostPopulation * inputCount;
        }
    }

    /// <summary>
    /// 获取招募某种兵需要花费的时间
    /// </summary>
    /// <param name="armyInfo">兵种信息</param>
    /// <param name="count">兵数量</param>
    public int GetCostTimeStr(ArmyInfo armyInfo, int count)
    {
        // Time grows linearly with count, is reduced by the factor (1 - AdditionRes), then divided
        // by 1000 and floored; DisciplineTime 30000, count 3 and AdditionRes 0 give 90.
        return (int)Math.Floor(armyInfo.DisciplineTime * count * (1 - armyInfo.AdditionRes) / 1000f);
    }

    /// <summary>
    /// 获取当前城池能够募兵的最大值
    /// </summary>
    /// <param name="res">城池资源信息</param>
    /// <param name="info">兵种信息</param>
    /// <returns></returns>
    private int GetMaxCount(CityResourceData res, ArmyInfo info)
    {
        // Each resource bound starts at float.MaxValue, so a resource whose cost is zero never
        // limits the result.
        float canPricByFood = float.MaxValue;
        float canPricByWood = float.MaxValue;

        if (info.CostFood > 0)
        {
            canPricByFood = res.FoodAmount / info.CostFood;
        }

        if (info.CostWood > 0)
        {
            canPricByWood = res.WoodAmount / info.CostWood;
        }

        float canPricCost = float.MaxValue;
        // The population bound, SurCount over CostPopulation, is applied for every army type.
        canPricCost = info.SurCount / info.CostPopulation;

        float canPricByGold = float.MaxValue;
        if (info.CostGold > 0)
        {
            canPricByGold = res.GoldAmount / info.CostGold;
        }

        // The smallest bound wins: food 1000/100 = 10, wood cost 0, gold 500/50 = 10 and
        // population 12/2 = 6 give 6.
        float fminCount = Mathf.Min(canPricByFood, canPricByWood);
        fminCount = Mathf.Min(fminCount, canPricByGold);
        fminCount = Mathf.Min(fminCount, canPricCost);
        int minCount = Mathf.FloorToInt(fminCount);

        // Mathf.Clamp raises a negative result to 0 and leaves any non-negative value unchanged.
        return Mathf.Clamp(minCount, 0, minCount);
    }

    #region ContentChanger

    /// <summary>
    /// 打开“募兵”面板时，初始化
    /// </summary>
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        // UpdateContent reads SelfCityBuilding from this reference, so the panel must be loaded
        // before case 400 arrives; FindObjectOfType returns the first active instance in the
        // scene, or null if there is none.
        armyBuildingCtrl = FindObjectOfType(typeof(ArmyBuildingCtrl)) as ArmyBuildingCtrl;
    }

    /// <summary>
    /// 点击“募兵”页卡时，切换相应信息
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        // Only ids 400 and 402 act; 401, 403 and any other id change nothing.
        switch (args.Id)
        {
            case 400:
                //现实城池可以募集的兵列表
                PageList<ArmyInfo> pageList = args.Data as PageList<ArmyInfo>;
                // args.Data must be a PageList<ArmyInfo>; its ItemList holds the army types to
                // list.
                var citys = pageList.ItemList;
                // Captured here for the level check in SelectShowPricInfo.
                cityBuilding = armyBuildingCtrl.SelfCityBuilding;

                // Old rows are cleared before rebuilding so repeated loads do not stack entries.
                selectScrollList.ClearList(true);
                for (int i = 0; i < citys.Count; i++)
                {
                    GameObject hx = CreateSelectItem(citys[i], i);
                    selectScrollList.AddItem(hx);
                }

                //默认选中第一个
                var firstItem = ((IUIObject)selectScrollList.GetItem(0)).gameObject.GetComponent<SelectArmyItemCtrl>();
                // The first row is marked selected without force; GetItem(0) above needs the page
                // to hold at least one army.
                firstItem.SetSelect(true, false);

                // Showing is skipped when the panel is already visible, so a reload only refreshes
                // the list.
                if (!armyManagerCtrl.IsShowing)
                {
                    armyManagerCtrl.ShowPanel();
                }
                break;

            case 401:
                break;

            case 402: //募兵请求成功后的返回
                // args.Name supplies the tip text, and OnPriSendComplete is handed to the tip box
                // as its callback.
                TipBoxCtrl.Instance.Show(args.Name, OnPriSendComplete
                                        , this, ChangeUIEventArgs.Empty);
                break;

            case 403: //募兵请求失败后的返回 
                break;
        }
    }

    /// <summary>
    /// 构造一个“选择兵”选项
    /// </summary>
    public GameObject CreateSelectItem(ArmyInfo data, int index)
    {
        // Each row gets its own ArmyInfo and OnSelectPricArmy through the args passed to InitItem;
        // the caller must add the returned object to the scroll list.
        GameObject item = Instantiate(selectArmyItemPrefab) as GameObject;
        item.name = "select " + index;
        SelectArmyItemCtrl itemCtrl = item.GetComponent<SelectArmyItemCtrl>();

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        args.SendDelegate = new EZValueChangedDelegate(OnSelectPricArmy);

        itemCtrl.InitItem(this, args);
        return item;
    }

    #endregion

    public void OnPriSendComplete(object sender, ChangeUIEventArgs args)
    {
        // After a successful recruit, city resources and the recruit list are requested again so
        // maximum counts and the list reflect what was spent.
        UserManager.Instance.SendLoadCityResource(false);
        armyManagerCtrl.SendLoadPricList(true, true);
    }

    private void OnSelectPricArmy(IUIObject obj)
    {
        // The sender's Data must be the row's SelectArmyItemCtrl.
        var currentSelect = ((IEZDragDrop)obj).Data as SelectArmyItemCtrl;

        // Clicking an already selected row skips this loop but still refreshes the pane; otherwise
        // every row is set with force, leaving only the clicked one selected.
        if (!currentSelect.IsSelect())
        {
            for (int i = 0; i < selectScrollList.Count; i++)
            {
                var itemControl = ((IUIObject)selectScrollList.GetItem(i)).gameObject.GetComponent<SelectArmyItemCtrl>();
                if (itemControl == currentSelect)
                {
                    itemControl.SetSelect(true, true);
                }
                else
                {
                    itemControl.SetSelect(false, true);
                }
            }
        }

        // This recomputes maxCount and sets inputCount to 0, which the enable checks below read.
        SelectShowPricInfo(currentSelect.ArmyInfo);

        // A row whose Open is false locks both controls; for an open row the slider works only if
        // at least one unit can be recruited, and the button stays off until the slider gives a
        // non-zero count, which it never does right after selection.
        if (!currentSelect.Open)
        {
            pricSlider.controlIsEnabled = false;
            pricBtn.controlIsEnabled = false;
        }
        else
        {
            pricSlider.controlIsEnabled = !(maxCount == 0);
            pricBtn.controlIsEnabled = !(inputCount == 0);
        }
    }

    /// <summary>
    /// 获取所有兵选项中，当前被选择的兵
    /// </summary>
    /// <returns></returns>
    private SelectArmyItemCtrl GetSelectArmy()
    {
        // Returns the first selected row, or null when none is selected or the list is empty; both
        // handlers below return early on null.
        for (int i = 0; i < selectScrollList.Count; i++)
        {
            var itemControl = ((IUIObject)selectScrollList.GetItem(i)).gameObject.GetComponent<SelectArmyItemCtrl>();

            if (itemControl.IsSelect())
            {
                return itemControl;
            }
        }
        return null;
    }

    private void OnSliderChanged(IUIObject obj)
    {
        var selectArmy = GetSelectArmy();
        if (selectArmy == null) return;
        // Recompute with the slider's current fraction, then enable the button only for a non-zero
        // count.
        SilderCalcCondition(selectArmy.ArmyInfo, pricSlider.Value);
        pricBtn.controlIsEnabled = !(inputCount == 0);
    }

    /// <summary>
    /// 募兵按钮点击
    /// </summary>
    /// <param name="target">目标按钮</param>
    private void OnPricBtnPressed(IUIObject target)
    {
        var selectArmy = GetSelectArmy();
        if (selectArmy == null) return;
        // inputCount comes from the last SilderCalcCondition run, so the amount sent matches what
        // the pane shows; the building id is read from armyBuildingCtrl rather than from the
        // cached cityBuilding.
        armyManagerCtrl.SendLoadSubmitPric(
            armyBuildingCtrl.SelfCityBuilding.Id,
            selectArmy.ArmyInfo.Aid,
            inputCount,
            UserManager.Instance.playerInfo.CityId);
    }
}
