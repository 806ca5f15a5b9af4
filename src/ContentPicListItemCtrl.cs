/*
 * A list item that forwards its init event to a child picture component, found among its children
 * when not assigned; updates are ignored.
 */
using SelveLix.Data;

using UnityEngine;

public class ContentPicListItemCtrl : AbstractCommonListItemCtrl
{
    public ContentPicCompCtrl picCtrl;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        if (picCtrl == null)
        {
            picCtrl = GetComponentInChildren<ContentPicCompCtrl>();
        }
        picCtrl.FlushContent(sender, args);
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {

    }
}
