/*
 * When the toolbar's search button is pressed, requests nearby lords for the player's city,
 * ignoring presses while the search panel is mid-transition. The panel opens itself once the reply
 * arrives.
 */
using UnityEngine;

public class MapSearchToolbarCtrl : MonoBehaviour
{
    public UIButton searchBtn;
    private MapSearchPanelCtrl mapSearchPanelCtrl;

    void Awake()
    {
        mapSearchPanelCtrl = (MapSearchPanelCtrl)FindObjectOfType(typeof(MapSearchPanelCtrl));
    }

    // Use this for initialization
    void Start()
    {
        searchBtn.SetValueChangedDelegate(OnSearchBtnPressed);
    }

    private void OnSearchBtnPressed(IUIObject obj)
    {
        if (mapSearchPanelCtrl.StartAnyTransition)
        {
            return;
        }
        mapSearchPanelCtrl.SendLoadNearAtt(UserManager.Instance.playerInfo.CityId);
    }
}
