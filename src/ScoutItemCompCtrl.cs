/*
 * One slot in the scout detail panel; it passes its args to an icon-and-content child or hides
 * itself.
 */
using UnityEngine;

public class ScoutItemCompCtrl : AbstractCompCtrl {

    public IconAndContentCompCtrl iconAndContentCompCtrl;

    private bool IsHideSelf () {
        return IsHideTransform (transform);
    }

    public void HideSelf (bool hf) {
        HideTransform (transform, hf);
    }

    protected override void Awake () {
        base.Awake ();
    }

    protected override void Init () {
        base.Init ();
    }

    protected override void LoadContent (object sender, ChangeUIEventArgs args) {

    }

    protected override void UpdateContent (object sender, ChangeUIEventArgs args) {
        // Null args mean the slot has no entry, so it is hidden rather than cleared.
        if (args == null) {
            HideSelf (true);
            return;
        }
        iconAndContentCompCtrl.FlushContent (sender, args);
    }

}
