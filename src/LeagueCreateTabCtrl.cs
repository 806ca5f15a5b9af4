/*
 * Create tab of the league creation panel. Init fills its labels from localisation, trims the text
 * fields when they are committed, and checks the name and notice before asking the manager to send
 * the create request. UpdateContent receives the manager's results by command id. For the
 * requirement list, it fills one condition widget per entry, colours unmet ones red and enables
 * the create button only when every condition is met. After a successful creation it stores the
 * new league id on the user and starts a scene load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using EventType = ConstInGame.EventType;


public class LeagueCreateTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
    public IconAndContentCompCtrl[] requreConditonComp;
    public SpriteText[] requreConditonColon;
    public SpriteText leagueCondDesc;
    public SpriteText leagueMessagePicLine;
    public SpriteText leagueMessagePicCond;
    public SpriteText leagueNametx;
    public SpriteText leagueNameDesc;
    public UITextField leagueNameTf;
    public SpriteText leagueNoticetx;
    public UITextField leagueNoticeTf;
    public UIButton createBtn;
    /// <summary>
    /// Assigned from ManagerPanelCtrl in Init; the create button handler sends through it.
    /// </summary>
    public LeagueCreateManagerCtrl leagueCreateManagerCtrl;
    public override void Init()
    {
        base.Init();
        leagueCreateManagerCtrl = ManagerPanelCtrl as LeagueCreateManagerCtrl;
        mailPanelTitle.Text = I18NManager.Instance.GetProp("lea.createlea.panel.0.title");
        createBtn.Text = I18NManager.Instance.GetProp("lea.createlea.league.create.btn");
        leagueMessagePicLine.Text = I18NManager.Instance.GetProp("lea.createlea.pic.info");
        leagueMessagePicCond.Text = I18NManager.Instance.GetProp("lea.createlea.league.cond.create");
        leagueNametx.Text = I18NManager.Instance.GetProp("lea.createlea.league.name.title");
        leagueNameDesc.Text = I18NManager.Instance.GetProp("lea.createlea.league.name.desc");
        // Both fields start with localised default text, which counts toward the length checks if
        // the player leaves it unchanged.
        leagueNameTf.Text = I18NManager.Instance.GetProp("lea.createlea.league.name.default");
        leagueNoticetx.Text = I18NManager.Instance.GetProp("lea.createlea.league.intro.title");
        leagueNoticeTf.Text = I18NManager.Instance.GetProp("lea.createlea.league.intro.default");
        leagueCondDesc.Text = I18NManager.Instance.GetProp("lea.createlea.league.cond.desc");
        string colon = I18NManager.Instance.GetProp("lea.createlea.league.cond.colon");
        for (int i = 0; i < requreConditonColon.Length; i++)
        {
            requreConditonColon[i].Text = colon;
        }
        leagueNameTf.SetCommitDelegate((control) =>
        {
            StringBuilder sb = new StringBuilder(control.Content);
            // Every "\n" is removed from the committed name; other whitespace, including "\r", is
            // kept.
            sb = sb.Replace("\n", string.Empty);
            leagueNameTf.Text = sb.ToString();
        });
        leagueNoticeTf.SetCommitDelegate((control) =>
        {
            StringBuilder sb = new StringBuilder(control.Content);
            // The notice is cut to its first 170 characters, so 200 typed characters keep indices
            // 0 to 169; shorter text stays whole.
            leagueNoticeTf.Text = sb.ToString(0, sb.Length > 170 ? 170 : sb.Length);
        });
        createBtn.SetValueChangedDelegate((uiObj) =>
        {
            string name = leagueNameTf.Text;
            // The name must be 2 to 7 characters long, counted as string Length. A 1-character
            // name shows the minimum tip, an 8-character name shows the maximum tip, and neither
            // sends a request.
            if (name.Length < 2)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.createlea.tip.name.min"));
                return;
            }
            if (name.Length > 7)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.createlea.tip.name.max"));
                return;
            }
            string desc = leagueNoticeTf.Text;
            // Uses the same 170 limit as the commit trim; the create request is sent only after
            // all three checks pass.
            if (desc.Length > 170)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.createlea.tip.notice.max"));
                return;
            }
            leagueCreateManagerCtrl.SendLoadCreateLeague(name, desc);
        });
    }
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        int reqCmd = args.Id;
    }
    /// <summary>
    /// 当有一个条件不满足时 条件不允许创建同盟
    /// </summary>
    private bool CheckConditionOpen(List<LeagueRequireConditonData> requirConditionData)
    {
        // Returns true at the first condition whose IsOpen is false. It returns false when every
        // condition passes or the list is empty, and callers negate the result to enable the
        // button.
        int len = requirConditionData.Count;
        for (int i = 0; i < len; i++)
        {
            if (!requirConditionData[i].IsOpen())
            {
                return true;
            }
        }
        return false;
    }
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int reqCmd = args.Id;
        switch (reqCmd)
        {
            case LeagueCreateManagerCtrl.CMD_CREATE_LEAGUE_CONTENT:
                // For this command, Data is the list the manager built, which may be empty.
                List<LeagueRequireConditonData> requirConditionData = args.Data as List<LeagueRequireConditonData>;
                // Both fields are reset to their defaults each time requirements arrive, so
                // earlier input is cleared.
                leagueNameTf.Text = I18NManager.Instance.GetProp("lea.createlea.league.name.default");
                leagueNoticeTf.Text = I18NManager.Instance.GetProp("lea.createlea.league.intro.default");
                CityResourceData data = UserManager.Instance.CityResourceData;
                if (requirConditionData.Count != 0)
                {
                    // Widgets past the condition count are hidden: with 3 widgets and 2
                    // conditions, widgets 0 and 1 show and widget 2 hides. Conditions past the
                    // widget count are not displayed.
                    for (int i = 0; i < requreConditonComp.Length; i++)
                    {
                        if (i < requirConditionData.Count)
                        {
                            HideTransform(requreConditonComp[i].transform, false);
                            // The colour tag is prepended to the description: black when IsOpen is
                            // true, red otherwise.
                            requreConditonComp[i].FlushContent(this, CreateConditionArgs(requirConditionData[i].DisplayId, requirConditionData[i].Desc, (requirConditionData[i].IsOpen()) ? "[#000000]" : "[#ff0000]"));
                        }
                        else
                        {
                            HideTransform(requreConditonComp[i].transform, true);
                        }
                    }
                    // The button is enabled only when no condition is unmet.
                    createBtn.controlIsEnabled = !CheckConditionOpen(requirConditionData);
                }
                else
                {
                    for (int i = 0; i < requreConditonComp.Length; i++)
                    {
                        HideTransform(requreConditonComp[i].transform, true);
                    }
                    // With no conditions there is nothing to meet, so creation is allowed.
                    createBtn.controlIsEnabled = true;
                }
                break;
            case LeagueCreateManagerCtrl.CMD_CREATE_LEAGUE:
                // Unboxes the long the manager stored under "leagueid". The player is then
                // reinitialised and the static league id copied before the scene load coroutine
                // starts.
                UserManager.Instance.playerInfo.LeagueId = (long)args.Attachment["leagueid"];
                UserManager.Instance.InitPlayerByAccount(false);
                UserManager.leagueId = UserManager.Instance.playerInfo.LeagueId;
                StartCoroutine(Util.LoadScene(15));
                break;
        }
    }
    public int GetDisplayeResAmount(int displayId, CityResourceData data)
    {
        // Maps a display id to a field of data, for example 7 to WoodAmount and 22 to Fame;
        // unknown ids give 0.
        switch (displayId)
        {
            case 22:
                return data.Fame;
            case 6:
                return data.FoodAmount;
            case 7:
                return data.WoodAmount;
            case 10:
                return data.GoldAmount;
            case 12:
                return data.CashAmount;
            case 33:
                return data.ActPoint;
            default:
                return 0;
        }
    }
    public ChangeUIEventArgs CreateConditionArgs(int displayId, string desc, string color)
    {
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        // Name becomes the colour tag followed by the text. The icon size is fixed at 64 by 64,
        // and its UV position is looked up from the display id.
        args.Name = color + desc;
        args.Attachment = new Dictionary<string, object>();
        args.Attachment["wh"] = new Vector2(64, 64);
        args.Attachment["pos"] = Util.GetUVByIndex(displayId);
        return args;
    }
    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }
    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }
    #region 生命周期控制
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
    }
    #endregion
}
