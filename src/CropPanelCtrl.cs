/*
 * Lists the crop choices for a building. OpenSelf stores the caller's callback and building and
 * sends request 600; the reply comes back through OnResponse, and LoadCropList builds one
 * CropPropCtrl item per entry before showing the panel. Choosing an item writes its CropProp into
 * the stored attribute and sends CALL_CROP. The start and complete phases of bringing in and
 * dismissing are also reported to the callback. The close and mask buttons hide the panel, and
 * full dismissal clears the list and drops the callback.
 */
using System;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class CropPanelCtrl : AbstractBasePanelCtrl {

    /// <summary>
    /// Command numbers passed to the stored callback.
    /// </summary>
    public const int CALL_START_BRING = 1;
    public const int CALL_COMPLETE_BRING = 2;
    public const int CALL_START_DISMISS = 3;
    public const int CALL_COMPLETE_DISMISS = 4;
    public const int CALL_CROP = 5;

    /// <summary>
    /// Used both as the request command and as the response command that OnResponse handles.
    /// </summary>
    private const int CMD_GET_CROP_LIST = 600;

    /// <summary>
    /// Response state for success; any other state is logged, and the panel stays hidden.
    /// </summary>
    private const int STATUS_NORMAL = 1;

    public SpriteText title;

    public CustomUIScrollList scroll;

    public UIButton closeBtn;

    public UIButton maskBtn;

    public GameObject cropPropItemPrefab;

    private NetClient client;

    private Util.ChangeUIEventCallBack callback;

    private System.Object sender;

    private ChangeUIEventArgs attribute;

    private EZValueChangedDelegate cropItemBtnFunction;

    private CityManager cityManager;

    /// <summary>
    /// Set by OpenSelf and read by LoadCropList for the title; null again after dismissal.
    /// </summary>
    private CityBuilding cropResBuilding;

    public static CropPanelCtrl Instance() {
        return GameObject.FindObjectOfType(typeof(CropPanelCtrl)) as CropPanelCtrl;
    }

    protected override void Awake() {
        base.Awake();
        cropItemBtnFunction = CropItemBtnPressed;
    }

    protected override UIPanelBase GetBasePanel() {
        // The panel is the first child's UIPanelBase.
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public void AddClosePressedDelegate(EZValueChangedDelegate del) {
        closeBtn.SetValueChangedDelegate(del);
        maskBtn.SetValueChangedDelegate(del);
    }

    /// <summary>
    /// Item buttons carry their CropPropCtrl in Data. attribute must be non-null here: the chosen
    /// CropProp is written into it, and the same object is sent both as args and as attribute.
    /// </summary>
    public void CropItemBtnPressed(IUIObject uiObj) {
        CropPropCtrl cropPropCtrl = (uiObj as IEZDragDrop).Data as CropPropCtrl;
        CropProp cropProp = cropPropCtrl.CropProp;
        this.attribute.Data = cropProp;
        QuickCallBack(CropPanelCtrl.CALL_CROP, sender, attribute);
    }

    private void QuickCallBack(int callBackCMD, System.Object sender, ChangeUIEventArgs args) {
        if (callback != null) {
            bool ok, dismissImme;
            callback(callBackCMD, sender, args, out dismissImme, out ok, this.attribute);
            if (dismissImme) {
                callback = null;
                sender = null;
                attribute = null;
            }
            if (ok) {
                HidePanel();
            }
        }
    }

    /// <summary>
    /// Registers the response listener on the shared client and chains the panel phase hooks with
    /// +=.
    /// </summary>
    public override void Init() {
        this.client = SelveLixManager.Instance.Client;
        this.client.AddResponseListener(OnResponse);
        OnPanelCompleteBring += OnPanelCompleteBring1;
        OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
        OnPanelStartBring += OnPanelStartBring1;
        OnPanelStartDismiss += OnPanelStartDismiss1;
        AddClosePressedDelegate(OnClosePressed);

        this.cityManager = GameObject.FindObjectOfType(typeof(CityManager)) as CityManager;
    }

    private void OnPanelStartBring1() {
        QuickCallBack(CropPanelCtrl.CALL_START_BRING, sender, null);
    }

    private void OnPanelStartDismiss1() {
        QuickCallBack(CropPanelCtrl.CALL_START_DISMISS, sender, null);
    }

    /// <summary>
    /// The callback is told about COMPLETE_DISMISS before the references are dropped, so it still
    /// receives that last command.
    /// </summary>
    private void OnPanelCompleteDismiss1() {
        scroll.ClearList(true);
        cropResBuilding = null;
        title.Text = String.Empty;
        QuickCallBack(CropPanelCtrl.CALL_COMPLETE_DISMISS, sender, null);
        callback = null;
        sender = null;
        attribute = null;
    }

    private void OnPanelCompleteBring1() {
        scroll.ScrollListTo(0f);
        QuickCallBack(CropPanelCtrl.CALL_COMPLETE_BRING, sender, null);
    }

    /// <summary>
    /// A null reply is only logged; only CMD_GET_CROP_LIST is handled.
    /// </summary>
    private void OnResponse(int cmd, UJObject param) {
        if (param == null) {
            Debug.Log("Response Error. Class CropPanelCtrl" + " " + "cmd:" + cmd);
            return;
        }
        switch (cmd) {
            case CMD_GET_CROP_LIST:
                LoadCropList(param);
                break;
        }

    }

    public override void ShowPanel() {
        base.ShowPanel();
    }

    private void OnClosePressed(IUIObject uiObj) {
        HidePanel();
    }

    private GameObject CreateItem(CropProp crop) {
        GameObject item = Instantiate(cropPropItemPrefab) as GameObject;
        CropPropCtrl cropPropCtrl = item.GetComponent<CropPropCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = crop;
        args.SendDelegate = new EZValueChangedDelegate(CropItemBtnPressed);
        cropPropCtrl.InitItem(this, args);
        return item;
    }

    /// <summary>
    /// OpenSelf fills bid, cbid and cid with the building's prototype id, the building id and the
    /// player's city id.
    /// </summary>
    public void SendLoadCropList(int bid, long cbid, long cid) {
        UJObject param = UJObject.NewInstance();
        param.PutInt("bid", bid);
        param.PutLong("cbid", cbid);
        param.PutLong("cid", cid);
        client.SendRequest(CMD_GET_CROP_LIST, param);//GET_CROP_LIST
    }

    /// <summary>
    /// All entries are parsed before the old list is cleared. The title key uses the building's
    /// resource pid, for example "crop.res.type.3.title" for pid 3, so cropResBuilding must still
    /// be set when the reply arrives.
    /// </summary>
    private void LoadCropList(UJObject param) {
        int state = param.GetInt("state");
        if (state != STATUS_NORMAL) {
            Debug.LogWarning("LoadCropList ST: " + state);
            return;
        }
        long cbid = param.GetLong("cbid");
        UJArray cropList = param.GetUJArray("data");
        int size = cropList.Size();
        CropProp[] props = new CropProp[size];
        for (int i = 0; i < size; i++) {
            UJObject item = cropList.GetUJObject(i);
            CropProp prop = new CropProp();
            prop.LoadFromUJObject(item);
            props[i] = prop;
        }
        title.Text = I18NManager.Instance.GetProp("crop.res.type." + cropResBuilding.GetResOriginalPid() + ".title");
        scroll.ClearList(true);
        for (int i = 0; i < props.Length; i++) {
            GameObject cropPropItem = CreateItem(props[i]);
            scroll.AddItem(cropPropItem);
        }
        scroll.ScrollListTo(0.00001f);
        ShowPanel();
    }    

    public override void HidePanel() {

        base.HidePanel();
    }

    /// <summary>
    /// args.Data must be a CityBuilding. The panel is not shown here but only after the server
    /// reply has been loaded.
    /// </summary>
    public void OpenSelf(System.Object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args) {
        this.callback = callback;
        this.sender = sender;
        this.attribute = attribute;
        this.cropResBuilding = args.Data as CityBuilding;
        SendLoadCropList(cropResBuilding.PrototypeId, cropResBuilding.Id, UserManager.Instance.playerInfo.CityId);
    }
}
