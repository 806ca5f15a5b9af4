/*
 * Shows one general in a garrison selection list with an avatar, a name, a state badge and a radio
 * button. Every row joins its radio button to group 2050 and stores itself in the button's Data,
 * so the parent's selection delegate can tell which general was picked. State values 1 to 4 load a
 * badge texture tinted grey; any other state clears the texture and makes the badge fully
 * transparent. UpdateItemGeneral swaps in new data without redrawing, and SetSelect with force
 * sets the button without firing the parent's delegate.
 */
using UnityEngine;

public class GarrisonGeneralItemCtrl : AbstractCommonListItemCtrl
{
    private const int GROUP_ID = 2050;

    public SimpleSprite icon;

    public UIRadioBtn signSelect;

    public SimpleSprite genState;

    public SpriteText nameText;

    private GeneralAttributeData genInfo;

    private EZValueChangedDelegate changeSelectFunction;

    private bool lastSelectValue;

    public GeneralAttributeData GenInfo
    {
        get { return genInfo; }
    }

    public bool LastSelectValue
    {
        get { return lastSelectValue; }
        set { lastSelectValue = value; }
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        genInfo = args.Data as GeneralAttributeData;
        signSelect.Data = this;
        signSelect.SetGroup(GROUP_ID);

        changeSelectFunction = args.SendDelegate as EZValueChangedDelegate;
        signSelect.SetValueChangedDelegate(changeSelectFunction);
        // The avatar is loaded from the "general/icon" resources folder by the general's Avata
        // value and drawn over the full texture.
        var texture = Resources.Load("general/icon/" + genInfo.Avata) as Texture2D;
        nameText.Text = genInfo.Name;
        icon.renderer.materials[0].mainTexture = texture;
        icon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        SetGeneralStateIcon(genInfo.GetGenShowStateIcon(), genState);
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    private void SetGeneralStateIcon(int state, SimpleSprite genState)
    {
        switch (state)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                genState.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1.0f));
                var texture = Resources.Load("general/state/" + state) as Texture2D;
                genState.renderer.materials[0].mainTexture = texture;
                genState.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
                break;
            default:
                // Alpha 0 and a null texture hide the badge for states outside 1 to 4.
                genState.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
                genState.renderer.materials[0].mainTexture = null;
                genState.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
                break;
        }
    }

    public void UpdateItemGeneral(object sender, ChangeUIEventArgs args)
    {
        // Only the stored data changes; icon, name and badge keep the values from Init.
        genInfo = args.Data as GeneralAttributeData;
    }

    public bool IsSelect()
    {
        return signSelect.Value;
    }

    public void SetSelect(bool isSelect, bool force)
    {
        if (force)
        {
            // Detaching around the assignment keeps a selection made in code from calling the
            // parent's delegate.
            signSelect.RemoveValueChangedDelegate(changeSelectFunction);
            signSelect.Value = isSelect;
            signSelect.SetValueChangedDelegate(changeSelectFunction);
        }
        else
        {
            signSelect.Value = isSelect;
        }
    }
}
