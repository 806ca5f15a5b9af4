/*
 * One row of the opposing-league list, used by LeagueOpposeTabCtrl. UpdateContent stores the row
 * data, resets the toggle to unselected and hooks it to the delegate from args.SendDelegate, with
 * the row itself as the toggle's Data, so the tab can tell which row was clicked. SetSelect moves
 * the toggle and rewrites all six texts. IsSelect reads the toggle state, which the tab uses to
 * find the current selection.
 */
using System;
using UnityEngine;

/// <summary>
/// 排行条目控制器
/// </summary>
public class LeaugeOpposeCompCtrl : AbstractCompCtrl
{
    public SpriteText nameText;

    public SpriteText idText;

    public SpriteText batText;

    public SpriteText winText;

    public SpriteText loseText;

    public SpriteText absWinText;

    public CustomUIToggle selectMask; // 选中状态

    /// <summary>
    /// Toggle state numbers; IsSelect compares StateNum with ST_SELECT.
    /// </summary>
    public const int ST_UNSELECT = 0;

    public const int ST_SELECT = 1;

    private EZValueChangedDelegate OnSelectmaskPressed;

    private LeagueOpposeListItemData rankItemData;

    public LeagueOpposeListItemData RankItemData
    {
        get { return rankItemData; }
    }

    #region 生命周期

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region 刷新列表项

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        rankItemData = args.Data as LeagueOpposeListItemData;

        OnSelectmaskPressed = args.SendDelegate as EZValueChangedDelegate;
        // No texts are written here; they stay empty or stale until SetSelect runs, which the tab
        // does for item 0 right after building the page.
        selectMask.SetToggleState(ST_UNSELECT, true);
        selectMask.Data = this;
        selectMask.SetValueChangedDelegate(OnSelectmaskPressed);
    }

    #endregion

    // 设置显示文本
    private void SetText(bool isSelect)
    {
        // Selected rows prefix each value with the [#000000] color tag; unselected rows show plain
        // values through Convert.ToString.
        if (isSelect)
        {
            nameText.Text = "[#000000]" + rankItemData.LeagueName;
            idText.Text = "[#000000]" + rankItemData.LeagueId;
            batText.Text = "[#000000]" + rankItemData.BattleCount;
            winText.Text = "[#000000]" + rankItemData.WinCount;
            loseText.Text = "[#000000]" + rankItemData.LoseCount;
            absWinText.Text = "[#000000]" + rankItemData.AbsWinCount;
        }
        else
        {
            nameText.Text = rankItemData.LeagueName;
            idText.Text = Convert.ToString(rankItemData.LeagueId);
            batText.Text = Convert.ToString(rankItemData.BattleCount);
            winText.Text = Convert.ToString(rankItemData.WinCount);
            loseText.Text = Convert.ToString(rankItemData.LoseCount);
            absWinText.Text = Convert.ToString(rankItemData.AbsWinCount);
        }
    }

    /// <summary>
    /// force is passed straight to the toggle; the texts are rewritten on every call regardless of
    /// the previous state.
    /// </summary>
    public void SetSelect(bool needSelect, bool force)
    {
        selectMask.SetToggleState((needSelect ? ST_SELECT : ST_UNSELECT), force);
        SetText(needSelect);
    }

    public bool IsSelect()
    {
        return (selectMask.StateNum == ST_SELECT);
    }
}
