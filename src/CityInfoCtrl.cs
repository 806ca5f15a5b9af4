/*
 * Drives one city marker on the map. MapPanelCtrl calls InitCityInfo once to build a billboard
 * icon showing the city's name and avatar. Presses on the marker's 3D button and on the icon's
 * button both go to OnPressCity, which asks MapManager for fresh data for that city id. When the
 * reply arrives, MapManager may call OpenWithCityDetailCtrl, which lights the round light and
 * hands this marker to the detail holder. The light's renderer state also serves as the selection
 * flag.
 */
using UnityEngine;

public class CityInfoCtrl : MonoBehaviour
{

    public GameObject iconPrefab;
    public GameObject roundLight;
    public GameObject txSelf;
    public GameObject pivot;

    CityInfo cityInfo;
    /// <summary>
    /// Guards InitCityInfo. Later calls only replace the stored info and panel, so the icon and its
    /// button hookup are built a single time.
    /// </summary>
    bool inited;

    MapPanelCtrl mapPanelCtrl;
    MapCityDetailHolder mapCityDetailHolder;

    void Awake()
    {
        mapCityDetailHolder = (MapCityDetailHolder)FindObjectOfType(typeof(MapCityDetailHolder));
    }

	// Use this for initialization
	void Start ()
    {
        UIButton3D uiButton3D = GetComponent<UIButton3D>();
        uiButton3D.SetValueChangedDelegate(OnPressCity);
	}

    public void UpdateCityInfo(CityInfo cityInfo)
    {
        this.cityInfo = cityInfo;
    }

    public void InitCityInfo(CityInfo info, MapPanelCtrl mapPanelCtrl)
    {
        cityInfo = info;
        this.mapPanelCtrl = mapPanelCtrl;

		if (!inited) {
			GameObject icon = Instantiate(iconPrefab) as GameObject;
			(icon.transform.Find("name").GetComponent<SpriteText>()).Text = cityInfo.Name;

			SimpleSprite futureIconPick = (icon.transform.Find("icon").GetComponent<SimpleSprite>());
			// Avatar textures load from Resources by "avatar/icon_" plus the avatar value; for
			// example, avatar 3 loads "avatar/icon_3".
			Texture2D tex = (Texture2D)Resources.Load("avatar/icon_" + info.avatar);
			futureIconPick.renderer.material.mainTexture = tex;
			futureIconPick.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
			icon.GetComponent<BillboardCtrl>().Init(pivot.transform, new Vector3(0, 3, 0));

			icon.transform.parent = this.transform;
			icon.GetComponent<UIButton>().SetValueChangedDelegate(OnPressCity);

			// The self marker is shown only during the first initialisation, for a city that
			// belongs to the player.
			if (cityInfo.IsPlayerSelf()) {
				txSelf.renderer.enabled = true;
			}

			inited = true;
		}
    }

    public void OnPressCity(IUIObject obj)
    {
        Debug.Log("cityInfo.Id : " + cityInfo.Id);
        MapManager.Instance.SendLoadUpdateCityInfo(cityInfo.Id);
    }

    public void OpenWithCityDetailCtrl()
    {
        SelectMe(true);
        mapCityDetailHolder.OpenWith(cityInfo, this, OnCityDetailClosed);
    }

    public void OnCityDetailClosed(CityInfo info)
    {
    }

    /// <summary>
    /// Compares only the stored id. cityInfo must already be set by InitCityInfo or UpdateCityInfo.
    /// </summary>
    public bool IsCityInfoExist(long cid)
    {
        return cityInfo.Id == cid;
    }

    public void SelectMe(bool isSelect)
    {
        roundLight.renderer.enabled = isSelect;
    }

    public bool IsSelect()
    {
        return roundLight.renderer.enabled;
    }
}
