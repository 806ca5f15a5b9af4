/*
 * One selectable row of the league member list, showing city name, sort number and level, plus an
 * authority icon for post 1 only. Selection works through a handler that the panel supplies in
 * SendDelegate, with btn.Data pointing back to this row.
 */
using UnityEngine;

public class LeagueManageMemberListItemCtrl : AbstractCommonListItemCtrl
{
    public UIRadioBtn btn;
    public SpriteText cityName;
    public SpriteText index;
    public SpriteText level;
    public SimpleSprite authorityPic;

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
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        ((AutoSpriteControlBase)btn).SetValueChangedDelegate(OnSelectChangedFunction);
        btn.Data = this;

        cityName.Text = "[#000000]" + data.CityName;
        index.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.member.item.index"), data.ApplicantSortId);
        level.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.member.item.level"), data.Level);

        Texture2D tex = null;
        // Post 1 shows the icon loaded from league/manage/member post icon/1. Every other post
        // hides the icon and leaves tex null; the null is still assigned, so no earlier texture
        // remains on the material.
        switch (data.LeaguePost) {
        case 1:
            HideTransform(authorityPic.transform, false);
            tex = Resources.Load("league/manage/member post icon/" + data.LeaguePost) as Texture2D;
            break;
        default:
            HideTransform(authorityPic.transform, true);
            break;
        }
        
        authorityPic.renderer.materials[0].mainTexture = tex;
        authorityPic.SetUVs(Rect.MinMaxRect( 0f, 0f, 1f, 1f ));
    }

    protected override void UpdateItem (object sender, ChangeUIEventArgs args)
    {

    }

    public bool CheckSelected(){
        return btn.Value;
    }

    public void SetSelect(bool isSelect, bool force){
        // force detaches the handler while Value changes, so a programmatic selection does not
        // call it; without force, the change goes through the normal handler.
        if(force){
            ((AutoSpriteControlBase)btn).RemoveValueChangedDelegate(OnSelectChangedFunction);
            btn.Value = isSelect;
            ((AutoSpriteControlBase)btn).SetValueChangedDelegate(OnSelectChangedFunction);
        }else{
            btn.Value = isSelect;
        }
    }
}
