/*
 * Once InitSelf runs, this polls the server for the battle warning list every syncDuration, and
 * also on demand when the look button is pressed. Update sends a sid 1 request tagged with
 * syncLocker and sets battleSyncing. The next poll waits until the HTTP close listener reports
 * that tag, which schedules the following one. Sid 1 replies drive the button panel's state and
 * refresh a showing list panel when CompareListDatas passes. Sid 2 replies always load the list
 * panel. lastContentData keeps the previous reply for comparison.
 */
using SelveLix;
using SelveLix.Data;
using UnityEngine;

public class BattleWarningDataHolderCtrl : MonoBehaviour
{
    public const int CMD_BATTLE_WARNING_LIST = 0x33a;
    private NetClient client;
    public float nextSyncBattleQueueTime;
    public float syncDuration = 5f;
    private bool battleSyncing;
    private bool initTimer;
    /// <summary>
    /// The tag lets OnHttpEnd pick out the close of a polling request from other requests.
    /// </summary>
    private int syncLocker = 0x4cae;
    private BattleWarningContentData lastContentData;

    private void Awake()
    {
    }

    /// <summary>
    /// Polling stays off until this sets initTimer. It also links the button panel and list panel
    /// to this holder.
    /// </summary>
    public void InitSelf()
    {
        if (this.client == null)
        {
            this.client = SelveLixManager.Instance.Client;
        }

        this.client.AddResponseListener(new NetClient.OnResponseDelegate(this.OnResponse));
        this.client.AddHttpCloseListener(new NetClient.OnHttpCloseDelegate(this.OnHttpEnd));
        BattleWarningBtnPanelCtrl btnPanelCtrl =
            ResourceLoader.Instance.GetObjectOf<BattleWarningBtnPanelCtrl>();
        btnPanelCtrl.SetBtnPresssed(new EZValueChangedDelegate(this.OnLookBattleWarningBtnPressed));
        BattleWarningPanelCtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<BattleWarningPanelCtrl>();
        panelCtrl.SetBattleWarningDataHolderCtrl(this);
        this.initTimer = true;
    }

    public void LoadWarningContent(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == 1)
        {
            int sid = param.GetInt("sid");
            BattleWarningContentData contentData = new BattleWarningContentData();
            contentData.LoadFromUJObject(param);
            // On the first reply, lastContentData is set to the reply itself, so the comparison
            // below checks it against its own data.
            if (this.lastContentData == null)
            {
                this.lastContentData = contentData;
            }

            BattleWarningPanelCtrl battleWarningPanelCtrl =
                ResourceLoader.Instance.GetObjectOf<BattleWarningPanelCtrl>();
            switch (sid)
            {
                case 1:
                {
                    BattleWarningBtnPanelCtrl btnPanelCtrl =
                        ResourceLoader.Instance.GetObjectOf<BattleWarningBtnPanelCtrl>();
                    btnPanelCtrl.ChangeSelfState(contentData.CheckThrowBatState());
                    // A background poll refreshes the list only while the list panel is already
                    // showing.
                    if (contentData.CompareListDatas(this.lastContentData) && battleWarningPanelCtrl.IsShowing)
                    {
                        this.ShowBattleWarningPanel(battleWarningPanelCtrl, contentData);
                    }
                    break;
                }
                case 2:
                    this.ShowBattleWarningPanel(battleWarningPanelCtrl, contentData);
                    break;
            }
            // Every state-1 reply becomes the comparison base for the next one; a failed reply
            // leaves the base unchanged.
            this.lastContentData = contentData;
        }
    }

    private void OnEnable()
    {
        // The close listener is re-added only after InitSelf, pairing with its removal in
        // OnDisable.
        if (this.initTimer && (this.client != null))
        {
            this.client.AddHttpCloseListener(new NetClient.OnHttpCloseDelegate(this.OnHttpEnd));
        }
    }

    private void OnDisable()
    {
        this.lastContentData = null;
        // Clearing battleSyncing lets polling resume after the object is enabled again, even if a
        // request was in flight.
        this.battleSyncing = false;
        this.client.RemoveHttpCloseListener(new NetClient.OnHttpCloseDelegate(this.OnHttpEnd));
    }

    private void OnHttpEnd(int lk)
    {
        if (lk == this.syncLocker)
        {
            this.OnSyncBattleQueueEnd();
        }
    }

    private void OnLookBattleWarningBtnPressed(IUIObject uiObj)
    {
        BattleWarningPanelCtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<BattleWarningPanelCtrl>();
        // The button sends sid 2 and passes the list panel's showing state as the sync flag, with
        // the command id as the tag.
        this.SendLoadWarningContent(UserManager.Instance.playerInfo.CityId, 2, panelCtrl.IsShowing, 0x33a);
    }

    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            Debug.LogWarning("Response Error.Class BattleWarningDataHolderCtrl .cmd:" + cmd);
        }
        else if (cmd == 0x33a)
        {
            this.LoadWarningContent(cmd, param);
        }
    }

    private void OnSyncBattleQueueEnd()
    {
        this.battleSyncing = false;
        // The next poll is timed from when the request ended. With the default 5, a request ending
        // at 12.0 makes the next one eligible after 17.0.
        this.nextSyncBattleQueueTime = Time.time + this.syncDuration;
    }

    private void ShowBattleWarningPanel(BattleWarningPanelCtrl battleWarningPanelCtrl, BattleWarningContentData contentData)
    {
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = contentData;
        battleWarningPanelCtrl.LoadContent(this, args);
    }

    private void Start()
    {
        this.client = SelveLixManager.Instance.Client;
        Debug.Log("cliinet init =======================================");
    }

    public void SendLoadWarningContent(long cityId, int sid, bool sync, int locker)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", cityId);
        param.PutInt("sid", sid);
        this.client.SendRequest(null, 0x33a, param, sync, locker);
    }

    private void Update()
    {
        // Only one poll is in flight at a time, because battleSyncing stays true until OnHttpEnd
        // sees the tag.
        if (this.initTimer && ((Time.time > this.nextSyncBattleQueueTime) && !this.battleSyncing))
        {
            this.battleSyncing = true;
            this.SendLoadWarningContent(UserManager.Instance.playerInfo.CityId, 1, false, this.syncLocker);
        }
    }
}
