/*
 * One row of the type-10 goods list. It keeps the GoodsItemData from the panel, shows price, name
 * and description in separate texts, and points all three of its buttons at the panel's press
 * handler, with the item stored as each button's data.
 */
using UnityEngine;
using System.Collections.Generic;

public class TruceBuyPanelItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText jadeCost;
    public SpriteText contentMsg;
    public SpriteText descMsg;
    public UIButton backGroundBtn;
    public UIButton inkMarkBtn;
    public UIButton sandglassBtn;
    
    private GoodsItemData goodsItemData;
    
    
    protected override void Init( object sender, ChangeUIEventArgs args)
    {
        Dictionary<string,object> record = args.Attachment;
        
        goodsItemData = args.Data as GoodsItemData;
        
        // goodsItemData is set just before this call because SetAllPressedEvent copies it into
        // every button's Data.
        this.SetAllPressedEvent( args.SendDelegate as EZValueChangedDelegate);
    }
    
    protected override void UpdateItem( object sender, ChangeUIEventArgs args)
    {
        // Reads goodsItemData set in Init, so Init must run first.
        jadeCost.Text = "" +goodsItemData.BuyPrice;
        contentMsg.Text = goodsItemData.Name;
        descMsg.Text = goodsItemData.Desc;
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
