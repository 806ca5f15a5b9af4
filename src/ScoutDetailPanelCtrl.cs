/*
 * Shows the result of a scout: the target city's owner line, resource counts, army and defense
 * units, and the defending general's health. Init wires the close buttons and sets the static
 * titles. OpenSelf forwards to ReloadContent, which expects a ScoutContentData in args.Data,
 * refills every slot group and then shows the panel. Each slot group is a fixed array of
 * ScoutItemCompCtrl, filled by index from its data list. When the dismissal completes, the held
 * data is dropped.
 */
using System.Collections.Generic;

public class ScoutDetailPanelCtrl : AbstractBasePanelCtrl {

    public SpriteText picTitle;

    public SpriteText cityOwnerName;

    public SpriteText cityResTitle;

    public SpriteText cityArmyTitle;

    public ScoutItemCompCtrl[] resourceCompItemCtrls;

    public ScoutItemCompCtrl[] armyCompItemCtrls;

    public ScoutItemCompCtrl[] defCompItemCtrls;

    public GeneralMyIconCtrl genIconCtrl;

    public UnityEngine.Transform genBarHideFlag;

    public UIProgressBar genBar;

    public SpriteText lifeText;

    public UIButton closeBtn;

    public UIButton maskBtn;

    public SpriteText noDefArmyTitle;

    private ScoutContentData scoutContentData;

    protected override void Awake () {
        base.Awake ();
    }

    protected override UIPanelBase GetBasePanel () {
        // The animated panel is the first child's UIPanelBase, so the prefab's child order
        // matters.
        return transform.GetChild (0).GetComponent<UIPanelBase> ();
    }

    /// <summary>
    /// Puts the same handler on both the close and the mask button, so a caller can supply its own
    /// close behaviour.
    /// </summary>
    public void SetClosePressedDelegate (EZValueChangedDelegate del) {
        closeBtn.SetValueChangedDelegate (del);
        maskBtn.SetValueChangedDelegate (del);
    }

    private void OnClosedBtnPressed (IUIObject uiObj) {
        HidePanel ();
    }

    public override void Init () {
        base.Init ();
        SetClosePressedDelegate (OnClosedBtnPressed);
        OnPanelCompleteBring += OnPanelCompleteBring1;
        OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
        picTitle.Text = I18NManager.Instance.GetProp ("scout.detail.title");
        cityOwnerName.Text = string.Empty;
        cityResTitle.Text = I18NManager.Instance.GetProp ("scout.detail.res.title");
        cityArmyTitle.Text = I18NManager.Instance.GetProp ("scout.detail.army.title");
    }

    private void OnPanelCompleteBring1 () {
    }

    private void OnPanelCompleteDismiss1 () {
        scoutContentData = null;
    }

    public void OpenSelf (object sender, ChangeUIEventArgs args) {
        ReloadContent (sender, args);
    }

    /// <summary>
    /// Builds the args for one unit slot: the count as text in Name, a Vector2(64, 64) under "wh",
    /// and Util.GetUVByIndex of DisplayId under "pos". The defense list uses it too, since both
    /// lists hold ScoutArmyItemData.
    /// </summary>
    public ChangeUIEventArgs CreateArmyArgs (ScoutArmyItemData data) {
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Name = "" + data.Count;
        args.Attachment = new Dictionary<string, object> ();
        args.Attachment ["wh"] = new UnityEngine.Vector2 (64, 64);
        args.Attachment ["pos"] = Util.GetUVByIndex (data.DisplayId);
        return args;
    }

    /// <summary>
    /// Same layout as CreateArmyArgs, built from a resource entry.
    /// </summary>
    public ChangeUIEventArgs CreateResArgs (ScoutResourceItemData data) {
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Name = "" + data.Count;
        args.Attachment = new Dictionary<string, object> ();
        args.Attachment ["wh"] = new UnityEngine.Vector2 (64, 64);
        args.Attachment ["pos"] = Util.GetUVByIndex (data.DisplayId);
        return args;
    }

    public void ReloadContent (object sender, ChangeUIEventArgs args) {
        scoutContentData = args.Data as ScoutContentData;
        cityOwnerName.Text = string.Format (I18NManager.Instance.GetProp ("scout.detail.owner.city"),
            scoutContentData.CityName);

        // Sets the no-garrison notice here, but a non-empty army list below clears it again.
        if (!scoutContentData.ScoutDefData.HasGarrison ()) {
            noDefArmyTitle.Text = I18NManager.Instance.GetProp ("scout.detail.nodef.desc");
        } else {
            noDefArmyTitle.Text = string.Empty;
        }

        List<ScoutResourceItemData> resDatas = scoutContentData.ResDatas;

        // Slots with an index below the data count are unhidden and filled. The rest get null
        // args, which is the case where ScoutItemCompCtrl hides itself. With 5 slots and 3
        // resources, slots 0 to 2 show data and slots 3 and 4 hide. Data beyond the slot count is
        // not shown.
        if (resDatas.Count != 0) {
            for (int i = 0; i < resourceCompItemCtrls.Length; i++) {
                if (i < resDatas.Count) {
                    resourceCompItemCtrls [i].HideSelf (false);
                    resourceCompItemCtrls [i].FlushContent (this, CreateResArgs (resDatas [i]));
                } else {
                    resourceCompItemCtrls [i].FlushContent (this, null);
                }
            }
        } else {
            // An empty list hides every slot directly.
            for (int i = 0; i < resourceCompItemCtrls.Length; i++) {
                resourceCompItemCtrls [i].HideSelf (true);
            }
        }
        
        List<ScoutArmyItemData> armyDatas = scoutContentData.ScoutDefData.ArmyDatas;

        if (armyDatas.Count != 0) {
            noDefArmyTitle.Text = string.Empty;
            for (int i = 0; i < armyCompItemCtrls.Length; i++) {
                if (i < armyDatas.Count) {
                    armyCompItemCtrls [i].HideSelf (false);
                    armyCompItemCtrls [i].FlushContent (this, CreateArmyArgs (armyDatas [i]));
                } else {
                    armyCompItemCtrls [i].FlushContent (this, null);
                }
            }
        } else {
            for (int i = 0; i < armyCompItemCtrls.Length; i++) {
                armyCompItemCtrls [i].HideSelf (true);
            }
        }

        List<ScoutArmyItemData> defDatas = scoutContentData.ScoutDefData.DefDatas;

        // Defense entries follow the same fill-or-hide rule but never touch the no-garrison
        // notice.
        if (defDatas.Count != 0) {
            for (int i = 0; i < defCompItemCtrls.Length; i++) {
                if (i < defDatas.Count) {
                    defCompItemCtrls [i].HideSelf (false);
                    defCompItemCtrls [i].FlushContent (this, CreateArmyArgs (defDatas [i]));
                } else {
                    defCompItemCtrls [i].FlushContent (this, null);
                }
            }
        } else {
            for (int i = 0; i < defCompItemCtrls.Length; i++) {
                defCompItemCtrls [i].HideSelf (true);
            }
        }

        GeneralAttributeData generalInfo = scoutContentData.ScoutDefData.GenInfo;

        // Without a general, the icon is flushed with empty args, the bar row is hidden, the bar
        // is set to zero and the life text is cleared, so nothing from an earlier scout remains.
        if (generalInfo == null) {
            genIconCtrl.FlushContent (this, new ChangeUIEventArgs ());
            HideTransform (genBarHideFlag, true);
            genBar.Value = 0.0f;
            lifeText.Text = string.Empty;
        } else {
            HideTransform (genBarHideFlag, false);
            genIconCtrl.FlushContent (this, new ChangeUIEventArgs (generalInfo));
            // Float division: HpNow 300 of HpMax 1200 gives 0.25. An HpMax of 0 yields infinity or
            // NaN rather than an exception.
            genBar.Value = (float)generalInfo.HpNow / (float)generalInfo.HpMax;
            lifeText.Text = string.Format (I18NManager.Instance.GetProp ("scout.detail.army.life.format"),
                generalInfo.HpNow,
                generalInfo.HpMax);
        }

        ShowPanel ();
    }

    public override void HidePanel () {
        base.HidePanel ();
    }

    public override void ShowPanel () {
        base.ShowPanel ();
    }
}
