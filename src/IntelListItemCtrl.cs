/*
 * Fills one row of an event list from the LeagueManageEventListItemData in the init args. The
 * event type decides whether the report button shows and which icon is loaded. The message text
 * gets the generation date appended in black. For type 2 rows, presses go to the delegate supplied
 * by the list owner, with this row set as the button's Data.
 */
using UnityEngine;
public class IntelListItemCtrl : AbstractCommonListItemCtrl
{
    public SimpleSprite typeIcon;
    public SpriteText message;
    EZValueChangedDelegate OnSelectMethod;

    /** 列表數據*/
    protected LeagueManageEventListItemData data;
    public LeagueManageEventListItemData Data
    {
        get
        {
            return data;
        }
    }

    public UIButton btnReport;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        data = args.Data as LeagueManageEventListItemData;

        // Only types 0, 1 and 2 are accepted; any other type throws.
        switch (data.EveType)
        {
            // 0:叛變     1:入盟
            case 0:
            case 1:
                // Types 0 and 1 hide the report button, so only type 2 rows can raise a press.
                HideTransform(btnReport.transform, true);
                break;
            // 2:情報
            case 2:
                OnSelectMethod = args.SendDelegate as EZValueChangedDelegate;
                btnReport.SetValueChangedDelegate(OnSelectMethod);
                btnReport.Data = this;
                btnReport.Text = I18NManager.Instance.GetProp("lea.intel.item.btn");
                break;
            default:
                throw new System.ArgumentOutOfRangeException("no such type by : " + data.EveType + " with LeagueManageEventListItemData ");
        }

        // The icon path ends in the type number; for example, type 2 loads "league/manage/event
        // type icon/2". SetUVs then maps the whole texture onto the sprite.
        typeIcon.renderer.materials[0].mainTexture = GetTypePic(data.EveType);
        typeIcon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

        string time = "[#000000]" + DateTimeUtil.GetTimeStr(data.GenTime, DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd);
        message.Text = data.Message + time;
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    Texture2D GetTypePic(int type)
    {
        return Resources.Load("league/manage/event type icon/" + type) as Texture2D;
    }
}
