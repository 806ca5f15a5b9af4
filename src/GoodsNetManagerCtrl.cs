/*
 * Talks to the server for the goods shop and relays results to the two goods panels and to one
 * caller-supplied callback. OpenSelf stores the caller's callback, sender and attribute, starts
 * listening for responses and requests a goods list. OnResponse dispatches list and buy replies by
 * command number, and a list reply is routed by its type to the type-11 or type-10 panel. Both
 * panels report their transitions through QuickCallBack, which forwards each one to the stored
 * callback. The panels are looked up and wired in Awake, or, when a CityManager exists, once its
 * camera event reports true.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;
using System;

public class GoodsNetManagerCtrl : MonoBehaviour
{
    public const int CALL_START_BRING = 1;
    public const int CALL_COMPLETE_BRING = 2;
    public const int CALL_START_DISMISS = 3;
    public const int CALL_COMPLETE_DISMISS = 4;
    public const int CALL_BUY_SUCCRESS = 5;

    public const int CMD_GOODS_LIST = 1005;
    public const int CMD_BUY_GOODS = 1006;

    NetClient client;

    /// <summary>
    /// Caller state set by OpenSelf. It is kept until the callback asks to be dropped in
    /// QuickCallBack.
    /// </summary>
    Util.ChangeUIEventCallBack callback;
    object sender;
    ChangeUIEventArgs attribute;

    GoodsContentData goodsContentData;

    private ActionPointPanelCtrl actionPointPanelCtrl;
    private TruceBuyPanelCtrl truceBuyPanelCtrl;

    public static GoodsNetManagerCtrl Instance() 
    {
        return ResourceLoader.Instance.GetObjectOf<GoodsNetManagerCtrl> ();
    }
    
    void Awake () 
    {
        client = SelveLixManager.Instance.Client;

        CityManager cityManager = CityManager.Instance;
        if( cityManager != null)
        {
            // When a city is present, panel wiring waits for the camera event, and both panel
            // fields stay null until then.
            cityManager.OnCityCameraComplete += OnCityCameraChanged;
        }
        else
        {
            SetGoodsNetActionTruce();
        }


    }
    void Start () 
    {

    }

    private void OnCityCameraChanged(object sender, ChangeUIEventArgs args)
    {
        if( args.Boolean)
        {
            SetGoodsNetActionTruce();
        }
    }

    private void SetGoodsNetActionTruce()
    {
        actionPointPanelCtrl = ResourceLoader.Instance.GetObjectOf<ActionPointPanelCtrl> ();
        actionPointPanelCtrl.SetGoodsNetManagerCtrl( this);
        truceBuyPanelCtrl = ResourceLoader.Instance.GetObjectOf<TruceBuyPanelCtrl> ();
        truceBuyPanelCtrl.SetGoodsNetManagerCtrl( this);
    }


    private void OnResponse(int cmd, UJObject param)
    {
        // Responses without a payload are ignored, as are command numbers other than the two
        // handled below.
        if (param == null)
        {
            return;
        }
        switch (cmd)
        {
            case CMD_GOODS_LIST:
                LoadGoodsList (cmd, param);
                break;
            case CMD_BUY_GOODS:
                LoadBuyGoods (cmd, param);
                break;
        }
    }
    
    public void OpenSelf( object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, int buyType )
    {
        this.callback = callback;
        this.sender = sender;
        this.attribute = attribute;
        
        // Each OpenSelf adds a listener. QuickCallBack removes it when the callback asks for the
        // panel to close.
        client.AddResponseListener (new NetClient.OnResponseDelegate (this.OnResponse));
        
        SendLoadGoodsList( buyType);
        
    }


    public void SendLoadGoodsList(int type)
    {
        UJObject req = UJObject.NewInstance();
        req.PutInt("type",type);
        client.SendRequest (CMD_GOODS_LIST, req, true);
    }
    
    private void LoadGoodsList(int cmd, UJObject param)
    {
        int state = param.GetInt( "state");
        // Any state other than 1 shows the server's msg text and stops, so no panel is opened.
        if (state != 1) 
        {
            TipBoxCtrl.Instance.Show( param.GetUtfString( "msg"));
            return;
        } 

        GoodsContentData contentData = new GoodsContentData();
        contentData.LoadFromUJObject( param);

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = contentData;

        int type = contentData.Type;
        // Type 11 goes to the action point panel and type 10 to the truce panel; any other type is
        // dropped.
        switch( type)
        {
            case 11: actionPointPanelCtrl.ReloadContent(this, args); break;
            case 10: truceBuyPanelCtrl.ReloadContent(this, args); break;
        }
    }



    public void SendLoadBuyGoods( int type, int id)
    {
        UJObject req = UJObject.NewInstance();
        req.PutInt("id",id);
        req.PutInt("type",type);
        client.SendRequest (CMD_BUY_GOODS, req, true);
    }
    
    private void LoadBuyGoods(int cmd, UJObject param)
    {
        int state = param.GetInt( "state");
        if (state != 1) 
        {
            TipBoxCtrl.Instance.Show( param.GetUtfString( "msg"));
            return;
        }

        // Picks which panel is reported as the purchase sender: the action point panel if it is
        // showing, otherwise the truce panel.
        if( actionPointPanelCtrl.IsShowing)
        {
            this.QuickCallBack( CALL_BUY_SUCCRESS, actionPointPanelCtrl, null);
        }
        else
        {
            this.QuickCallBack( CALL_BUY_SUCCRESS, truceBuyPanelCtrl, null);
        }
    }


    /// <summary>
    /// The sender parameter hides the field of the same name, so the panel check below compares
    /// against the caller's argument, not the stored sender. Nothing happens when no callback is
    /// stored.
    /// </summary>
    public void QuickCallBack( int callBackCMD, object sender, ChangeUIEventArgs args)
    {
        if( callback != null)
        {
            bool destroyPanel, destoryCallBack;
            // The attribute stored by OpenSelf is handed back as the last argument.
            callback( callBackCMD, sender, args, out destoryCallBack, out destroyPanel, attribute);
            if( destoryCallBack)
            {
                callback = null;
                this.sender = null;
                attribute =  null;
            }
            if( destroyPanel)
            {
                if(sender==actionPointPanelCtrl)
                {
                    actionPointPanelCtrl.HidePanel();
                }
                else
                {
                    truceBuyPanelCtrl.HidePanel();
                }
                // Removal builds a new delegate for the same method and instance, which compares
                // equal to the delegate added in OpenSelf under C# delegate equality.
                client.RemoveResponseListener (new NetClient.OnResponseDelegate (this.OnResponse));
            }

        }
    }



}
