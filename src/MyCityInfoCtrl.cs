/*
 * City marker on the map that shows the city's name and its first letter, and opens an info panel
 * when its own UIButton is pressed. UpdateCityInfo stores the CityInfo that the press handler
 * later reads, so it must run before the first press.
 */
using UnityEngine;

public class MyCityInfoCtrl : MonoBehaviour {

    public UIButton flagBtn;

    public SpriteText cityName;

    public GameObject infoPanel;

    public UIButton cityBtn;

    public UIButton editSignBtn;

    public UIButton editFlagBtn;

    public SpriteText infoTitle;

    private CityInfo cityInfo;

    void Start () {
        // The info panel starts hidden; OnCityPress shows it and ClosePanel hides it.
        infoPanel.SetActiveRecursively (false);
        UIButton btnC = GetComponent<UIButton> ();
        btnC.AddValueChangedDelegate (OnCityPress);
        cityBtn.AddValueChangedDelegate (OnEntryCity);
        editSignBtn.AddValueChangedDelegate (OnEditSiginPanel);
        editFlagBtn.AddValueChangedDelegate (OnEditFlagPanel);
    }


#region  event handlers

    private void OnCityPress (IUIObject obj) {
        UpdateInfoPanel ();
        infoPanel.SetActiveRecursively (true);
    }

    /// <summary>
    /// Ignores every pointer event except PRESS; a press with no target object closes the panel.
    /// </summary>
    private void OnCloseInfoPanel (POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.PRESS)
            return;
        if (ptr.targetObj == null) {
            ClosePanel ();
        }
        if (ptr.targetObj is Component && ((Component)ptr.targetObj).transform.IsChildOf (transform))
            return;
    }

    private void ClosePanel () {
        infoPanel.SetActiveRecursively (false);
    }

    private void OnEntryCity (IUIObject obj) {
    }

    private void OnEditSiginPanel (IUIObject obj) {
    }

    private void OnEditFlagPanel (IUIObject obj) {
    }

#endregion

    private void UpdateInfoPanel () {
        infoTitle.Text = cityInfo.Name;
    }

    public void UpdateCityInfo (CityInfo info) {
        cityInfo = info;
        cityName.Text = cityInfo.Name;
        // Takes the first character, so an empty Name throws ArgumentOutOfRangeException.
        flagBtn.spriteText.Text = cityInfo.Name.Substring (0, 1);
    }
}
