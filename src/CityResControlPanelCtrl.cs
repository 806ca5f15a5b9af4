/*
 * Shows a control popup for a resource building. Its content comes from a key/value Attachment:
 * building name, post, and flags plus end times for an upgrade and a cash production. The right
 * button acts as upgrade or speed-up depending on the upgrade flag, and the left button is enabled
 * only while no resource gain runs. Presses and timer expiries go through QuickCallBack to the
 * callback stored by ShowPanel. While showing, Update counts down both timers; when one ends, it
 * clears that flag in the Attachment, reloads the content and reports the end.
 */
using System;
using UnityEngine;
using SelveLix.Data;

public class CityResControlPanelCtrl : AbstractBasePanelCtrl {

    public const int BTN_CMD_RIGHT_UPGRADE = 1;
    public const int BTN_CMD_RIGHT_SPEED = 2;
    public const int BTN_CMD_LEFT_PRODUCE = 3;
    public const int BTN_CMD_CANCEL = 4;
    public const int BTN_CMD_COMPLETE_BRING_IN = 5;

    public const int BTN_CMD_PRODUCE_TIME_END = 6;

    public const int BTN_CMD_UPGRADE_TIME_END = 7;

    /// <summary>
    /// Keys into args.Attachment. Flags are cast with (bool), times with (long) and POST with
    /// (int), so each key must hold that exact boxed type or the cast throws InvalidCastException.
    /// </summary>
    public const String SWITCH_GAIN_RES_BOOL = "switchGainRes";

    public const String SWITCH_GAIN_CASH_BOOL = "switchGainCash";

    public const String SWITCH_UPGRADE_BOOL = "switchUpgrade";

    public const String TIME_GAIN_CASH_LONG = "timeGainCash";

    public const String TIME_UPGRADE_LONG = "timeUpgrade";

    public const String BUILDING_NAME = "buildingName";

    public const String POST = "post";

    /// <summary>
    /// Stored in btnRight.Data by LoadContent and read back in OnRightBtnPressed to choose the
    /// command.
    /// </summary>
    public const int BTN_INDEX_UPGRADE = 1;

    public const int BTN_INDEX_SPEED = 2;

    /// <summary>
    /// A post equal to this value disables the right button whatever the upgrade flag says.
    /// </summary>
    private const int BASE_POST = 3;

    public UIPanelBase contentPanel;

    public UIButton buttonBackGround;

    public UIButton btnLeft;

    public UIButton btnRight;

    public AttributeCompCtrl timeProduce;

    public AttributeCompCtrl timeUpgrade;

    public SpriteText title;

    private Util.ChangeUIEventCallBack callback;

    private System.Object sender;

    private ChangeUIEventArgs attribute;

    /// <summary>
    /// The args last loaded; Update reads and rewrites its Attachment every frame, so it is the
    /// live state of both timers.
    /// </summary>
    private ChangeUIEventArgs controlData;
    
    /// <summary>
    /// Searches the scene on every call and yields null when no such object exists.
    /// </summary>
    public static CityResControlPanelCtrl Instance() {
        return GameObject.FindObjectOfType(typeof(CityResControlPanelCtrl)) as CityResControlPanelCtrl;
    }

    protected override void Awake() {
        base.Awake();
    }

    private void OnPanelCompleteDismiss1() {
        this.callback = null;
        this.sender = null;
        this.attribute = null;
        controlData = null;
    }

    private void OnPanelCompleteBring1() {
        QuickCallBack(BTN_CMD_COMPLETE_BRING_IN, sender, ChangeUIEventArgs.Empty);
    }

    private void OnPanelStartBring1() {

    }

    private void OnPanelStartDismiss1() {

    }

    public override void Init() {
        base.Init();
        btnLeft.Text = I18NManager.Instance.GetProp("lea.gain.res.btn.gainres");
        btnLeft.SetValueChangedDelegate(OnLeftBtnPressed);
        btnRight.SetValueChangedDelegate(OnRightBtnPressed);
        buttonBackGround.SetValueChangedDelegate(OnBackBtnPressed);
        this.OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
        this.OnPanelCompleteBring = OnPanelCompleteBring1;
        this.OnPanelStartBring = OnPanelStartBring1;
        this.OnPanelStartDismiss = OnPanelStartDismiss1;
    }

    protected override UIPanelBase GetBasePanel() {
        return contentPanel;
    }

    /// <summary>
    /// Example: with switchUpgrade true and post 2, the right button reads as speed-up with Data 2
    /// and sends BTN_CMD_RIGHT_SPEED when pressed. With post 3 it is disabled. The left button is
    /// disabled while switchGainRes is true.
    /// </summary>
    private void LoadContent(System.Object sender, ChangeUIEventArgs args) {
        this.controlData = args;
        title.Text = "[#000000]" + (String)args.Attachment[BUILDING_NAME];
        bool switchUpgrade = (bool)args.Attachment[SWITCH_UPGRADE_BOOL];
        int post = (int)args.Attachment[POST];
        if (switchUpgrade) {
            timeUpgrade.LoadContent(I18NManager.Instance.GetProp("lea.gain.res.time.upgrade"), String.Empty);
            btnRight.Text = I18NManager.Instance.GetProp("lea.gain.res.btn.speed");
            btnRight.Data = BTN_INDEX_SPEED;
        } else {
            timeUpgrade.ClearContent();
            btnRight.Text = I18NManager.Instance.GetProp("lea.gain.res.btn.upgarde");
            btnRight.Data = BTN_INDEX_UPGRADE;

        }
        btnRight.controlIsEnabled = !(post == BASE_POST);

        bool switchGainRes = (bool)args.Attachment[SWITCH_GAIN_RES_BOOL];
        btnLeft.controlIsEnabled = !switchGainRes;
        // When already showing, only the buttons and texts are refreshed; Update relies on this
        // path after a timer ends. Otherwise the panel opens only if args.Boolean is true.
        if (IsShowing) {
            return;
        }
        if (args.Boolean) {
            ShowPanel();
        }
    }

    private void OnLeftBtnPressed(IUIObject uiObj) {
        QuickCallBack(BTN_CMD_LEFT_PRODUCE, sender, ChangeUIEventArgs.Empty);
    }

    private void OnRightBtnPressed(IUIObject uiObj) {
        // The Data stored by LoadContent is unboxed to int; any other value sends no command.
        switch ((int)(((IEZDragDrop)uiObj).Data)) {
            case BTN_INDEX_UPGRADE:
                QuickCallBack(BTN_CMD_RIGHT_UPGRADE, sender, ChangeUIEventArgs.Empty);
                break;
            case BTN_INDEX_SPEED:
                QuickCallBack(BTN_CMD_RIGHT_SPEED, sender, ChangeUIEventArgs.Empty);
                break;
        }
    }

    private void OnBackBtnPressed(IUIObject uiObj) {
        QuickCallBack(BTN_CMD_CANCEL, sender, ChangeUIEventArgs.Empty);
    }

    public void ShowPanel(System.Object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args) {
        this.callback = callback;
        this.sender = sender;
        this.attribute = attribute;
        LoadContent(null, args);
    }
    
    public override void ShowPanel() {
        base.ShowPanel();
    }

    public override void HidePanel() {
        base.HidePanel();
    }

    /// <summary>
    /// Returns true only when the callback asked to hide the panel.
    /// </summary>
    private bool QuickCallBack(int callBackCMD, System.Object sender, ChangeUIEventArgs args) {
        if (callback != null) {
            bool ok, dismissImme;
            callback(callBackCMD, sender, args, out dismissImme, out ok, attribute);
            if (dismissImme) {
                callback = null;
                sender = null;
                attribute = null;
            }
            if (ok) {
                HidePanel();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Flips the sign of time: -5 becomes 5, 5 becomes -5, and 0 stays 0.
    /// </summary>
    private long ConvertTimeReal(long time) {
        return time < 0L ? System.Math.Abs(time) : -time;
    }

    private void Update() {
        if (!IsShowing) {
            return;
        }
        // Both flags are read from controlData on each frame, so LoadContent and this method see
        // the same values.
        bool switchUpgrade = (bool)controlData.Attachment[SWITCH_UPGRADE_BOOL];
        if (switchUpgrade) {
            long upgradeTime;
            bool isNormal = Util.QuickJudgeTimeState((long)this.controlData.Attachment[TIME_UPGRADE_LONG], out upgradeTime);
            timeUpgrade.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(upgradeTime < 0L ? 0L : upgradeTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
            // Clearing the flag before the reload turns the right button back into upgrade and
            // clears timeUpgrade. The next frame skips this block, so the end command is sent
            // once.
            if (!isNormal) {
                controlData.Attachment[SWITCH_UPGRADE_BOOL] = false;
                LoadContent(null, controlData);
                // If the callback hid the panel, the cash timer is not processed this frame.
                if (QuickCallBack(BTN_CMD_UPGRADE_TIME_END, sender, ChangeUIEventArgs.Empty)) {
                    return;
                }
            }
        }

        // The cash countdown follows SWITCH_GAIN_CASH_BOOL, while the left button's state follows
        // the separate SWITCH_GAIN_RES_BOOL key.
        bool switchGainCash = (bool)controlData.Attachment[SWITCH_GAIN_CASH_BOOL];
        if (switchGainCash) {
            long produceTime;
            bool isNormal = Util.QuickJudgeTimeState((long)this.controlData.Attachment[TIME_GAIN_CASH_LONG], out produceTime);
            timeProduce.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(produceTime < 0L ? 0L : produceTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));

            if (!isNormal) {
                // Same pattern as the upgrade timer: clear the flag, reload, then report once.
                controlData.Attachment[SWITCH_GAIN_CASH_BOOL] = false;
                LoadContent(null, controlData);
                if (QuickCallBack(BTN_CMD_PRODUCE_TIME_END, sender, ChangeUIEventArgs.Empty)) {
                    return;
                }
            }
        }
    }
}
