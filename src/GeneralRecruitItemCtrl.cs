/*
 * One selectable general in the recruit list. Init shows level, name and an avatar loaded from
 * Resources, and wires the item's radio button into a shared group with the panel's change
 * callback. SetSelect changes the selection either with or without that callback firing.
 */
using System;
using UnityEngine;

public class GeneralRecruitItemCtrl : AbstractCommonListItemCtrl
{

	/// <summary>
	/// Every item uses this group, so their radio buttons act as one set.
	/// </summary>
	public const int GROUP_ID = 2099;

	//data
    protected GeneralAttributeData data;
    public GeneralAttributeData Data
    {
        get { return data; }
    }

	//this item component
	public SimpleSprite icon;
	public UIRadioBtn signSelect;
	public SpriteText levelText;
	public SpriteText nameText;
	public SimpleSprite levelPic;

	private EZValueChangedDelegate OnSelectChangedFunction;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        data = args.Data as GeneralAttributeData;
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        //set value
		
        signSelect.Data = this;
        signSelect.SetGroup(GROUP_ID);
		signSelect.SetValueChangedDelegate(OnSelectChangedFunction);

        levelText.Text = Convert.ToString(data.Level);
        nameText.Text = data.Name;
        //load pic
		Texture2D genAvata = Resources.Load("general/icon/"+data.Avata) as Texture2D;
		// The avatar goes on the first material, and the UVs span the full texture, from 0 to 1 on
		// both axes.
		icon.renderer.materials[0].mainTexture = genAvata;
		icon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
    }
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    public override void OnSelectChanged(IUIObject selectUIObj, IUIObject prevSelectUIObj)
    {
    }

	public bool IsSelect()
	{
		return signSelect.Value;
	}

	public void SetSelect(bool isSelect, bool force)
	{
		if(force)
		{
			// A forced change detaches the callback while Value is set, so no change is reported,
			// then reattaches it.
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
