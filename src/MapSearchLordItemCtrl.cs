/*
 * Fills one row of the lord search list from a MapSearchLordData: the name text and the avatar
 * icon loaded from Resources. The background button carries the city id as its Data. The shared
 * press delegate passed in through the args can then tell which city was chosen.
 */
using UnityEngine;

public class MapSearchLordItemCtrl : AbstractCommonListItemCtrl
{
    public UIButton backgroudBtn;
    public SimpleSprite iconSprite;
    public SpriteText nameText;
    [HideInInspector]
    private MapSearchLordData mapSearchLordData;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        mapSearchLordData = args.Data as MapSearchLordData;
        nameText.Text = mapSearchLordData.Name;
        // MapSearchPanelCtrl.OnLordBtnPressed casts this Data back to long to get the city id.
        backgroudBtn.Data = mapSearchLordData.CityId;
        backgroudBtn.SetValueChangedDelegate(args.SendDelegate as EZValueChangedDelegate);

        Texture2D tex = (Texture2D)Resources.Load("avatar/icon_" + mapSearchLordData.Avata);
        iconSprite.renderer.material.mainTexture = tex;
        iconSprite.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    public override void OnAppendToList(UIScrollList scrollList, int index)
    {
        base.OnAppendToList(scrollList, index);
    }

    public override void OnSelectChanged(IUIObject selectUIObj, IUIObject prevSelectUIObj)
    {
    }
}
