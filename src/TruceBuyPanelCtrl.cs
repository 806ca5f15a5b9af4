/*
 * Lists goods of type 10 with the player's current cash and asks for confirmation before each
 * purchase. GoodsNetManagerCtrl loads the list through ReloadContent and is told of every bring
 * and dismiss through QuickCallBack, so it must be set with SetGoodsNetManagerCtrl before any
 * transition. Pressing a row opens a confirm box. On confirmation, the cash check either sends a
 * buy request through the manager or leads to a tip or a second box that opens the shop.
 * goodsContentData lives from ReloadContent until the panel finishes dismissing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TruceBuyPanelCtrl : AbstractBasePanelCtrl
{
    
    /// <summary>
    /// Type shown here. LoadGoodsList sends type 10 to this panel, and rows of other types are
    /// skipped. The title key is built from it as goods.panel.10.title.
    /// </summary>
    private const int needType = 10;
    public GameObject truceBuyItemPrefab;
    public SpriteText title;
    public SpriteText nowJadeDesc;
    public CustomUIScrollList scroll;
    public UIButton closeBtn;
    public UIButton maskBtn;
    
    public SpriteText nowJade;
    
    /// <summary>
    /// Set by ReloadContent and read by the buy callback for CurCash. It is cleared only when the
    /// dismiss completes.
    /// </summary>
    private GoodsContentData goodsContentData;
    private GoodsNetManagerCtrl goodsNetManagerCtrl;
    
    public void SetGoodsNetManagerCtrl( GoodsNetManagerCtrl goodsNetManagerCtrl)
    {
        this.goodsNetManagerCtrl = goodsNetManagerCtrl;
    }

    /// <summary>
    /// After the panel has fully hidden, the content and rows are dropped before the manager hears
    /// CALL_COMPLETE_DISMISS.
    /// </summary>
    private void OnPanelCompleteDismiss1()
    {
        goodsContentData = null;
        scroll.ClearList( true);
        goodsNetManagerCtrl.QuickCallBack( GoodsNetManagerCtrl.CALL_COMPLETE_DISMISS,this,null);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Handler for all buttons of all rows. The item comes back from the button's Data, which the
    /// row set. It is stored in confirmBoxArgs so the buy callback reads it from attr. A type-10
    /// item uses the key goods.10.box.message, with BuyPrice as {0}.
    /// </summary>
    public void OnItemSelectPressed( IUIObject uiObj)
    {
        GoodsItemData itemData = (uiObj as IEZDragDrop).Data as GoodsItemData;
        
        ConfirmBoxCtrl confirmCtrl = ConfirmBoxCtrl.Instance;
        ChangeUIEventArgs confirmBoxArgs = new ChangeUIEventArgs ();
        
        confirmBoxArgs.Data = itemData;
        
        string content = string.Format( I18NManager.Instance.GetProp("goods." + itemData.Type + ".box.message"),itemData.BuyPrice);
        ChangeUIEventArgs boxArgs = ConfirmBoxCtrl.CreateSelfArgs( null, content,
                                                                  I18NManager.Instance.GetProp("goods.buy.yesbtn"),
                                                                  I18NManager.Instance.GetProp("goods.buy.nobtn")
                                                                  );
        
        confirmCtrl.OpenSelf( this, OnConfirmBoxBuyCallBack, confirmBoxArgs, boxArgs);
    }
    
    /// <summary>
    /// Only command 2 buys. With CurCash 100 and price 80, a request goes out and both flags are
    /// true. With CurCash 60 and price 80, a shown shop gets a second box and both flags stay
    /// false; with no shop, a tip is shown and both flags are true. Command 1 sets both flags true;
    /// command 3 and unknown values leave them false.
    /// </summary>
    private void OnConfirmBoxBuyCallBack (int callBackCMD , object sender, ChangeUIEventArgs args, out bool destoryCallBack , out bool closePanel, ChangeUIEventArgs attr) 
    {
        closePanel = destoryCallBack = false;
        switch( callBackCMD)
        {
        case 3:
            break;
        case 2:
            GoodsItemData goodsData = attr.Data as GoodsItemData;
            
            DoShopLogic( goodsContentData.CurCash>=goodsData.BuyPrice, goodsData);
            
            if( GameManager.GetInstance().IsShowShop)
            {
                closePanel = destoryCallBack = goodsContentData.CurCash>=goodsData.BuyPrice ;
            }
            else
            {
                closePanel = destoryCallBack = true;
            }
            
            break;
        case 1:
            closePanel = destoryCallBack = true;
            break;
        }
    }
    
    
    /// <summary>
    /// A true authority sends the buy request. A success reply comes back later as
    /// CALL_BUY_SUCCRESS from the manager.
    /// </summary>
    private void DoShopLogic( bool authority, GoodsItemData data)
    {
        if( authority)
        {
            goodsNetManagerCtrl.SendLoadBuyGoods( data.Type, data.Gid);
        }
        else
        {
            
            // When the shop is not shown, only a tip appears.
            if( !GameManager.GetInstance().IsShowShop)
            {
                TipBoxCtrl.Instance.Show( I18NManager.Instance.GetProp("city.upgrade.cash.no.enough"));
                return;
            }
            
            ConfirmBoxCtrl confirmCtrl = ConfirmBoxCtrl.Instance;
            
            string content = I18NManager.Instance.GetProp("nocash.content");
            ChangeUIEventArgs boxArgs = ConfirmBoxCtrl.CreateSelfArgs( null, content,
                                                                      I18NManager.Instance.GetProp("nocash.yesbtn"),
                                                                      I18NManager.Instance.GetProp("nocash.nobtn")
                                                                      );
            
            // The second box needs no item, so empty args are passed.
            confirmCtrl.OpenSelf( this, OnConfirmBoxShopCallBack, new ChangeUIEventArgs(), boxArgs);
        }
    }
    
    
    /// <summary>
    /// Command 2 opens shop index 0 and sets both flags true, unless the shop is already
    /// transitioning, in which case it returns with both flags false. Command 1 sets both flags
    /// true.
    /// </summary>
    public void OnConfirmBoxShopCallBack (int callBackCMD , object sender, ChangeUIEventArgs args, out bool destoryCallBack , out bool closePanel, ChangeUIEventArgs attr) 
    {
        closePanel = destoryCallBack = false;
        
        switch( callBackCMD)
        {
        case 3:
            break;
        case 2:
            if( ShopManagerPanelCtrl.Instance().StartAnyTransition)
            {
                return;
            }
            ShopManagerPanelCtrl.Instance().OpenSelf(0);
            closePanel = destoryCallBack = true;
            break;
        case 1:
            closePanel = destoryCallBack =true;
            break;
        }
    }
    
    
    protected override UIPanelBase GetBasePanel()
    {
        // The panel base is read from the first child.
        return this.transform.GetChild( 0).GetComponent<UIPanelBase>();
    }
    
    private void AddClosePressedDelegate(EZValueChangedDelegate del)
    {
        // Closing works from either the close button or the mask, through one handler.
        closeBtn.SetValueChangedDelegate( del);
        maskBtn.SetValueChangedDelegate( del);
    }
    
    /// <summary>
    /// Each lifecycle event is forwarded to the manager with its CALL_ code, and the handlers use
    /// goodsNetManagerCtrl without a null check.
    /// </summary>
    public override void Init()
    {
        OnPanelCompleteBring += new PanelCompleteBringDelegate( OnPanelCompleteBring1);
        OnPanelCompleteDismiss += new PanelCompleteDismissDelegate( OnPanelCompleteDismiss1);
        OnPanelStartBring += new PanelStartBringDelegate( OnPanelStartBring1);
        OnPanelStartDismiss += new PanelStartDismissDelegate( OnPanelStartDismiss1);

        this.AddClosePressedDelegate( new EZValueChangedDelegate(this.OnClosePressed));

        nowJadeDesc.Text = I18NManager.Instance.GetProp("goods.panel.now.left.desc");
        title.Text = I18NManager.Instance.GetProp("goods.panel." + needType + ".title");
    }

    private void OnPanelStartDismiss1()
    {
        goodsNetManagerCtrl.QuickCallBack( GoodsNetManagerCtrl.CALL_START_DISMISS,this,null);
    }
    
    private void OnPanelStartBring1()
    {
        goodsNetManagerCtrl.QuickCallBack( GoodsNetManagerCtrl.CALL_START_BRING,this,null);
    }
    
    private void OnClosePressed(IUIObject uiObj)
    {
        this.HidePanel ();
    }

    public void ReloadContent( object sender, ChangeUIEventArgs args)
    {
        // Expects GoodsContentData in args.Data. Old rows are destroyed before the new ones are
        // built.
        goodsContentData = args.Data as GoodsContentData;
        scroll.ClearList( true);
        nowJade.Text = "" + goodsContentData.CurCash;
        
        List<GoodsItemData> dataList = goodsContentData.AllGoods;
        for( int i=0; i< dataList.Count; i++ )
        {
            GameObject listItem = null;
            // One type covers the whole list. For any type but 10, the list stays empty, yet the
            // panel opens with the cash shown.
            int type = goodsContentData.Type;
            switch( type)
            {
            case needType: listItem = this.CreateTruceItem( dataList[ i], i); break;
            default: break;
            }
            
            if( listItem != null)
            {
                scroll.AddItem( listItem);
            }
        }
        
        // Starts just above 0; the completed bring then scrolls to exactly 0.
        scroll.ScrollListTo( 0.00001f);
        this.ShowPanel();
    }
    
    public GameObject CreateTruceItem( GoodsItemData data, int itemCount)
    {
        
        // Rows are named truce-<index>-<Gid>, e.g. truce-0-7 for the first row with Gid 7.
        GameObject planGroupItemGo = Instantiate( truceBuyItemPrefab) as GameObject;
        planGroupItemGo.name = "truce-" + itemCount + "-" + data.Gid;
        
        TruceBuyPanelItemCtrl itemCtrl = planGroupItemGo.GetComponent<TruceBuyPanelItemCtrl>();
        
        // The row gets its index, this panel's press handler and its item.
        ChangeUIEventArgs itemArgs = new ChangeUIEventArgs( itemCount);
        itemArgs.SendDelegate = new EZValueChangedDelegate(this.OnItemSelectPressed);
        itemArgs.Data = data;
        
        itemCtrl.InitItem( this, itemArgs);
        
        return planGroupItemGo;
    }

    private void OnPanelCompleteBring1()
    {
        scroll.ScrollListTo( 0f);
        
        goodsNetManagerCtrl.QuickCallBack( GoodsNetManagerCtrl.CALL_COMPLETE_BRING,this,null);
        
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }
    
    public override void ShowPanel()
    {
        base.ShowPanel();
    }
}
