/*
 * One selectable row of the invite candidate list, showing a member's city name and level.
 */
using UnityEngine;

public class LeagueManageInviteListItemCtrl : AbstractCommonListItemCtrl
{
    public UIRadioBtn btn;
    public SpriteText cityName;
    public SpriteText level;

    private EZValueChangedDelegate OnSelectChangedFunction;

    protected LeagueMemberData data;

    public LeagueMemberData Data {
        get {
            return data;
        }
    }

    protected override void Init (object sender, ChangeUIEventArgs args)
    {
        data = args.Data as LeagueMemberData;
        // The panel supplies the selection handler in SendDelegate. btn.Data points back to this
        // row so the handler can reach Data and CheckSelected.
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        ((AutoSpriteControlBase)btn).SetValueChangedDelegate(OnSelectChangedFunction);
        btn.Data = this;

        cityName.Text = "[#000000]" + data.CityName;
        level.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.invite.item.level"), data.Level);

    }


    protected override void UpdateItem (object sender, ChangeUIEventArgs args)
    {

    }

    public bool CheckSelected(){
        return btn.Value;
    }

    public void SetSelect(bool isSelect, bool force){
        // With force set, the handler is detached while the value changes, so a programmatic
        // selection does not trigger it; otherwise the change goes through the normal handler.
        if(force){
            ((AutoSpriteControlBase)btn).RemoveValueChangedDelegate(OnSelectChangedFunction);
            btn.Value = isSelect;
            ((AutoSpriteControlBase)btn).SetValueChangedDelegate(OnSelectChangedFunction);
        }else{
            btn.Value = isSelect;
        }
    }
}
