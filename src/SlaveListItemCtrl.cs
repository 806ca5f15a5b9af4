/*
 * One row of the captured-city list. Init stores the SlaveInfoItemData and wires the radio button
 * to the owner's delegate, with this row as the button's Data. It then writes the city name, a
 * capture-state line and the garrison group name. CheckSelected and SetSelect let the owning panel
 * read and set the radio value, and SetSelect can do so without the delegate attached.
 */
using UnityEngine;
public class SlaveListItemCtrl : AbstractCommonListItemCtrl
{
    /// <summary>
    /// 選取按鈕
    /// </summary>
    public UIRadioBtn btn;

    /// <summary>
    /// 城市名稱
    /// </summary>
    public SpriteText cityName;
    /// <summary>
    /// 城市狀態
    /// </summary>
    public SpriteText captureState;
    /// <summary>
    /// 駐軍總數
    /// </summary>
    public AttributeCompCtrl cityTeam;
    EZValueChangedDelegate OnSelectChangedFunction;

    /** 城市數據 */
    SlaveInfoItemData slaveItemData;
    public SlaveInfoItemData SlaveItemData
    {
        get
        {
            return slaveItemData;
        }
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        slaveItemData = args.Data as SlaveInfoItemData;
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        
        btn.SetValueChangedDelegate(OnSelectChangedFunction);
        btn.Data = this;
        cityName.Text = "[#000000]" + slaveItemData.CityName;

        // A nonzero Id is the row's overall index from the owning panel and is formatted into the
        // slave-city text. Page 1, row 0 gives Id 0, which falls back to the CityFlag check
        // instead, where flag 1 shows nothing.
        if (args.Id != 0)
        {
            captureState.Text = string.Format(I18NManager.Instance.GetProp("city.gar.slaveitem.slavecity.format"), args.Id);
        }
        else
        {
            captureState.Text = slaveItemData.CityFlag == 1 ? string.Empty : I18NManager.Instance.GetProp("city.gar.slaveitem.mine.slave");
        }

        // A null or empty group name is replaced by the "city.gar.notext" text.
        cityTeam.LoadContent(I18NManager.Instance.GetProp("city.gar.slaveitem.team.left"), "[#541b00]" + (string.IsNullOrEmpty(slaveItemData.ArmyGroupName) ? I18NManager.Instance.GetProp("city.gar.notext") : slaveItemData.ArmyGroupName));
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// 檢查是否被選中
    /// </summary>
    /// <returns>返回是否被選中</returns>
    public bool CheckSelected()
    {
        return btn.Value;
    }

    /// <summary>
    /// 設置選取狀態
    /// </summary>
    /// <param name="isSelect">是否選取</param>
    public void SetSelect(bool isSelect, bool force)
    {
        // With force, the delegate is detached while Value changes and then reattached, so it does
        // not run for this change. Without force, the delegate stays attached during the change.
        if (force)
        {
            btn.RemoveValueChangedDelegate(OnSelectChangedFunction);
            btn.Value = isSelect;
            btn.SetValueChangedDelegate(OnSelectChangedFunction);
        }
        else
        {
            btn.Value = isSelect;
        }
    }
}
