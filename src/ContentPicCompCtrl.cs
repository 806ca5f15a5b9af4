/*
 * Keeps a single label showing the name carried by update events; LoadContent leaves the label
 * unchanged.
 */
using UnityEngine;

public class ContentPicCompCtrl : AbstractCompCtrl
{
    public SpriteText labelText;

    protected override void Awake()
    {
        base.Awake();
        // Falls back to the first SpriteText among the children when none was assigned.
        if (labelText == null)
        {
            labelText = GetComponentInChildren<SpriteText>();
        }
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        labelText.Text = args.Name;
    }

    public void ClearContent()
    {
        labelText.Text = string.Empty;
    }
}
