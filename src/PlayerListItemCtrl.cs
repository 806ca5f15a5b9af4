/*
 * Wraps a list item and forwards each update's sender and args unchanged to its
 * PlayerItemCompCtrl, which does all the drawing.
 */
using UnityEngine;


public class PlayerListItemCtrl : AbstractCommonListItemCtrl
{
    public PlayerItemCompCtrl playerItemCompCtrl;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        playerItemCompCtrl.FlushContent(sender, args);
    }

    public override void OnAppendToList(UIScrollList scrollList, int index)
    {
        base.OnAppendToList(scrollList, index);
    }
}
