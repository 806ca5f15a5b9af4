/*
 * One row of the battle warning list showing the battlefield, both city names, an attack or
 * defense sign, and a running clock for a pending or ongoing battle. Init takes a client clock
 * snapshot (curTime) and a server time snapshot (GetCurTime) and stores the gap to BatTime. Update
 * adds the client time passed since then. When the countdown reaches zero, or the elapsed time
 * reaches Durtime, the clock stops and a showing panel is refreshed through the data holder with a
 * sid 2 request.
 */
using SelveLix.Data;
using UnityEngine;

public class BattleWarningItemCtrl : AbstractCommonListItemCtrl
{
    public AttributeCompCtrl afterBatTimeComp;
    public CustomUIToggle atkDefSign;
    public AttributeCompCtrl battlefieldComp;
    public AttributeCompCtrl beforeBatTimeComp;
    private BattleWarningItemData battleWarningItemData;
    private BattleWarningDataHolderCtrl battleWarningDataHolderCtrl;
    private BattleWarningPanelCtrl battleWarningPanelCtrl;
    public UIButton button;
    public SpriteText enemyName;
    private bool initedTimer;
    private double markClientTime;
    private long markTimeDifference;
    public SpriteText playerName;
    private long systemTime;

    public BattleWarningItemData BattleWarningItemData
    {
        get
        {
            return this.battleWarningItemData;
        }
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        this.battleWarningDataHolderCtrl = sender as BattleWarningDataHolderCtrl;
        this.battleWarningItemData = args.Data as BattleWarningItemData;
        // args.Attachment must carry the list panel under the "panel" key.
        this.battleWarningPanelCtrl = args.Attachment["panel"] as BattleWarningPanelCtrl;
        this.button.SetValueChangedDelegate(args.SendDelegate as EZValueChangedDelegate);
        // The row puts itself in the button data so the shared delegate can tell which row was
        // pressed.
        this.button.Data = this;
        this.battlefieldComp.LoadContent(I18NManager.Instance.GetProp("battlewarn.item.batfield.left"), "[#541b00]" + this.battleWarningItemData.LocationCityName);
        this.playerName.Text = "[#000000]" + this.battleWarningItemData.MyCityName;
        this.enemyName.Text = "[#ff0000]" + this.battleWarningItemData.EnemyCityName;
        // Toggle state 0 marks the player as attacker and 1 as defender.
        this.atkDefSign.SetToggleState((!this.battleWarningItemData.IsPlayerAttacker() ? 1 : 0), true);
        this.markClientTime = UserManager.curTime;
        this.systemTime = UserManager.GetCurTime();
        // State -1 is before the battle, with a disabled wait button and a countdown. State 3 is
        // during the battle, with an enabled entry button and an elapsed clock. Any other state
        // disables the button, runs no clock and leaves earlier time texts.
        switch (this.battleWarningItemData.CheckBattState())
        {
            case -1:
                this.beforeBatTimeComp.SetLeftText(I18NManager.Instance.GetProp("battlewarn.item.beforebattime.left"));
                this.afterBatTimeComp.ClearContent();
                // For example, BatTime 1000 and a server time of 940 leave 60 to count down.
                this.markTimeDifference = this.battleWarningItemData.BatTime - this.systemTime;
                Debug.Log("markTimeDifference : " + this.markTimeDifference);
                this.button.Text = I18NManager.Instance.GetProp("battlewarn.item.btn.wait.name");
                this.button.controlIsEnabled = false;
                this.initedTimer = true;
                break;

            case 3:
                this.button.Text = I18NManager.Instance.GetProp("battlewarn.item.btn.entry.name");
                this.button.controlIsEnabled = true;
                this.afterBatTimeComp.SetLeftText(I18NManager.Instance.GetProp("battlewarn.item.afterbattime.left"));
                this.beforeBatTimeComp.ClearContent();
                // This is how far into the battle the server time already is at Init.
                this.markTimeDifference = this.systemTime - this.battleWarningItemData.BatTime;
                this.initedTimer = true;
                break;

            default:
                this.button.controlIsEnabled = false;
                this.initedTimer = false;
                break;
        }
    }

    /// <summary>
    /// Only the data and the holder are replaced; the texts and time snapshots from Init stay as
    /// they were.
    /// </summary>
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        this.battleWarningItemData = args.Data as BattleWarningItemData;
        this.battleWarningDataHolderCtrl = sender as BattleWarningDataHolderCtrl;
    }

    private void Update()
    {
        if (this.initedTimer)
        {
            // Client time since Init, cut to a whole number of curTime units, is added to the
            // server-based gap.
            long elapsed = (long) (UserManager.curTime - this.markClientTime);
            long remaining;
            // The state is read again each frame; if it is neither -1 nor 3, nothing is drawn but
            // the clock stays on.
            switch (this.battleWarningItemData.CheckBattState())
            {
                case -1:
                {
                    // For example, a gap of 60 after 15 elapsed shows 45. Below zero it shows 0,
                    // and reaching 0 stops the clock and triggers a refresh.
                    remaining = this.markTimeDifference - elapsed;
                    if (remaining < 0L)
                    {
                        remaining = 0L;
                    }
                    this.beforeBatTimeComp.SetRightText("[#ff0000]" + DateTimeUtil.GetTimeStr(remaining, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_COUNT_DOWN));
                    if (remaining <= 0L)
                    {
                        this.initedTimer = false;
                        if (this.battleWarningPanelCtrl.IsShowing)
                        {
                            this.battleWarningDataHolderCtrl.SendLoadWarningContent(UserManager.Instance.playerInfo.CityId, 2, true, 0x33a);
                        }
                    }
                    break;
                }
                case 3:
                {
                    // For example, 20 into the battle at Init plus 10 elapsed shows 30. The clock
                    // stops once this reaches the item's Durtime.
                    remaining = this.markTimeDifference + elapsed;
                    if (remaining < 0L)
                    {
                        remaining = 0L;
                    }
                    this.afterBatTimeComp.SetRightText("[#ff0000]" + DateTimeUtil.GetTimeStr(remaining, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_COUNT_DOWN));
                    if (remaining >= this.battleWarningItemData.Durtime)
                    {
                        this.initedTimer = false;
                        if (this.battleWarningPanelCtrl.IsShowing)
                        {
                            this.battleWarningDataHolderCtrl.SendLoadWarningContent(UserManager.Instance.playerInfo.CityId, 2, true, 0x33a);
                        }
                    }
                    break;
                }
                default:
                    break;
            }
        }
    }
}
