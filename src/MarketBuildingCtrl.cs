/*
 * Drives a market building in the city view: tapping it opens a two-button panel whose callback
 * either switches the market panel to its buy tab and requests the listing, or starts an upgrade
 * step chosen by the building's state. Awake subscribes to city manager building events, and Start
 * stores the network client and registers OnResponse, so the Send methods only work after Start
 * has run. Server replies for the buy and sell listings reload the market panel, while buy and
 * sell results show a tip whose callback refreshes resources and the listing. Upgrade progress is
 * tracked in upgradeTimeState, which Update advances each frame.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class MarketBuildingCtrl : AbstractCityBuildingCtrl {
	
	public GameObject namePanelPrefab;
	public Vector3 nameDelta;
	public GameObject upgradingEffectPrefab;
    private GameObject upgradingEffect;

    private NetClient client;
    private AudioSource audioSource;

	public GameObject selectPivotPrefab;

    #region implement

    #region local child function for public function callback

    /// <summary>
    /// Command codes: 3 closes, 4 leaves everything open, 2 opens the buy tab and requests its
    /// listing for the player's city, 1 acts on the upgrade. Both out flags are always set
    /// together, and an unknown code leaves both false.
    /// </summary>
    public void TwoBtnCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        MarketManagerPanelCtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<MarketManagerPanelCtrl>();
        switch (callBackCMD)
        {
            case 3://Close Panel
                closePanel = destoryCallBack = true;
                break;
            case 4:
                break;
            case 2://Purchase
                panelCtrl.TabChangeValue(MarketManagerPanelCtrl.TAB_INDEX.TAB_BUY,true);
                SendLoadBuyInfo(UserManager.Instance.playerInfo.CityId);
                closePanel = destoryCallBack = true;
                break;
            case 1://building upgrade
                // In state 1 only upgrade info is requested; its reply reaches
                // OnBuildingUpgradeInfo through the event subscribed in Awake, which opens the
                // upgrade panel. In state 2 the speed-up panel opens for this building instead. In
                // any other state the panel just closes.
                if (selfCityBuilding.State == 1)
                {
                    cityManager.SendLoadCityUpgradeInfo(selfCityBuilding.Id);
                }
                else if (selfCityBuilding.State == 2)
                {
                    ChangeUIEventArgs args0 = SpeedUpPanelCtrl.CreateArgs(1, selfCityBuilding.Id);
                    SpeedUpPanelCtrl panelCtrl2 = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
                    panelCtrl2.OpenSelf(this, new Util.ChangeUIEventCallBack(SpeedUpCallback), new ChangeUIEventArgs(), args0);
                }
                closePanel = destoryCallBack = true;
                break;
        }
    }

    /// <summary>
    /// Code 5 refreshes city resources, asks the server to complete this building and tells the
    /// build list panel, if one exists. Code 8 only closes, and codes 6 and 7 leave the panel open.
    /// </summary>
    public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 5:
                UserManager.Instance.SendLoadCityResource(false);
                cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
                if (cityManager.CityBuildListPanelCtrl != null)
                {
                    cityManager.CityBuildListPanelCtrl.SpeedUpCall();
                }
                closePanel = destoryCallBack = true;
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                closePanel = destoryCallBack = true;
                break;
        }
    }

    private void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo)
    {
        // Every subscribed building receives this event, so only the building whose id equals
        // CurData.Cbid opens the upgrade panel.
        if (selfCityBuilding.Id != upgradeInfo.CurData.Cbid) return;
        CityUpgradePanelCtrl upgradePanel = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
        upgradePanel.ShowPanel(this, OnUpgradeCallBack, null, upgradeInfo);
    }

    /// <summary>
    /// Code 1 hides the two-button panel but leaves the upgrade panel open. Code 2 sends the
    /// upgrade request for this building in the player's city and closes. Code 3 only closes.
    /// </summary>
    private void OnUpgradeCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        CityTwoBtnUICtrl twoBtnPanel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                closePanel = destoryCallBack = true;
                break;
            case 1:
                twoBtnPanel.HidePanel();
                break;
            case 2:
                cityManager.SendLoadUpgradeBuilding(selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
                closePanel = destoryCallBack = true;
                break;
        }
    }

    #endregion
    
    /// <summary>
    /// State 2 creates the upgrading effect and parents it under the child "pos_" plus PrototypeId
    /// of the object named "pos"; for example, PrototypeId 7 uses "pos_7". Any other state destroys
    /// the effect held in upgradingEffect, which is why the reference is kept in a field.
    /// </summary>
    private void AutoUpgradingEffectLogic(int uState)
    {
        if (uState == 2)
        {
            CityStyleCtrl cityStyle = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
            upgradingEffect = Instantiate(upgradingEffectPrefab) as GameObject;
            upgradingEffect.SetActiveRecursively(true);

            Transform posParentTrans = GameObject.Find("pos").transform;
            Transform pivotPos = posParentTrans.FindChild("pos_" + selfCityBuilding.PrototypeId);

            Util.AppendTransformToTransform(upgradingEffect.transform, pivotPos);

        }
        else
        {
            Destroy(upgradingEffect);
        }
    }
    
    public override void Awake()
    {
        base.Awake();

        // Each handler subscribed here compares the event's building id with selfCityBuilding.Id
        // and returns on a mismatch, because the events are raised for any building.
        cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
        cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
        cityManager.OnBuildingStateUp += OnCompleteBuilding;
    }

    public override void Destory()
    {
        base.Destory();
    }

    public override void Init()
    {
        base.Init();

        InitCityStyle();

        // The name label follows this transform, offset by nameDelta, and shows this building's
        // data.
        GameObject nameTxtObj = Instantiate(namePanelPrefab) as GameObject;
        nameTxtObj.GetComponent<BillboardCtrl>().Init(transform, nameDelta);
        nameTxtObj.GetComponent<CityFuncBuildingNamePanel>().Init(selfCityBuilding);

		// Only the child "xz_" plus PrototypeId of the pivot prefab is cloned; for PrototypeId 7
		// that is "xz_7", and the copy is named "xz_7_show". The pivot renderer starts hidden.
		GameObject pivotObj = Instantiate(selectPivotPrefab.transform.Find("xz_" + selfCityBuilding.PrototypeId).gameObject) as GameObject;
		pivotObj.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
		selectPivotRenderer = pivotObj.renderer;
		selectPivotRenderer.enabled = false;

        // The timer state is set from the loaded state; the upgrading effect is only created when
        // the building loads while already upgrading.
        SetUpgradeTimeState(selfCityBuilding.State);
        if (selfCityBuilding.State == 2)
        {
            AutoUpgradingEffectLogic(selfCityBuilding.State);
        }
    }

    public override void Start()
    {
        base.Start();

        client = SelveLixManager.Instance.Client;
        // The listener receives every server response, so OnResponse filters by command id.
        client.AddResponseListener(OnResponse);

        audioSource = GetComponent<AudioSource>();
    }

    public override void OnBuildingPressed(IUIObject obj)
    {
        // A press is ignored while the crop two-button panel is showing, so both panels are never
        // opened together.
        CityCropTwoBtnUICtrl twoBtnCropPanel = FindObjectOfType(typeof(CityCropTwoBtnUICtrl)) as CityCropTwoBtnUICtrl;
        if (twoBtnCropPanel != null && twoBtnCropPanel.IsShowing) return;

        StartCoroutine(HighlightBuilding());
        SoundManager.Instance.PlayBuildingClick(audioSource, selfCityBuilding.PrototypeId);

        CityTwoBtnUICtrl twoBtnPanel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
        ChangeUIEventArgs twoArgs = twoBtnPanel.CreateSelfArgs(selfCityBuilding);
        twoBtnPanel.ShowPanel(this, TwoBtnCallback, null, twoArgs);
    }

    /// <summary>
    /// self.State and other.State together pick the transition. Going from 2 to 2 refreshes the
    /// data and sets timer state 3 to recheck the finish time. Going from 2 to 1 marks a finished
    /// upgrade: the effect is removed, the city style refreshed, the completion effect played, and
    /// the timer set idle at 2. Going from 1 to 2 starts an upgrade and sets state 4, so the next
    /// Update requests completion. Going from 1 to 1 only updates the data.
    /// </summary>
    private void OnCompleteBuilding(CityBuilding other, CityBuilding self)
    {
        if (other.Id != selfCityBuilding.Id)
        {
            return;
        }

        switch (self.State)
        {
            case 2:
                switch (other.State)
                {
                    case 2:
                        selfCityBuilding.UpdateUpgradeState(other);
                        upgradeTimeState = 3;
                        break;
                    case 1:
                        selfCityBuilding.UpdateUpgradeState(other);

                        AutoUpgradingEffectLogic(selfCityBuilding.State);
                        cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
                        OpenUpgradeEffect(Vector3.zero, audioSource);

                        upgradeTimeState = 2;
                        break;
                }
                break;
            case 1:
                switch (other.State)
                {
                    case 2:
                        selfCityBuilding.UpdateUpgradeState(other);

                        AutoUpgradingEffectLogic(selfCityBuilding.State);
                        cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);

                        //time state
                        upgradeTimeState = 4;
                        break;
                    case 1:
                        //info update
                        selfCityBuilding.UpdateUpgradeState(other);
                        break;
                }
                break;
            default:
                break;
        }

        // If the two-button panel is bound to this building, it is rebuilt so its buttons match
        // the new state.
        CityTwoBtnUICtrl twoBtnPanel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
        if (twoBtnPanel.IsBingSelfBuilding(selfCityBuilding))
        {
            ChangeUIEventArgs twoArgs = twoBtnPanel.CreateSelfArgs(selfCityBuilding);
            twoBtnPanel.ShowPanel(this, TwoBtnCallback, null, twoArgs);
        }
    }

    private void OnBuildingUpgrade(CityBuilding other, CityBuilding self)
    {
        if (other.Id != selfCityBuilding.Id)
        {
            return;
        }

        SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);

        UserManager.Instance.SendLoadCityResource(false);
        // The effect follows other.State, read before self is updated from other.
        AutoUpgradingEffectLogic(other.State);
        self.UpdateUpgradeState(other);

        SetUpgradeTimeState(selfCityBuilding.State);
    }

    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            // A null payload shows the command id in a tip and stops; only the four market
            // commands are handled, and other commands are ignored.
            TipBoxCtrl.Instance.Show("Response Error!Class MarketBuildingCtrl.cmd:" + cmd);
            return;
        }
        if (cmd == (int)ECommandId.Market_Buy_Info)
        {
            LoadBuyInfo(param);
        }
        else if (cmd == (int)ECommandId.Market_Sell_Info)
        {
            LoadSellInfo(param);
        }else if(cmd == (int)ECommandId.Market_Buy){
            LoadToBuy(param);
        }else if(cmd == (int)ECommandId.Market_Sell){
            LoadToSell(param);
        }

    }

    /// <summary>
    /// Only the Fail state counts as an error and shows the server message alone. Any other state
    /// shows the message with OnCompleteLoadToSell as its callback, which refreshes city resources
    /// and requests the sell listing again. LoadToBuy does the same for buying.
    /// </summary>
    private void LoadToSell(UJObject param){
        int state = param.GetInt("state");
        if (state == (int)ECommandResult.Fail)
        {
            Debug.LogWarning("LoadToSell : " + state);
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"),OnCompleteLoadToSell,
          this, ChangeUIEventArgs.Empty);
    }

    private void LoadToBuy(UJObject param){
        int state = param.GetInt("state");
        if (state == (int)ECommandResult.Fail)
        {
            Debug.LogWarning("LoadToBuy : " + state);
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"),OnCompleteLoadToBuy,
          this, ChangeUIEventArgs.Empty);
    }

    private void OnCompleteLoadToSell(object sender, ChangeUIEventArgs args){
        UserManager.Instance.SendLoadCityResource(false);
        SendLoadSellInfo(UserManager.Instance.playerInfo.CityId);
    }

     private void OnCompleteLoadToBuy(object sender, ChangeUIEventArgs args){
         UserManager.Instance.SendLoadCityResource(false);
         SendLoadBuyInfo(UserManager.Instance.playerInfo.CityId);
     }

    /// <summary>
    /// On failure the message is only logged and the panel is left as it was. Otherwise the listing
    /// is combined with the current city resources and loaded into the buy tab. LoadSellInfo does
    /// the same for the sell tab.
    /// </summary>
    private void LoadBuyInfo(UJObject param)
    {
        int state = param.GetInt("state");
        if (state == (int)ECommandResult.Fail)
        {
            Debug.LogWarning("LoadPayGensInfo : " + param.GetUtfString("msg"));
            return;
        }
        MarketBuyData data = new MarketBuyData();
        data.LoadFromUJObject(param);
        data.LoadCityResource(UserManager.Instance.CityResourceData);
        MarketManagerPanelCtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<MarketManagerPanelCtrl>();
        panelCtrl.ReloadContent(data,MarketManagerPanelCtrl.TAB_INDEX.TAB_BUY);
    }

    /// <summary>
    /// The request carries only the city id; the reply comes back through OnResponse to
    /// LoadBuyInfo.
    /// </summary>
    public void SendLoadBuyInfo(long cid)
    {
        UJObject sender = UJObject.NewInstance();
        sender.PutLong("cid", cid);
        client.SendRequest((int)ECommandId.Market_Buy_Info, sender);
    }

    private void LoadSellInfo(UJObject param)
    {
        int state = param.GetInt("state");
        if (state ==(int)ECommandResult.Fail)
        {
            Debug.LogWarning("LoadPayGensInfo : " + param.GetUtfString("msg"));
            return;
        }
        MarketSellData data = new MarketSellData();
        data.LoadFromUJObject(param);
        data.LoadCityResource(UserManager.Instance.CityResourceData);
        MarketManagerPanelCtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<MarketManagerPanelCtrl>();
        panelCtrl.ReloadContent(data,MarketManagerPanelCtrl.TAB_INDEX.TAB_SELL);
    }

    /// <summary>
    /// Quantities go as ints and prices as floats under fixed keys that the server reads; the reply
    /// arrives as Market_Buy and is handled by LoadToBuy. SendSellMessage uses the same layout with
    /// Market_Sell.
    /// </summary>
    public void SendBuyMessage(MarketToBuyData data,long cid){
        UJObject sender = UJObject.NewInstance();
        sender.PutInt("cash",data.Cash);
        sender.PutInt("fooqua",data.Food);
        sender.PutInt("wooqua",data.Wood);
        sender.PutInt("stoqua",data.Stone);
        sender.PutInt("iroqua",data.Iron);
        sender.PutFloat("foopri",data.FoodPrice);
        sender.PutFloat("woopri",data.WoodPrice);
        sender.PutFloat("stopri",data.StonePrice);
        sender.PutFloat("iropri",data.IronPrice);
        
        sender.PutLong("cid",cid);
        client.SendRequest((int)ECommandId.Market_Buy,sender);
    }

    public void SendSellMessage(MarketToSellData data,long cid){
        UJObject sender = UJObject.NewInstance();
        sender.PutInt("cash",data.Cash);
        sender.PutInt("fooqua",data.Food);
        sender.PutInt("wooqua",data.Wood);
        sender.PutInt("stoqua",data.Stone);
        sender.PutInt("iroqua",data.Iron);
        sender.PutFloat("foopri",data.FoodPrice);
        sender.PutFloat("woopri",data.WoodPrice);
        sender.PutFloat("stopri",data.StonePrice);
        sender.PutFloat("iropri",data.IronPrice);
        
        sender.PutLong("cid",cid);
        client.SendRequest((int)ECommandId.Market_Sell,sender);
    }

    public void SendLoadSellInfo(long cid)
    {
        UJObject sender = UJObject.NewInstance();
        sender.PutLong("cid", cid);
        client.SendRequest((int)ECommandId.Market_Sell_Info, sender);
    }

	#endregion

    protected override void Update()
    {
        base.Update();
        // States 1 and 2 do nothing. State 3 checks FinishTime every frame and moves to 4 when
        // QuickJudgeTimeState returns false. State 4 sends one completion request and drops back
        // to 2, so the request is not repeated every frame.
        switch (upgradeTimeState)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                long leftTime;
                bool isFinished = Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out leftTime);

                if (!isFinished) upgradeTimeState = 4;
                break;
            case 4:
                cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
                upgradeTimeState = 2;
                break;
        }
    }
}
