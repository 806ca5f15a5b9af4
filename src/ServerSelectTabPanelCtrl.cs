/*
 * Server-selection tab. On update id 107 it reads a page of servers and the "curServer" entry from
 * the page's attributes, then shows that server's name and state. It fills the scroll list with
 * one item per server and selects the first. Each item gets the current server id and the panel's
 * selection handler, which disables the enter button when the chosen server is the current one.
 * Pressing enter on a different server calls CheckAccount(false) on the scene's GateEntry, stores
 * that server's address under "http_svr_url" and starts loading scene 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerSelectTabPanelCtrl : AbstractTabPanelCtrl
{
    public SpriteText mainPanelTitle;

    public SpriteText picTitle;
    public SpriteText curServerDesc;
    public SpriteText curServerName;
    public SimpleSprite curServerStateIcon;
    public SpriteText curServerStateDesc;
    public UIButton enterBtn;

    public GameObject serverListPrefab;
    public CustomUIScrollList serverScrollList;
    PageList<GovServerListData> govServersList;

    GovManagerPanelCtrl govManagerPanelCtrl;

    public SpriteText serverNameHead;
    public SpriteText serverStateHead;

    #region mono

    public override void Init()
    {
        base.Init();

        picTitle.Text = I18NManager.Instance.GetProp("gov.server.title.name");
        curServerDesc.Text = I18NManager.Instance.GetProp("gov.server.cur.desc");

        mainPanelTitle.Text = I18NManager.Instance.GetProp("city.panel.2.title");

        serverNameHead.Text = I18NManager.Instance.GetProp("gov.server.list.name");
        serverStateHead.Text = I18NManager.Instance.GetProp("gov.server.list.state");

        // The selected row is looked up at press time rather than cached. If its server id equals
        // the current server id, the press does nothing.
        enterBtn.SetValueChangedDelegate(delegate(IUIObject uiObj)
        {
            ServerListItemCtrl selectServerItemCtrl = GetSelectServerListItemCtrl();
            if (selectServerItemCtrl.CurServerId == selectServerItemCtrl.GovServerListData.ServerId)
                return;

            GateEntry pEntry = GameObject.FindObjectOfType(typeof(GateEntry)) as GateEntry;
            pEntry.CheckAccount(false);
            // The address goes into the shared ScopeHolder.attr map before the scene-load
            // coroutine starts.
            ScopeHolder.attr["http_svr_url"] = selectServerItemCtrl.GovServerListData.IpAddress;
            StartCoroutine(Util.LoadScene(1));
        });
    }

    /// <summary>
    ///根據協議個面板自身情況 進行初始化加載
    /// </summary>
    /// <param name="sender">發送者</param>
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        // Nothing is loaded here; every id falls through to the default case.
        int id = args.Id;
        switch (id)
        {
            default:
                break;
        }
    }

    /// <summary>
    /// 更新數據
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int id = args.Id;
        switch (id)
        {
            case 107:
                govServersList = args.Data as PageList<GovServerListData>;
                GovServerListData curGovServerListData = govServersList.Attr["curServer"] as GovServerListData;

                List<GovServerListData> glds = govServersList.ItemList;
                // Clearing first keeps a repeated 107 update from adding rows after the old ones.
                serverScrollList.ClearList(true);

                curServerName.Text = string.Format(I18NManager.Instance.GetProp("gov.server.item.name.format"), curGovServerListData.ServerId, curGovServerListData.ServerName);

                Texture texture = null;

                // A closed server uses state 4's icon and text, whatever its ServerState.
                // Otherwise the state value picks both; for example, state 2 loads
                // "gov/serverstate/2" and the key "gov.server.item.state.2".
                if (curGovServerListData.IsCloseServer())
                {
                    texture  = Resources.Load("gov/serverstate/" + 4) as Texture;
                    curServerStateDesc.Text = I18NManager.Instance.GetProp("gov.server.item.state." + 4);
                }
                else
                {
                    texture = Resources.Load("gov/serverstate/" + curGovServerListData.ServerState) as Texture;
                    curServerStateDesc.Text = I18NManager.Instance.GetProp("gov.server.item.state." + curGovServerListData.ServerState);
                }

                curServerStateIcon.renderer.material.mainTexture = texture;
                curServerStateIcon.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));

                for (int i = 0; i < glds.Count; i++)
                {
                    GameObject gameObject = CreateServerListItem(glds[i], curGovServerListData.ServerId);
                    serverScrollList.AddItem(gameObject);
                }

                // Row 0 is selected only after every row is added, and the list then scrolls to
                // it. This requires the server list to hold at least one entry.
                ServerListItemCtrl serverItemCtrl = (serverScrollList.GetItem(0) as CustomUIListItemContainer).GetAbstractCommonListItemCtrl() as ServerListItemCtrl;
                serverItemCtrl.SetSelect(true, false);
                serverScrollList.ScrollToItem(0, 0.01f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Walks the rows in list order and returns the first one whose CheckSelected is true, or null
    /// when none is.
    /// </summary>
    ServerListItemCtrl GetSelectServerListItemCtrl()
    {
        for (int i = 0; i < serverScrollList.Count; i++)
        {
            ServerListItemCtrl li = (serverScrollList.GetItem(i) as CustomUIListItemContainer).GetAbstractCommonListItemCtrl() as ServerListItemCtrl;
            if (li.CheckSelected())
                return li;
        }
        return null;
    }

    GameObject CreateServerListItem(GovServerListData data, int curId)
    {
        GameObject gameObject = Instantiate(serverListPrefab) as GameObject;
        // Names the object by server id and current id; for example, server 12 while on server 3
        // gives "item- 12 - 3".
        gameObject.name = "item- " + data.ServerId + " - " + curId;

        ServerListItemCtrl serverListCtrl = gameObject.GetComponent<ServerListItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        // The item receives the current server id through args.Id, not its own position in the
        // list.
        args.Id = curId;
        args.SendDelegate = new EZValueChangedDelegate(OnServerSelectChanged);

        serverListCtrl.InitItem(this, args);

        return gameObject;
    }

    void OnServerSelectChanged(IUIObject uiObj)
    {
        // The row control is read back from the Data of the control that raised the change.
        ServerListItemCtrl ctrl = (uiObj as IEZDragDrop).Data as ServerListItemCtrl;
        Debug.Log("CurServerId : " + ctrl.CurServerId + "targetServerId : " + ctrl.GovServerListData.ServerId);
        // Choosing the server already in use disables enter; any other choice enables it again.
        if (ctrl.CurServerId == ctrl.GovServerListData.ServerId)
        {
            enterBtn.controlIsEnabled = false;
        }
        else
        {
            enterBtn.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// These lifecycle overrides only defer to the base class.
    /// </summary>
    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }

    protected override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
    }

    protected override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
    }

    protected override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
    }

    protected override void Awake()
    {
        base.Awake();
        // The manager panel is cast once here; the result is null if the manager is not a
        // GovManagerPanelCtrl.
        govManagerPanelCtrl = ManagerPanelCtrl as GovManagerPanelCtrl;
    }
    #endregion
}
