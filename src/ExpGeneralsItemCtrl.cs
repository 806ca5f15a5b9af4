/*
 * Controls one general's row in a selectable list. Init takes a GeneralAttributeData and a
 * value-changed delegate from the args and sets this row as the radio button's Data. It then puts
 * the button in group 2047, attaches the delegate, and fills in the level, the name and the avatar
 * icon. IsSelect and SetSelect read and write the radio button's value, and GenInfo exposes the
 * stored general.
 */
using System;
using UnityEngine;

/// <summary>
/// 武将列表中的单项Control
/// </summary>
public class ExpGeneralsItemCtrl : AbstractCommonListItemCtrl
{
    private const int GROUP_ID = 2047;

    /// <summary>
    /// 当前武将头像
    /// </summary>
    public SimpleSprite icon;

    /// <summary>
    /// 表明当前条目是否被选择
    /// </summary>
    public UIRadioBtn signSelect;

    /// <summary>
    /// 武将等级
    /// </summary>
    public SpriteText levelText;

    /// <summary>
    /// 武将名字
    /// </summary>
    public SpriteText nameText;

    /// <summary>
    /// 当前武将所在的框框
    /// </summary>
    public SimpleSprite levelPic;

    /// <summary>
    /// 当前武将对应的属性
    /// </summary>
    private GeneralAttributeData genInfo;

    public GeneralAttributeData GenInfo
    {
        get { return genInfo; }
    }

    /// <summary>
    /// 当前选中信息更改的委托
    /// </summary>
    private EZValueChangedDelegate OnSelectChangedFunction;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        genInfo = args.Data as GeneralAttributeData;
        signSelect.Data = this;
        // Every row uses the same group number, so all rows of this kind share one radio group.
        signSelect.SetGroup(GROUP_ID);

        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        signSelect.SetValueChangedDelegate(OnSelectChangedFunction);

        levelPic.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
        levelText.Text = Convert.ToString(genInfo.Level);
        nameText.Text = genInfo.Name;
        // The avatar texture is loaded from Resources under general/icon, keyed by the general's
        // Avata value.
        Texture2D t = Resources.Load("general/icon/" + genInfo.Avata) as Texture2D;
        icon.renderer.materials[0].mainTexture = t;        
       
        icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {

    }

    public bool IsSelect()
    {
        return signSelect.Value;
    }

    public void SetSelect(bool isSelect, bool force)
    {
        // With force, the owner's delegate is removed before the value is written and put back
        // afterwards, so it is not attached during the change; without force, the value is set
        // with the delegate in place.
        if (force)
        {
            signSelect.RemoveValueChangedDelegate(OnSelectChangedFunction);
            signSelect.Value = isSelect;
            signSelect.SetValueChangedDelegate(OnSelectChangedFunction);
        }
        else
        {
            signSelect.Value = isSelect;
        }
    }
}
