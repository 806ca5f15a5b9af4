/*
 * Controls one army row in the expedition dialog's left list: it shows the army's picture, name
 * and total, and turns the row slider's fraction into a count to send. Init reads a CityArmy and a
 * value-changed delegate from the args. It stores this row as the slider's Data and attaches the
 * delegate, so the shared callback can tell which row moved. CalcExpArmy updates count, the count
 * text, the optional fight-power text and the check mark, and ResetNumber returns all of them to
 * zero.
 */
using System;
using UnityEngine;

/// <summary>
/// 问某个城池出征对话框左侧列表中单条信息的控制器
/// </summary>
public class ExpArmyInfoCtrl : AbstractCommonListItemCtrl
{
    #region InterfaceItems

    /// <summary>
    /// 兵种的图片
    /// </summary>
    public SimpleSprite armyPic;

    /// <summary>
    /// 兵种被选中的那个对钩
    /// </summary>
    public UIButton checkedPic;

    /// <summary>
    /// 兵种出征的数量
    /// </summary>
    public AttributeCompCtrl expCount;

    /// <summary>
    /// 兵种战斗力：单条
    /// </summary>
    public AttributeCompCtrl fightCount;

    /// <summary>
    /// 兵种的名称
    /// </summary>
    public SpriteText armyName;

    /// <summary>
    /// 兵种滑动条
    /// </summary>
    public UISlider slider;

    /// <summary>
    /// 兵种的总数
    /// </summary>
    public SpriteText armyCount;

    /// <summary>
    /// 出征的数量
    /// </summary>
    [HideInInspector]
    public int count;

    /// <summary>
    /// 是否被选中
    /// </summary>
    [HideInInspector]
    public bool selected = false;


    /// <summary>
    /// 城池兵种
    /// </summary>
    [HideInInspector]
    public CityArmy cityArmy;

    /// <summary>
    /// 当前滑动条被拉动的回调方法
    /// </summary>
    private EZValueChangedDelegate OnArmySelectFunction;

    /// <summary>
    /// 是否显示战斗力
    /// </summary>
    private bool hasFightPower = false;

    #endregion

    private void Start()
    {
        expCount.SetLeftText(I18NManager.Instance.GetProp("exp.army.count.left"));

        // The check mark starts hidden and appears only once CalcExpArmy yields a count above
        // zero.
        HideTransform(checkedPic.transform, true);
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        // Ids 1 and 6 show the fight-power column and id 2 clears it; any other id keeps the
        // earlier hasFightPower value, which is false by default.
        switch (args.Id)
        {
            case 1:
            case 6:
                hasFightPower = true;
                fightCount.SetLeftText(I18NManager.Instance.GetProp("exp.army.fight.left"));
                break;
            case 2:
                hasFightPower = false;
                fightCount.ClearContent();
                break;
        }

        OnArmySelectFunction = args.SendDelegate as EZValueChangedDelegate;
        cityArmy = args.Data as CityArmy;
        slider.Data = this;
        slider.SetValueChangedDelegate(OnArmySelectFunction);

        armyPic.Setup(90, 90, Util.GetUVByArmyPrototypeId(cityArmy.PrototypeId), new Vector2(90, 90));
        armyPic.InitUVs();
        armyPic.Unclip();        
       
        armyName.Text = cityArmy.Name;
        armyCount.Text = Convert.ToString(cityArmy.Count);
        expCount.SetRightText("[#000000]" + 0);       
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args) {}

    /// <summary>
    /// 重置出征数量
    /// </summary>
    public void ResetNumber()
    {
        // The delegate is detached while the value is reset, so the owner's callback is not
        // attached during the change, and is then restored.
        slider.SetValueChangedDelegate(null);
        slider.Value = 0.0f;
        slider.SetValueChangedDelegate(OnArmySelectFunction);
        armyCount.Text = Convert.ToString(cityArmy.Count);
        expCount.SetRightText("[#000000]" + 0);
        if (hasFightPower)
        {
            fightCount.SetRightText("[#000000]" + 0);
        }
        HideCheckPic(true);

        selected = false;
    }

    /// <summary>
    /// 根据滑动条数值自动计算当前兵种信息
    /// </summary>
    /// <param name="percent">滑动条值</param>
    public void CalcExpArmy(float percent)
    {
        // Example: 25 troops at a fraction of 0.5 give floor(12.5) = 12, while 0.03 gives 0 and
        // hides the check mark.
        count = Mathf.FloorToInt(cityArmy.Count * percent);
        var isNonZero = count > 0;
        HideCheckPic(!isNonZero);
        expCount.SetRightText("[#000000]" + count);
        expCount.rightContent.UpdateCamera();
        expCount.rightContent.UpdateMesh();
        expCount.rightContent.DoMirror();

        if (hasFightPower)
        {
            // Fight power is the per-unit CostPopulation times the count, so 3 with a count of 12
            // shows 36.
            fightCount.SetRightText("[#000000]" + cityArmy.CostPopulation * count);
        }
    }

    private bool IsHideCheckPic()
    {
        return IsHideTransform(checkedPic.transform);
    }

    private void HideCheckPic(bool hide)
    {
        // After visibility changes, the button's UVs, clipping and mirroring are reapplied.
        HideTransform(checkedPic.transform, hide);
        checkedPic.InitUVs();
        checkedPic.Unclip();
        checkedPic.DoMirror();
    }
}
