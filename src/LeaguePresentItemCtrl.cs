/*
 * One row of a league gift list, showing a resource icon, a 0-to-capacity slider and the chosen
 * amount. UpdateItem takes the row data from args.Data, a limit from args.Id and the slider
 * callback from args.SendDelegate, then resets the row to 0. The slider's Data points back to this
 * row, so the callback can reach it. SetSliderValue and SetCurNumText let callers change the shown
 * values without firing that callback again.
 */
using UnityEngine;

/// <summary>
/// 联盟赠送item实现
/// </summary>
public class LeaguePresentItemCtrl : AbstractCommonListItemCtrl
{
    public SimpleSprite icon;

    public SpriteText assignNumText;

    public SpriteText minText;

    public SpriteText maxText;

    public SpriteText numText;

    public UISlider slider;

    private int currentNum = 0; // 当前赠送数量

    private int maxNum = 0; // 最大赠送数量

    private LeaguePresentItemData itemData; // 数据

    /// <summary>
    /// The smaller of the args.Id limit and the item's Capacity; for example, a limit of 30 with
    /// capacity 50 gives 30.
    /// </summary>
    private int realityCapacity = 0; // 实际数量

    private EZValueChangedDelegate sliderChangeFunction;

    #region 属性

    public int CurrentNum
    {
        get { return currentNum; }
    }

    public int MaxNum
    {
        get { return maxNum; }
    }

    public LeaguePresentItemData ItemData
    {
        get { return itemData; }
    }

    public int RealityCapacity
    {
        get { return realityCapacity; }
    }

    #endregion

    /// <summary>
    /// Maps the slider position onto the item's full Capacity and rounds down; for example, slider
    /// 0.37 with capacity 50 gives 18.
    /// </summary>
    public int GetCurValue()
    {
        return Mathf.FloorToInt(slider.Value * itemData.Capacity);
    }

    /// <summary>
    /// Zeroes the texts and counters but keeps itemData and the slider callback.
    /// </summary>
    public void ClearContent()
    {
        assignNumText.Text = string.Empty;
        slider.Value = 0;
        currentNum = 0;
        maxNum = 0;
        realityCapacity = 0;
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        itemData = args.Data as LeaguePresentItemData;
        // args.Id carries the limit here, not a list index.
        maxNum = args.Id;

        minText.Text = "[#000000]" + 0;
        maxText.Text = "[#000000]" + itemData.Capacity;

        Debug.Log("itemData.name : " + itemData.Name + " maxNum : " + maxNum + " itemData.Capacity : " + itemData.Capacity);
        realityCapacity = Mathf.Min(maxNum, itemData.Capacity);
        currentNum = 0;
        slider.Value = 0;
        assignNumText.Text = string.Format(I18NManager.Instance.GetProp("lea.present.item.num"), "[#000000]" + currentNum);

        icon.renderer.materials[0].mainTexture = GetResPic(itemData.Icon);
        icon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        slider.Data = this;
        sliderChangeFunction = args.SendDelegate as EZValueChangedDelegate;
        slider.SetValueChangedDelegate(sliderChangeFunction);
    }

    // 强制设置当前赠送数值 !!! 注意 该方法并不会发射一次滑块事件
    public void SetCurNumText(int newCurNum)
    {
        currentNum = newCurNum;
        assignNumText.Text = string.Format(I18NManager.Instance.GetProp("lea.present.item.num"), "[#000000]" + currentNum);
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// Remaps three icon ids to other file names before loading from citycrop. For example, 10
    /// loads citycrop/2, while an id not listed loads its own number.
    /// </summary>
    private Texture2D GetResPic(int type)
    {
        switch (type)
        {
            case 10:
                type = 2;
                break;
            case 6:
                type = 3;
                break;
            case 7:
                type = 6;
                break;
        }
        Texture2D tmpTexture = Resources.Load("citycrop/" + type) as Texture2D;
        return tmpTexture;
    }

    /// <summary>
    /// 是否强制设置滑动条数值 
    /// true:
    ///     关闭数值改变触发 -> 设置数值 -> 打开数值改变触发 结合本类并不会触发一次函数相应
    /// false:
    ///     设置数值 -> 触发数值改变触发 结合本类会触发一次函数相应
    /// </summary>
    public void SetSliderValue(bool force, float val)
    {
        // Removing the delegate while Value is written keeps this write from calling the callback;
        // the same delegate is then restored.
        if (force)
        {
            slider.SetValueChangedDelegate(null);
            slider.Value = val;
            slider.SetValueChangedDelegate(sliderChangeFunction);

        }
        else
        {
            slider.Value = val;
        }

    }
}
