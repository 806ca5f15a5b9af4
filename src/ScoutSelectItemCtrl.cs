/*
 * List row for one scout option, showing its description and jade cost.
 */
using UnityEngine;

public class ScoutSelectItemCtrl : AbstractCommonListItemCtrl {

    public SpriteText jadeCount;

    public SpriteText desc;

    public UIButton backgroundBtn;

    public UIButton scoutIconBtn;

    public UIButton inkMarkBtn;

    private ScoutSelectData scoutSelectData;

    private EZValueChangedDelegate pressedHolder;

    protected override void Init (object sender, ChangeUIEventArgs args) {
        pressedHolder = args.SendDelegate as EZValueChangedDelegate;
        scoutSelectData = args.Data as ScoutSelectData;
        // All three buttons share the panel's handler and carry the same ScoutSelectData, so the
        // handler can read the option from whichever button was pressed.
        backgroundBtn.SetValueChangedDelegate (pressedHolder);
        inkMarkBtn.SetValueChangedDelegate (pressedHolder);
        scoutIconBtn.SetValueChangedDelegate (pressedHolder);
        scoutIconBtn.Data = backgroundBtn.Data = inkMarkBtn.Data = scoutSelectData;
    }

    protected override void UpdateItem (object sender, ChangeUIEventArgs args) {
    	scoutSelectData = args.Data as ScoutSelectData;
        // Prefixing with "" turns the values into strings, and a null Desc becomes empty.
        desc.Text = "" + scoutSelectData.Desc;
        jadeCount.Text = "" + scoutSelectData.CostJade;
    }

    public override void OnAppendToList (UIScrollList scrollList, int index) {
        base.OnAppendToList (scrollList, index);
    }

}
