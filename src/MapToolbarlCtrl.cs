/*
 * Switches scenes from the map toolbar: the city button loads scene 2 and the PvE button loads
 * scene 3, each by starting Util.LoadScene as a coroutine.
 */
using UnityEngine;

public class MapToolbarlCtrl : MonoBehaviour {

    public UIButton cityItem;
    public UIButton pveMapBtn;

	// Use this for initialization
	void Start () {
        cityItem.AddValueChangedDelegate(OnCityPress);
        pveMapBtn.AddValueChangedDelegate(OnPVEPress);
	}

    private void OnCityPress(IUIObject obj)
    {
        StartCoroutine(Util.LoadScene(2));
    }

    private void OnPVEPress(IUIObject obj)
    {
        StartCoroutine(Util.LoadScene(3));
    }
}
