/*
 * Runs the search panel that lists other lords' cities. The near button sends command 702 with the
 * player's city id, and the search button sends 703 with the typed name. Replies to either arrive
 * through OnResponse. A successful reply is parsed into MapSearchData and passed to ShowThePanel.
 * ShowThePanel rebuilds the scroll list with one item per lord, sets the labels for that mode and
 * opens the panel if it is hidden. Pressing an item sends its city id to MapManager to load and
 * show that city's details.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class MapSearchPanelCtrl : AbstractBasePanelCtrl
{
    /// <summary>
    /// The command ids also serve as the ChangeUIEventArgs id, which ShowThePanel switches on to
    /// choose labels and empty-list text.
    /// </summary>
    public const int CMD_NEAR_ATT = 702;
    public const int CMD_SEARCH_ATT = 703;
    public UIPanelBase panel;
    public UIButton picMaskBtn;
    public UIButton closeBtn;

    public SpriteText inputLeftDesc;
    public UITextField inputNameTf;
    public UIButton searchBtn;
    public UIButton nearAttBtn;

    public SpriteText searchPlayerLabel;

    public SpriteText nearAtkLabel;
    public CustomUIScrollList scrollList;
    public GameObject cityLordPrefab;
    public SpriteText noContentShow;

    NetClient client;

    /// <summary>
    /// Created once in Awake and shared by every list item, so all rows report their presses to
    /// OnLordBtnPressed.
    /// </summary>
    EZValueChangedDelegate confirmBtnEventHolder;

    protected override void Awake()
    {
        base.Awake();

        confirmBtnEventHolder = new EZValueChangedDelegate(OnLordBtnPressed);
    }

    public override void Init()
    {
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);

        closeBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnClosePressed));
        picMaskBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnClosePressed));
        OnPanelCompleteBring += OnPanelCompleteBring1;
        OnPanelCompleteDismiss += OnPanelCompleteDismiss1;

        inputLeftDesc.Text = I18NManager.Instance.GetProp("search.search.inputleft");
        inputNameTf.SetCommitDelegate(OnInputNameTfCommit);
        searchBtn.Text = I18NManager.Instance.GetProp("search.search.btn");
        nearAttBtn.Text = I18NManager.Instance.GetProp("search.near.btn");

        nearAttBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnNearAttBtnPressed));
        searchBtn.SetValueChangedDelegate(new EZValueChangedDelegate(OnSearchBtnPressed));

        searchPlayerLabel.Text = I18NManager.Instance.GetProp("search.search.pic");
    }

    private void OnInputNameTfCommit(IKeyFocusable control)
    {
        string _newString = control.Content;
        LogicNameTf(_newString);
    }

    private void LogicNameTf(string name)
    {
        // Names longer than 10 characters are cut; for example, a 12-character entry keeps only
        // its first 10.
        if (name.Length > 10)
        {
            inputNameTf.Text = name.Substring(0, 10);
        }
    }

    private void OnPanelCompleteBring1()
    {
        // Repositions items only when the list has any, once the show transition has completed.
        if (scrollList.Count != 0)
        {
            scrollList.RepositionItems();
        }
    }

    private void OnPanelCompleteDismiss1()
    {
        // On dismiss, the list, the text field and the near button's disabled state are all reset
        // for the next opening.
        scrollList.ClearList(true);
        nearAttBtn.controlIsEnabled = true;
        inputNameTf.Text = string.Empty;
    }

    private void OnClosePressed(IUIObject uiObj)
    {
        HidePanel();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    private void OnNearAttBtnPressed(IUIObject uiObj)
    {
        SendLoadNearAtt(UserManager.Instance.playerInfo.CityId);
    }

    private void OnSearchBtnPressed(IUIObject uiObj)
    {
        SendLoadSearchAtt(inputNameTf.Text, UserManager.Instance.playerInfo.CityId);
    }

    protected override UIPanelBase GetBasePanel()
    {
        return panel;
    }

    void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class MapSearchPanelCtrl .cmd:" + cmd);
            return;
        }

        if (cmd == CMD_NEAR_ATT)
        {
            LoadNearAtt(param);
        }
        else if (cmd == CMD_SEARCH_ATT)
        {
            LoadSearchAtt(param);
        }
    }

    /**
     * cmd : 703
     */
    public void SendLoadSearchAtt(string cityName, long cid)
    {
        UJObject data = UJObject.NewInstance();
        data.PutUtfString("name", cityName);
        data.PutLong("cid", cid);
        client.SendRequest(CMD_SEARCH_ATT, data);
    }

    public void LoadSearchAtt(UJObject param)
    {
        int state = param.GetInt("state");
        // A failed reply only shows the server message in a tip box, and the list is left
        // unchanged.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        MapSearchData data = new MapSearchData();
        data.LoadFromUJObject(param);

        ChangeUIEventArgs args = new ChangeUIEventArgs(CMD_SEARCH_ATT);
        args.Data = data;
        ShowThePanel(args);
    }

    /**
     * cmd : 702
     */
    public void SendLoadNearAtt(long cid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", cid);
        client.SendRequest(CMD_NEAR_ATT, param);    
    }

    public void LoadNearAtt(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        MapSearchData data = new MapSearchData();
        data.LoadFromUJObject(param);

        ChangeUIEventArgs args = new ChangeUIEventArgs(CMD_NEAR_ATT);
        args.Data = data;
        ShowThePanel(args);
    }

    public void ShowThePanel(ChangeUIEventArgs args)
    {
        // The previous results are always cleared first, so the list holds only this reply's
        // lords.
        scrollList.ClearList(true);
        MapSearchData data = args.Data as MapSearchData;
        switch (args.Id)
        {
            case CMD_NEAR_ATT:
                // Disables the near button while its own results are shown; a search result
                // re-enables it.
                nearAttBtn.controlIsEnabled = false;
                nearAtkLabel.Text = I18NManager.Instance.GetProp("search.near.pic");
                if (data.HasLordData())
                {
                    noContentShow.Text = string.Empty;
                    // Items are added in the order the data holds them, each with its position as
                    // the index.
                    for (int i = data.MapSearchLordData.Length, j = 0; j < i; j++)
                    {
                        scrollList.AddItem(CreateItem(data.GetSingleLordData(j), j));
                    }
                }
                else
                {
                    noContentShow.Text = I18NManager.Instance.GetProp("search.nonear");
                }
                break;
            case CMD_SEARCH_ATT:
                nearAttBtn.controlIsEnabled = true;
                nearAtkLabel.Text = I18NManager.Instance.GetProp("search.near.result.pic");
                if (data.HasLordData())
                {
                    noContentShow.Text = string.Empty;
                    for (int k = data.MapSearchLordData.Length, l = 0; l < k; l++)
                    {
                        scrollList.AddItem(CreateItem(data.GetSingleLordData(l), l));
                    }
                }
                else
                {
                    noContentShow.Text = I18NManager.Instance.GetProp("search.nosearch");
                }
                break;
        }
        // Re-applies the 10-character limit to whatever the field holds before showing.
        LogicNameTf(inputNameTf.Text);
        // Calls ShowPanel only when hidden, so a new result on an open panel just swaps the list
        // contents.
        if (!IsShowing)
        {
            ShowPanel();
        }
    }

    public GameObject CreateItem(MapSearchLordData data, int index)
    {
        GameObject itemObj = Instantiate(cityLordPrefab) as GameObject;
        MapSearchLordItemCtrl itemCtrl = itemObj.GetComponent<MapSearchLordItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        args.SendDelegate = confirmBtnEventHolder;
        itemCtrl.InitItem(this, args);
        return itemObj;
    }

    private void OnLordBtnPressed(IUIObject uiObj)
    {
        // Data was set to the city id in MapSearchLordItemCtrl.Init. The object is cast to
        // IEZDragDrop to read it back.
        long cid = (long)((IEZDragDrop)uiObj).Data;
        MapManager.Instance.SendLoadUpdateCityInfo(cid);
    }
}
