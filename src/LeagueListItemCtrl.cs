/*
 * One row of the league list. UpdateItem binds a LeagueData, shows its id, member count, name and
 * full marker, and attaches the list's press delegate to the background radio button, whose Data
 * points back to this row. NeedUpdateItem refreshes only the id, count and marker. SetSelect
 * changes the selection either with or without that delegate attached.
 */
using UnityEngine;
using System;

/// <summary>
/// 同盟列表选项
/// </summary>
public class LeagueListItemCtrl : AbstractCommonListItemCtrl
{
    public UIRadioBtn bgBtn;
    public UIStateToggleBtn fullIconBtn;
    private LeagueData league;
    public SpriteText fameAtt;
    public SpriteText memberAtt;
    public SpriteText leagueName;
    private EZValueChangedDelegate pressDelegate;
    public LeagueData League { get { return league; } }
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        league = args.Data as LeagueData;
        bgBtn.Data = this;
        // The delegate from SendDelegate is kept so SetSelect can detach and reattach the same
        // instance.
        pressDelegate = args.SendDelegate as EZValueChangedDelegate;
        bgBtn.SetValueChangedDelegate(pressDelegate);
        fameAtt.Text = string.Format(I18NManager.Instance.GetProp("lea.lealist.item.id"),System.Convert.ToString(league.Id));
        memberAtt.Text = string.Format(I18NManager.Instance.GetProp("lea.lealist.item.member"),league.MemberNum,league.MemberMax);
        leagueName.Text = "[#000000]" + league.Name;
        // The full icon is hidden unless IsFull returns true.
        HideTransform(fullIconBtn.transform, !league.IsFull());
    }
    /// <summary>
    /// 不需要部分内容
    /// </summary>
    public void NeedUpdateItem(object sender, ChangeUIEventArgs args)
    {
        league = args.Data as LeagueData;
        fameAtt.Text = string.Format(I18NManager.Instance.GetProp("lea.lealist.item.id"),System.Convert.ToString(league.Id));
        memberAtt.Text = string.Format(I18NManager.Instance.GetProp("lea.lealist.item.member"),league.MemberNum, league.MemberMax);
        HideTransform(fullIconBtn.transform, !league.IsFull());
    }
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        
    }
    public bool CheckSelected()
    {
        return bgBtn.Value;
    }
    public void SetSelect(bool isSelect,bool force)
    {
        if (force)
        {
            // With force, the delegate is removed while Value changes, so this selection does not
            // reach the list's press handler through it. Without force, the delegate stays
            // attached.
            bgBtn.RemoveValueChangedDelegate(pressDelegate);
            bgBtn.Value = isSelect;
            bgBtn.SetValueChangedDelegate(pressDelegate);
        }
        else
        {
            bgBtn.Value = isSelect;
        }
    }

}
