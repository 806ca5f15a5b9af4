/*
 * Detail panel for another player's city. It finds the search panel and detail holder in Init
 * rather than Awake, so Init must run before any hide. OpenSelf fills in the sign, the name with
 * its level, the player state and the lord, then shows the panel and returns OTHER. The scout,
 * expedition, close and mask buttons all end in HidePanel, which passes the current CityInfo to
 * the holder's onCityDetailClose callback. The scout and expedition buttons also hide the search
 * panel when it is showing.
 */
using UnityEngine;

public class OtherCityDetailCtrl : CityDetailCtrl {

    public UIPanel panel;

    public UIButton expBtn;

    public UIButton scoutBtn;

    public SpriteText nameText;

    public UIButton msgBtn;

    public AttributeCompCtrl cityStateCtrl;

    public AttributeCompCtrl pathfinderCtrl;

    public AttributeCompCtrl playerStateCtrl;

    public SpriteText signDesc;

    private MapSearchPanelCtrl mapSearchPanelCtrl;

    private MapCityDetailHolder mapCityDetailHolder;

    protected override void Awake () {
        base.Awake ();
       
    }

    public override void Init () {
        base.Init ();
        // These references stay null until this runs, and HidePanel and the button handlers
        // dereference them.
        mapSearchPanelCtrl = GameObject.FindObjectOfType (typeof (MapSearchPanelCtrl)) as MapSearchPanelCtrl;
        mapCityDetailHolder = GameObject.FindObjectOfType (typeof (MapCityDetailHolder)) as MapCityDetailHolder;
        scoutBtn.SetValueChangedDelegate (OnScoutBtnPressed);

        expBtn.SetValueChangedDelegate (OnShowExpPanel);
        msgBtn.SetValueChangedDelegate (OnSendMgs);

        closeBtn.SetValueChangedDelegate (OnPressedClosed);
        maskBtn.SetValueChangedDelegate (OnPressedClosed);

        cityStateCtrl.SetLeftText (I18NManager.Instance.GetProp ("pvp.city.detail.citystateleft"));
        pathfinderCtrl.SetLeftText (I18NManager.Instance.GetProp ("pvp.city.detail.pathfinderleft"));
        playerStateCtrl.SetLeftText (I18NManager.Instance.GetProp ("pvp.city.detail.playerstateleft"));
    }

    private void OnScoutBtnPressed (IUIObject uiObj) {
        HidePanel ();
        if (mapSearchPanelCtrl.IsShowing)
            mapSearchPanelCtrl.HidePanel ();
    }

    private void OnPressedClosed (IUIObject uiObj) {
        HidePanel ();
    }

    public override void HidePanel () {
        base.HidePanel ();
        if (mapCityDetailHolder.onCityDetailClose != null)
            mapCityDetailHolder.onCityDetailClose (cityInfo);
    }

    public override CityDetailCtrl.DETAIL_TYPE OpenSelf (CityInfo info) {
        cityInfo = info;
        signDesc.Text = info.PersonalMessage;
        nameText.Text = string.Format (I18NManager.Instance.GetProp ("pvp.city.detail.cityname"), info.Name, info.Level);
        // The state is appended to the key prefix, so State 2 reads
        // "pvp.city.detail.playerstate.2". The result is prefixed with the string form of
        // Color.black.
        playerStateCtrl.SetRightText (Color.black + I18NManager.Instance.GetProp ("pvp.city.detail.playerstate." + info.State));
        // An empty Lord shows the localized default text instead of a name.
        pathfinderCtrl.SetRightText (info.Lord.Length == 0 ? 
            I18NManager.Instance.GetProp ("pvp.city.detail.pathfinderdefault") : Color.black + info.Lord);
        ShowPanel ();
        return DETAIL_TYPE.OTHER;
    }

    public override CityDetailCtrl.DETAIL_TYPE GetDetailType () {
        return DETAIL_TYPE.OTHER;
    }

    protected override UIPanelBase GetBasePanel () {
        return panel;
    }

    private void OnShowExpPanel (IUIObject obj) {
        // Unlike the scout handler, this closes the search panel before hiding the detail panel.
        if (mapSearchPanelCtrl.IsShowing)
            mapSearchPanelCtrl.HidePanel ();
        HidePanel ();
    }

    private void OnSendMgs (IUIObject obj) {
    }

}
