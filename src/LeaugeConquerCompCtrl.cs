/*
 * One row of the league conquer ranking list. UpdateContent stores the row data, resets the toggle
 * to unselected and hooks it to the delegate from args.SendDelegate, with the row itself as the
 * toggle's Data. SetSelect moves the toggle and rewrites all four texts, black-tagged when
 * selected and plain otherwise. IsSelect reads the toggle state back.
 */
using System;
using UnityEngine;

/// <summary>
/// 排行条目控制器
/// </summary>
public class LeaugeConquerCompCtrl : AbstractCompCtrl
{
    public SpriteText nameText;

    public SpriteText idText;

    public SpriteText conquerValueText;

    public SpriteText fameText;

    public CustomUIToggle selectMask; // 选中状态

    /// <summary>
    /// Toggle state numbers; IsSelect compares StateNum with ST_SELECT.
    /// </summary>
    public const int ST_UNSELECT = 0;

    public const int ST_SELECT = 1;

    private EZValueChangedDelegate OnSelectmaskPressed;

    private LeagueConquerListItemData rankItemData;

    public LeagueConquerListItemData RankItemData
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
        rankItemData = args.Data as LeagueConquerListItemData;

        OnSelectmaskPressed = args.SendDelegate as EZValueChangedDelegate;
        // No texts are written here, so they keep their old values until SetSelect runs.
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
            conquerValueText.Text = "[#000000]" + rankItemData.ConquerValue;
            fameText.Text = "[#000000]" + rankItemData.Honor;
        }
        else
        {
            nameText.Text = rankItemData.LeagueName;
            idText.Text = Convert.ToString(rankItemData.LeagueId);
            conquerValueText.Text = Convert.ToString(rankItemData.ConquerValue);
            fameText.Text = Convert.ToString(rankItemData.Honor);
        }
    }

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
