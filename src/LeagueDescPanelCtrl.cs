/*
 * Shows details of a league across two panels, contentPanel and tipPanel. ShowPanel runs the same
 * transition on both, and one temporary delegate sets isShowing once that panel's transition ends.
 * OnUpdate writes the league's attribute texts each time LeagueMapManager raises its
 * current-league update. On the first update it also picks the starting state from IsSelfLeague
 * and moves the root from its far-off start position to the origin.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using EventType = ConstInGame.EventType;

/// <summary>
/// 联盟详细详细界面
/// </summary>
public class LeagueDescPanelCtrl : AbstractBehaviourScript
{
    private const int DESC_PANEL_MAIN = 0;
    private const int DESC_PANEL_TIP = 1;
    public Transform defaultMoverTran;
    public UIPanel contentPanel;
    public UIButton closeBtn;
    public UIButton bg;
    public SpriteText title;
    public AttributeCompCtrl leagueNameAtt;
    public AttributeCompCtrl perNumAtt;
    public AttributeCompCtrl leagueRankAtt;
    public AttributeCompCtrl leagueHonourAtt;
    public AttributeCompCtrl leagueLevelAtt;
    public AttributeCompCtrl leagueResAtt;
    public AttributeCompCtrl leagueExploreExpAtt;
    public AttributeCompCtrl leaguePresentLimitAtt;
    public UIPanel tipPanel;
    public UIButton p2ArrowBtn;
    public UIButton p2BackBtn;
    private bool isShowing=false;
    private bool isInit=false;
    private LeagueMapManager leagueMapManager;
    protected override void Awake()
    {
        // The guards let Awake and Start run again without repeating setup or adding delegates
        // twice.
        if (IsAwake) return;
        base.Awake();
        // OnDestroy unsubscribes from this manager, and OnUpdate reads IsSelfLeague from it.
        leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
    }
    protected override void Start()
    {
        if (IsStart) return;
        base.Start();
        
        title.Text = I18NManager.Instance.GetProp("lea.detail.title");
        leagueNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.name.left"));
        perNumAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.pernum.left"));
        leagueRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.rank.left"));
        leagueHonourAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.league.honour"));
        leagueLevelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.league.level"));
        leagueResAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.city.res"));
        leagueExploreExpAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.explore.exp"));
        leaguePresentLimitAtt.SetLeftText(I18NManager.Instance.GetProp("lea.detail.present.limit"));
        // The arrow and back buttons both lead to DESC_PANEL_MAIN; the close button and the
        // background both lead to DESC_PANEL_TIP.
        p2ArrowBtn.SetValueChangedDelegate(OnPressPanel2);
        p2BackBtn.SetValueChangedDelegate(OnPressPanel2);
        closeBtn.SetValueChangedDelegate(OnPressPanel1);
        bg.SetValueChangedDelegate(OnPressPanel1);
        // The root starts at x = 10000, and the first OnUpdate moves it to the origin.
        defaultMoverTran.localPosition = new Vector3(10000, 0, 0);
    }
    private void OnPressPanel2(IUIObject obj)
    {
        ShowPanel(DESC_PANEL_MAIN);
    }
    private void OnPressPanel1(IUIObject obj)
    {
        ShowPanel(DESC_PANEL_TIP);
    }
    private void PanelAniFunction(UIPanelBase panel, EZTransition transition)
    {
        // Transitions are matched by name; only "Bring In Forward" and "Dismiss Back" are acted
        // on.
        switch (transition.name)
        {
            case "Bring In Forward":
                StartCoroutine(DelayOnPanelCompleteBring(panel));
                break;
            case "Dismiss Back":
                PanelCompleteDismiss(panel);
                break;
        }
    }
    private IEnumerator DelayOnPanelCompleteBring(UIPanelBase panel)
    {
        // Waits one frame after a bring-in ends, then clears isShowing only if the panel is
        // contentPanel.
        yield return 0;
        if (panel == contentPanel)
        {
            isShowing = false;
        }
    }
    private void PanelCompleteDismiss(UIPanelBase panel)
    {
        // isShowing becomes true only when tipPanel finishes dismissing.
        if (panel == tipPanel)
        {
            isShowing = true;
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        leagueMapManager.OnCurrentLeagueUpdateAction -= OnUpdate;
    }
    #region api
    public void ShowPanel(int panelIndex)
    {
        switch (panelIndex)
        {
            case DESC_PANEL_MAIN:
                // The temporary delegate goes on tipPanel for the dismiss and on contentPanel for
                // the bring-in, so each direction updates isShowing from one panel.
                tipPanel.AddTempTransitionDelegate(PanelAniFunction);
                tipPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
                contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
                break;
            case DESC_PANEL_TIP:
                contentPanel.AddTempTransitionDelegate(PanelAniFunction);
                contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                tipPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                break;
        }
    }
    /// <summary>
    /// 设置自身界面事件
    /// </summary>
    public void InitSelf(LeagueMapManager leagueMapManager)
    {
        // Subscribes only while isInit is false, and the first OnUpdate sets it. The passed
        // manager's event is used here, while OnDestroy removes OnUpdate from the manager found in
        // Awake.
        if (!isInit)
        {
            leagueMapManager.OnCurrentLeagueUpdateAction += OnUpdate;
        }
    }
    public bool IsInit { get { return isInit; } }
    public bool IsShowing { get { return isShowing; } }
    public void OnUpdate(LeagueData leagueData)
    {
        leagueNameAtt.SetRightText(leagueData.Name);
        perNumAtt.SetRightText(leagueData.MemberNum + "/" + leagueData.MemberMax);
        leagueRankAtt.SetRightText(leagueData.Rank.ToString());
        leagueHonourAtt.SetRightText( leagueData.LeagueHonor.ToString());
        leagueLevelAtt.SetRightText(System.Convert.ToString(leagueData.LeagueLevel));
        // Additions are fractions shown as percentages, so a CropAddition of 0.5 displays "+50%".
        leagueResAtt.SetRightText("+" + leagueData.CropAddition * 100 + "%");
        leagueExploreExpAtt.SetRightText("+" + leagueData.ExpAddition * 100 + "%");
        leaguePresentLimitAtt.SetRightText(System.Convert.ToString(leagueData.PresentResLimit));
        // The first update chooses the starting state: the player's own league shows
        // DESC_PANEL_MAIN, and any other league shows DESC_PANEL_TIP.
        if (!isInit)
        {
            isInit = true;
            if (leagueMapManager.IsSelfLeague)
            {
                ShowPanel(DESC_PANEL_MAIN);
            }
            else
            {
                ShowPanel(DESC_PANEL_TIP);
            }
            defaultMoverTran.localPosition = Vector3.zero;
        }
    }
    #endregion
}
