/*
 * Shows a two-button popup for a crop-producing city building. LoadContent shows one left button,
 * chosen from the building's resource pid and crop state, and sets the right side to an upgrade
 * button or a countdown from the building's upgrade state. Button presses and timer expiries go as
 * command numbers through QuickCallBack to the callback stored by ShowPanel, which may drop that
 * callback or ask the panel to hide. Update runs two small state machines, leftTimeState for the
 * crop timer and rightTimeState for the upgrade timer. Each moves from TIME_OPEN to TIME_END when
 * its time runs out, fires one end command, then rests at TIME_NO_OPEN.
 */
using System;
using UnityEngine;
using SelveLix.Data;

public class CityCropTwoBtnUICtrl : AbstractBasePanelCtrl {

    /// <summary>
    /// Left button indices into leftBtns, paired as the idle produce button and the in-progress
    /// speed-up button for each building kind; Init also stores each index in the button's Data.
    /// </summary>
    private const int LEFT_BTN_HOUSE_PRO = 0;

    private const int LEFT_BTN_HOUSE_PRO_SPEED = 1;

    private const int LEFT_BTN_FOOD_PRO = 2;

    private const int LEFT_BTN_FOOD_PRO_SPEED = 3;

    private const int LEFT_BTN_WOOD_PRO = 4;

    private const int LEFT_BTN_WOOD_PRO_SPEED = 5;

    /// <summary>
    /// Indices into rightBtns.
    /// </summary>
    private const int RIGHT_BTN_UPGRADE = 0;

    private const int RIGHT_BTN_SPEED = 1;

    /// <summary>
    /// Values of cropBuilding.State; LoadContent handles only 1 and 2, and the negative ones just
    /// log an error and leave rightTimeState as it was.
    /// </summary>
    private const int UPGRADE_STATE_INACTIVE = -2;
    private const int UPGRADE_STATE_UNOPEN = -1;
    private const int UPGRADE_STATE_NO_OPEN = 1;
    private const int UPGRADE_STATE_OPEN = 2;

    /// <summary>
    /// Values of CropStateData.CropState; LoadContent maps them to leftTimeState, and
    /// GetLeftBtnByBuilding maps only the first two to a button.
    /// </summary>
    private const int CROP_STATE_IDLE = 0;
    private const int CROP_STATE_CAT = 1;
    private const int CROP_STATE_COMPLETE = 2;

    /// <summary>
    /// Values of GetResOriginalPid() that GetLeftBtnByBuilding recognises; any other pid yields -1.
    /// </summary>
    private const int BUILDING_ID_LABOUR_CAMP = 2;
    private const int BUILDING_ID_FOOD_CAMP = 3;
    private const int BUILDING_ID_TIMBER_MILL = 6;

    /// <summary>
    /// Command numbers passed as the first argument to the stored callback.
    /// </summary>
    public const int BTN_CMD_RIGHT_PRESSED = 1;
    public const int BTN_CMD_LEFT_PRESSED = 2;
    public const int BTN_CMD_CANCEL = 3;
    public const int BTN_CMD_COMPLETE_BRING_IN = 4;
    public const int BTN_CMD_CROP_TIME_END = 5;
    public const int BTN_CMD_UPGRADE_TIME_END = 6;

    /// <summary>
    /// States of leftTimeState and rightTimeState; Update reads them every frame.
    /// </summary>
    public const int TIME_NO_OPEN = 1;
    public const int TIME_OPEN = 2;

    public const int TIME_END = 3;

    public UIButton[] leftBtns;

    public UIButton[] rightBtns;      //0 1

    public UIButton buttonBackGround;

    public SpriteText title;

    public UIPanelBase panel;

    protected override UIPanelBase GetBasePanel() {
        return panel;
    }

    /// <summary>
    /// Stored by ShowPanel and passed back to the callback on every QuickCallBack; cleared when the
    /// panel finishes dismissing.
    /// </summary>
    private Util.ChangeUIEventCallBack callback;

    private System.Object sender;

    private ChangeUIEventArgs attribute;

    private int leftTimeState;

    private int rightTimeState;

    private CityBuilding cropBuilding;

    public CityBuilding CropBuilding {
        get { return cropBuilding; }
    }

    /// <summary>
    /// True only while the panel is showing and bound to a building with the same Id, so callers
    /// can tell whether this popup belongs to their building; selfBuilding is dereferenced only
    /// after the first two checks pass.
    /// </summary>
    public bool IsBingSelfBuilding(CityBuilding selfBuilding) {
        if (!IsShowing) {
            return false;
        }
        if (cropBuilding == null) {
            return false;
        }
        if (cropBuilding.Id != selfBuilding.Id) {
            return false;
        }
        return true;
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Runs after dismissal. Both timer states go back to TIME_NO_OPEN before cropBuilding is
    /// nulled, because Update dereferences cropBuilding in the TIME_OPEN branches.
    /// </summary>
    private void OnPanelCompleteDismiss1() {
        callback = null;
        sender = null;
        attribute = null;
        rightBtns[RIGHT_BTN_SPEED].Text = String.Empty;
        leftTimeState = rightTimeState = TIME_NO_OPEN;
        cropBuilding = null;
    }

    private void OnPanelCompleteBring1() {
        QuickCallBack(BTN_CMD_COMPLETE_BRING_IN, sender, ChangeUIEventArgs.Empty);
    }

    /// <summary>
    /// Left buttons all share one handler, and right buttons share another, so a press reports only
    /// the side and never the index kept in Data.
    /// </summary>
    public override void Init() {
        base.Init();
        OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
        OnPanelCompleteBring = OnPanelCompleteBring1;
        for (int i = 0; i < leftBtns.Length; i++) {
            leftBtns[i].SetValueChangedDelegate(OnLeftBtnPressed);
            leftBtns[i].Data = i;
        }
        for (int i = 0; i < rightBtns.Length; i++) {
            rightBtns[i].SetValueChangedDelegate(OnRightBtnPressed);
            rightBtns[i].Data = i;
        }
        buttonBackGround.SetValueChangedDelegate(OnBackBtnPressed);
    }


    /// <summary>
    /// args.Data must be a CityBuilding: the as-cast gives null otherwise, and the title line then
    /// throws.
    /// </summary>
    private void LoadContent(System.Object sender, ChangeUIEventArgs args) {
        cropBuilding = args.Data as CityBuilding;
        title.Text = String.Format(I18NManager.Instance.GetProp("crop.ep.title.format"), cropBuilding.Name, cropBuilding.Level);

        // State 1 (no upgrade running) hides the speed button and shows the upgrade button. State
        // 2 shows the speed button with empty text, and TIME_OPEN lets Update fill it with the
        // countdown.
        switch (cropBuilding.State) {
            case UPGRADE_STATE_INACTIVE:
            case UPGRADE_STATE_UNOPEN:
                Debug.LogError("UST_INACTIVE UST_UNOPEN");
                break;
            case UPGRADE_STATE_NO_OPEN:
                rightTimeState = TIME_NO_OPEN;
                rightBtns[RIGHT_BTN_SPEED].spriteText.SetCharacterSize(30f);
                rightBtns[RIGHT_BTN_SPEED].Text = I18NManager.Instance.GetProp("crop.ep.rightbtn.0");
                HideTransform(rightBtns[RIGHT_BTN_SPEED].transform, true);
                HideTransform(rightBtns[RIGHT_BTN_UPGRADE].transform, false);
                break;
            case UPGRADE_STATE_OPEN:
                rightTimeState = TIME_OPEN;
                rightBtns[RIGHT_BTN_SPEED].spriteText.SetCharacterSize(26f);
                rightBtns[RIGHT_BTN_SPEED].Text = String.Empty;
                HideTransform(rightBtns[RIGHT_BTN_UPGRADE].transform, true);
                HideTransform(rightBtns[RIGHT_BTN_SPEED].transform, false);
                break;

        }

        // A completed crop sets TIME_END, so the next Update sends BTN_CMD_CROP_TIME_END at once.
        // Unlisted values leave leftTimeState unchanged.
        switch (cropBuilding.CropStateData.CropState) {
            case CROP_STATE_IDLE:
                leftTimeState = TIME_NO_OPEN;
                break;
            case CROP_STATE_CAT:
                leftTimeState = TIME_OPEN;
                break;
            case CROP_STATE_COMPLETE:
                leftTimeState = TIME_END;
                break;
        }
        // The building must map to a real index, since -1 would index outside leftBtns. Example: a
        // food camp (pid 3) in progress gives index 3, a speed button, so its text is sized 26 and
        // uses key "crop.ep.leftbtn.3", and every other left button is hidden.
        int index = GetLeftBtnByBuilding(cropBuilding);
        leftBtns[index].spriteText.SetCharacterSize(IsBtnIndexSpeed(index) ? 26f : 30f);
        for (int i = 0; i < leftBtns.Length; i++) {
            if (i == index) {
                leftBtns[i].Text = I18NManager.Instance.GetProp("crop.ep.leftbtn." + i);
                HideTransform(leftBtns[i].transform, false);
            } else {
                HideTransform(leftBtns[i].transform, true);
            }
        }

        ShowPanel();
    }

    /// <summary>
    /// Every command carries the sender stored by ShowPanel and empty args.
    /// </summary>
    private void OnLeftBtnPressed(IUIObject uiObj) {
        QuickCallBack(BTN_CMD_LEFT_PRESSED, sender, ChangeUIEventArgs.Empty);
    }

    private void OnRightBtnPressed(IUIObject uiObj) {
        QuickCallBack(BTN_CMD_RIGHT_PRESSED, sender, ChangeUIEventArgs.Empty);
    }

    private void OnBackBtnPressed(IUIObject uiObj) {
        QuickCallBack(BTN_CMD_CANCEL, sender, ChangeUIEventArgs.Empty);
    }

    /// <summary>
    /// The callback, sender and attribute are stored before LoadContent shows the panel, so the
    /// bring-in notification and the first timer commands reach this callback.
    /// </summary>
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
    /// Does nothing while no callback is stored. dismissImme drops the stored callback and
    /// attribute, so later presses and expiries are ignored. ok hides the panel.
    /// </summary>
    private void QuickCallBack(int callBackCMD, System.Object sender, ChangeUIEventArgs args) {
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
            }
        }
    }

    /// <summary>
    /// Timer commands pass this panel as sender and null args, unlike button commands.
    /// </summary>
    private void Update() {
        long time;
        bool isNormal;
        switch (leftTimeState) {
            case TIME_NO_OPEN:
                break;
            case TIME_OPEN:
                isNormal = Util.QuickJudgeTimeState(cropBuilding.CropStateData.CropFinishTime, out time);
                // The crop countdown is written to the visible left button. Negative remaining
                // time is clamped to 0.
                leftBtns[GetShowBtnIndex(leftBtns)].Text = DateTimeUtil.GetTimeStr(time < 0 ? 0L : time, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
                // When the crop time has run out, the state switches here, and the end command is
                // sent on the following frame, after the last countdown text has been written.
                if (!isNormal) {
                    leftTimeState = TIME_END;
                }
                break;
            case TIME_END:
                // Moving straight to TIME_NO_OPEN makes the end command fire once rather than
                // every frame.
                QuickCallBack(BTN_CMD_CROP_TIME_END, this, null);
                leftTimeState = TIME_NO_OPEN;
                break;
        } 
        switch (rightTimeState) {
            case TIME_NO_OPEN:
                break;
            case TIME_OPEN:
                // The upgrade countdown goes on the speed button, which LoadContent made visible
                // for state 2.
                isNormal = Util.QuickJudgeTimeState(cropBuilding.FinishTime, out time);
                rightBtns[RIGHT_BTN_SPEED].Text = DateTimeUtil.GetTimeStr(time < 0 ? 0L : time, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
                if (!isNormal) {
                    rightTimeState = TIME_END;
                }
                break;
            case TIME_END:
                QuickCallBack(BTN_CMD_UPGRADE_TIME_END, this, null);
                rightTimeState = TIME_NO_OPEN;
                break;
        } 
    }

    /// <summary>
    /// Returns the first button whose transform is not hidden, or -1 when all are hidden.
    /// LoadContent leaves exactly one left button visible, and Update writes the countdown onto it.
    /// </summary>
    public int GetShowBtnIndex(UIButton[] btns) {
        for (int i = 0; i < btns.Length; i++) {
            if (!IsHideTransform(btns[i].transform)) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only indices 0, 2 and 4 count as produce buttons; any other value, including -1, counts as
    /// speed.
    /// </summary>
    public bool IsBtnIndexSpeed(int btnIndex) {
        switch (btnIndex) {
            case LEFT_BTN_FOOD_PRO:
            case LEFT_BTN_HOUSE_PRO:
            case LEFT_BTN_WOOD_PRO:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Example: a timber mill (pid 6) that is idle gives 4, and one in progress gives 5. A
    /// completed crop or an unknown pid falls through to -1.
    /// </summary>
    public int GetLeftBtnByBuilding(CityBuilding building) {
        switch (building.GetResOriginalPid()) {
            case BUILDING_ID_FOOD_CAMP:
                switch (building.CropStateData.CropState) {
                    case CROP_STATE_IDLE:
                        return LEFT_BTN_FOOD_PRO;
                    case CROP_STATE_CAT:
                        return LEFT_BTN_FOOD_PRO_SPEED;
                }
                break;
            case BUILDING_ID_LABOUR_CAMP:
                switch (building.CropStateData.CropState) {
                    case CROP_STATE_IDLE:
                        return LEFT_BTN_HOUSE_PRO;
                    case CROP_STATE_CAT:
                        return LEFT_BTN_HOUSE_PRO_SPEED;
                }
                break;
            case BUILDING_ID_TIMBER_MILL:
                switch (building.CropStateData.CropState) {
                    case CROP_STATE_IDLE:
                        return LEFT_BTN_WOOD_PRO;
                    case CROP_STATE_CAT:
                        return LEFT_BTN_WOOD_PRO_SPEED;
                }
                break;
        }
        return -1;
    }
}
