/*
 * Detail panel for the player's own city on the map. Awake finds the scene's search panel and
 * detail holder. Init wires the city, close and mask buttons and sets the labels. OpenSelf fills
 * in the name, level, sign and lord text, then shows the panel. Each hide, whether from the close,
 * mask or city button, passes the shown CityInfo to the holder's onCityDetailClose callback.
 */
using UnityEngine;

public class MyCityDetailCtrl : CityDetailCtrl {
    public UIButton cityBtn;

    public UIButton editSignBtn;

    public UIButton editFlagBtn;

    public SpriteText infoTitle;

    public AttributeCompCtrl cityStateCtrl;

    public AttributeCompCtrl pathfinderCtrl;

    public SpriteText signDesc;

    public UIPanel panel;

    private MapSearchPanelCtrl mapSearchPanelCtrl;

    private MapCityDetailHolder mapCityDetailHolder;

    protected override void Awake () {
        base.Awake ();
        // Both lookups run once here. HidePanel and OnPressCity use them without null checks, so
        // the scene must contain both objects.
        mapSearchPanelCtrl = GameObject.FindObjectOfType (typeof (MapSearchPanelCtrl)) as MapSearchPanelCtrl;
        mapCityDetailHolder = GameObject.FindObjectOfType (typeof (MapCityDetailHolder)) as MapCityDetailHolder;
    }

    protected override UIPanelBase GetBasePanel () {
        return panel;
    }

    public override void Init () {
        cityBtn.SetValueChangedDelegate (OnPressCity); 
        closeBtn.SetValueChangedDelegate (OnPressedClosed);
        maskBtn.SetValueChangedDelegate (OnPressedClosed);

        cityStateCtrl.SetLeftText (I18NManager.Instance.GetProp ("pvp.city.detail.citystateleft"));
        pathfinderCtrl.SetLeftText (I18NManager.Instance.GetProp ("pvp.city.detail.pathfinderleft"));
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
        // The localized pattern gets the name as argument 0 and the level as argument 1.
        infoTitle.Text = string.Format (I18NManager.Instance.GetProp ("pvp.city.detail.cityname"), info.Name, info.Level);
        signDesc.Text = info.PersonalMessage;
        // An empty Lord falls back to the localized default text. Otherwise the name is prefixed
        // with the string form of Color.black.
        pathfinderCtrl.SetRightText (info.Lord.Length == 0 ? 
            I18NManager.Instance.GetProp ("pvp.city.detail.pathfinderdefault") : Color.black + info.Lord);
        ShowPanel ();
        return DETAIL_TYPE.MINE;
    }

    public override CityDetailCtrl.DETAIL_TYPE GetDetailType () {
        return DETAIL_TYPE.MINE;
    }

    private void OnPressCity (IUIObject obj) {
        // Hiding first fires onCityDetailClose. The search panel is then closed if it is showing,
        // and only after that does the scene-load coroutine start.
        HidePanel ();
        if (mapSearchPanelCtrl.IsShowing)
            mapSearchPanelCtrl.HidePanel ();
        StartCoroutine (Util.LoadScene (2));
    }

}
