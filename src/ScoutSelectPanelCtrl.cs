/*
 * Lets the player choose and pay for a scout of a target city, then hands the result to the scout
 * detail panel. OpenSelf stores the target id and sends request 1601. OnResponse routes the reply
 * to LoadSelectScoutContent, which reads the current jade and the options and rebuilds the list.
 * Pressing an option opens a confirmation whose callback either sends request 1600 for the stored
 * target or, when jade is short, offers the shop. LoadScout parses the 1600 reply, hides this
 * panel and opens ScoutDetailPanelCtrl. Dismissal resets the target, the jade and the list.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;

public class ScoutSelectPanelCtrl : AbstractBasePanelCtrl {

    public SpriteText title;

    public AttributeCompCtrl nowCashGroup;

    public CustomUIScrollList scroll;

    public UIButton closeBtn;

    public UIButton maskBtn;

    public GameObject selectPrefab;

    private NetClient client;

    /// <summary>
    /// Jade from the last option-list response; each option's cost is checked against it before a
    /// scout is sent.
    /// </summary>
    private int myCityJade;

    /// <summary>
    /// -1 means no target. OpenSelf sets it and it is reset when the panel finishes dismissing.
    /// </summary>
    private long targetCityId = -1;

    protected override void Awake () {
        base.Awake ();
    }

    protected override UIPanelBase GetBasePanel () {
        return transform.GetChild (0).GetComponent<UIPanelBase> ();
    }

    public void SetClosePressedDelegate (EZValueChangedDelegate del) {
        closeBtn.SetValueChangedDelegate (del);
        maskBtn.SetValueChangedDelegate (del);
    }

    private void OnClosedBtnPressed (IUIObject uiObj) {
        HidePanel ();
    }

    public override void Init () {
        base.Init ();
        client = SelveLixManager.Instance.Client;
        // Init adds the listener each time it runs; OnResponse then receives this client's
        // responses.
        client.AddResponseListener (OnResponse);
        SetClosePressedDelegate (OnClosedBtnPressed);
        OnPanelCompleteBring += OnPanelCompleteBring1;
        OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
        title.Text = I18NManager.Instance.GetProp ("scout.select.title");
        nowCashGroup.SetLeftText (I18NManager.Instance.GetProp ("scout.select.now"));
    }

    private void OnConfirmBtnPressed (IUIObject uiObj) {
        // ScoutSelectItemCtrl.Init set the pressed button's Data to the option.
        ScoutSelectData data = (uiObj as IEZDragDrop).Data as ScoutSelectData;
        string content = string.Format (I18NManager.Instance.GetProp
            ("scout.confirm.content"), data.CostJade, data.Desc);
        string yesbtn = I18NManager.Instance.GetProp ("scout.confirm.yesbtn");
        string nobtn = I18NManager.Instance.GetProp ("scout.confirm.nobtn");

        ConfirmBoxCtrl.Instance.OpenSelf (this, 
            OnConfirmBoxScoutCallBack, 
            new ChangeUIEventArgs () { Data = data }, 
            ConfirmBoxCtrl.CreateSelfArgs (null, content, yesbtn, nobtn));
    }

    /// <summary>
    /// Command 2 runs the purchase path and command 1 sets both out flags true; command 3 and any
    /// other value leave them false. After command 2, both flags are true when the shop is
    /// unavailable. Otherwise they are true only when jade covers the cost, so cost 50 with 30 jade
    /// gives false while the shop offer opens.
    /// </summary>
    public void OnConfirmBoxScoutCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
        closePanel = destoryCallBack = false;
        switch (callBackCMD) {
        case 3:
            break;

        case 2:
            ScoutSelectData data = attr.Data as ScoutSelectData;
            DoShopLogic (myCityJade >= data.CostJade, data);
            if(!GameManager.GetInstance().IsShowShop)
            {
                closePanel = destoryCallBack = true;
            }else{
                closePanel = destoryCallBack = myCityJade >= data.CostJade;
            }
            break;

        case 1:
            closePanel = destoryCallBack = true;
            break;
        }
    }

    /// <summary>
    /// With enough jade, the scout request goes out with -1 for the unused leader id and position.
    /// Otherwise a tip is shown when the shop is unavailable, or a second confirmation offers the
    /// shop.
    /// </summary>
    private void DoShopLogic (bool authority, ScoutSelectData data) {
        if (authority) {
            SendLoadScout (1, data.Id, targetCityId, -1L, -1);
        } else {
            if(!GameManager.GetInstance().IsShowShop)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp ("city.upgrade.cash.no.enough"));
                return ;
            }

            ConfirmBoxCtrl.Instance.OpenSelf (this,
                OnConfirmBoxShopCallBack, 
                new ChangeUIEventArgs (),
                ConfirmBoxCtrl.CreateSelfArgs (null, I18NManager.Instance.GetProp ("nocash.content"),
                    I18NManager.Instance.GetProp ("nocash.yesbtn"),
                    I18NManager.Instance.GetProp ("nocash.nobtn")));
        }

    }

    public void OnConfirmBoxShopCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
        closePanel = destoryCallBack = false;
        switch (callBackCMD) {
        case 3:
            break;

        case 2:
            // While the shop panel is in transition, nothing opens and both flags stay false.
            if (ShopManagerPanelCtrl.Instance ().StartAnyTransition)
                break;
            ShopManagerPanelCtrl.Instance ().OpenSelf (0);
            HidePanel ();
            closePanel = destoryCallBack = true;
            break;

        case 1:
            closePanel = destoryCallBack = true;
            break;
        }
    }

    private void OnPanelCompleteBring1 () {
        scroll.ScrollListTo (0.0f);
    }

    private void OnPanelCompleteDismiss1 () {
        // Clears per-target state so a later OpenSelf starts fresh; until then a scout request
        // would carry -1.
        targetCityId = -1L;
        scroll.ClearList (true);
        myCityJade = 0;
    }

    public GameObject CreateItem (ScoutSelectData data, int index) {
        GameObject go = Instantiate (selectPrefab) as GameObject;
        ScoutSelectItemCtrl scroutCtrl = go.GetComponent<ScoutSelectItemCtrl> ();
        // Each row gets the option and OnConfirmBtnPressed as its press delegate.
        scroutCtrl.InitItem (this, new ChangeUIEventArgs () { Data = data, SendDelegate = new EZValueChangedDelegate (OnConfirmBtnPressed) });
        return go;
    }

    public void ReloadContent (object sender, ChangeUIEventArgs args) {
        List<ScoutSelectData> content = args.Data as List<ScoutSelectData>;
        scroll.ClearList (true);
        // Shows myCityJade, so the field must be set before this runs, as LoadSelectScoutContent
        // does.
        nowCashGroup.SetRightText ("" + myCityJade);
        for (int i = 0; i < content.Count; i++) {
            GameObject go = CreateItem (content [i],i);
            scroll.AddItem (go);
        }
        scroll.ScrollListTo (0.00001f);
        ShowPanel ();
    }

    private void OnResponse (int cmd, UJObject param) {
        // A null param shows a tip with the command number and stops before any routing.
        if (param == null) {
            TipBoxCtrl.Instance.Show ("Response Error. Class ScountSelectPanelCtrl.cmd:" + cmd);
            return;
        }

        // Replies with other command numbers are ignored here.
        if (cmd == 1601) {
            LoadSelectScoutContent (cmd, param);
        } else if (cmd == 1600) {
            LoadScout (cmd, param);
        }
    }

    public void OpenSelf (long targetCityId) {
        this.targetCityId = targetCityId;
        SendSelectScoutContent ();
    }

    public void SendSelectScoutContent () {
        UJObject param = UJObject.NewInstance ();
        client.SendRequest (1601, param);
    }

    public void LoadSelectScoutContent (int cmd, UJObject param) {
        int state = param.GetInt ("state");
        // Any state other than 1 shows the server's msg text and leaves the list unchanged.
        if (state != 1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        UJArray tmpData = param.GetUJArray ("data");
        myCityJade = param.GetInt ("curcash");

        List<ScoutSelectData> scoutSelectData = new List<ScoutSelectData>();
        // A missing or empty data array still reloads, giving an empty list with the current jade
        // shown.
        if (tmpData != null && tmpData.Size() > 0) {
            for (int i = 0; i < tmpData.Size(); i++) {
                ScoutSelectData ssData = new ScoutSelectData ();
                ssData.LoadFromUJObject (tmpData.GetUJObject (i));
                scoutSelectData.Add (ssData);
            }

        }
        ReloadContent (this, new ChangeUIEventArgs (scoutSelectData));
    }

    public void SendLoadScout (int type, int scoutId, long cityId, long leaId, int posNum) {
        UJObject param = UJObject.NewInstance ();
        param.PutInt ("type", type);
        param.PutInt ("sid", scoutId);

        // Type 1 adds the target city id; type 2 adds leaid and posnum. Other types send only type
        // and sid.
        switch (type) {
        case 1:
            param.PutLong ("tarcid", cityId);
            break;
        case 2:
            param.PutLong ("leaid", leaId);
            param.PutInt ("posnum", posNum);
            break;
        
        }
        client.SendRequest (1600, param, true);
    }

    public void LoadScout (int cmd, UJObject param) {
        int state = param.GetInt ("state");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        ScoutContentData data = new ScoutContentData ();
        data.LoadFromUJObject (param);
        // Requests a city resource reload, then hides this panel and opens the detail panel with
        // the parsed data.
        UserManager.Instance.SendLoadCityResource (false);
        ScoutDetailPanelCtrl scoutPanel = ResourceLoader.Instance.GetObjectOf<ScoutDetailPanelCtrl> ();
        HidePanel ();
        scoutPanel.OpenSelf (this, new ChangeUIEventArgs (data));
    }

    public override void ShowPanel () {
        base.ShowPanel ();
    }

    public override void HidePanel () {
        base.HidePanel ();
    }

}
