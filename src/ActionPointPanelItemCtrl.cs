/*
 * One row of the type-11 goods list. It keeps the GoodsItemData given by the panel, shows its
 * price and description, and sends presses on all three of its buttons to the panel's handler,
 * with the item attached as the button data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionPointPanelItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText jadeCost;
    public SpriteText contentMsg;
    public UIButton backGroundBtn;
    public UIButton inkMarkBtn;
    public UIButton sandglassBtn;

    private GoodsItemData goodsItemData;


    protected override void Init( object sender, ChangeUIEventArgs args)
    {
        Dictionary<string,object> record = args.Attachment;

        goodsItemData = args.Data as GoodsItemData;

        // goodsItemData must be assigned before this call, because SetAllPressedEvent copies it
        // into each button's Data.
        this.SetAllPressedEvent( args.SendDelegate as EZValueChangedDelegate);
    }
    
    protected override void UpdateItem( object sender, ChangeUIEventArgs args)
    {
        jadeCost.Text = "" +goodsItemData.BuyPrice;
        contentMsg.Text = goodsItemData.Desc;
    }

    private void SetAllPressedEvent( EZValueChangedDelegate OnPressed)
    {
        sandglassBtn.SetValueChangedDelegate( OnPressed);
        inkMarkBtn.SetValueChangedDelegate( OnPressed);
        backGroundBtn.SetValueChangedDelegate( OnPressed);
        
        object ival = goodsItemData;
        backGroundBtn.Data = ival;
        inkMarkBtn.Data = ival;
        sandglassBtn.Data = ival;
        return;
    }
}
