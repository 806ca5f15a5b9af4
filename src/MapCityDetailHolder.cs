/*
 * Opens the city detail view for a chosen city. It uses the own-city controller when the city
 * belongs to the player and the other-city controller otherwise. It refuses to open while either
 * controller is showing. The three-argument OpenWith also records the pressed marker and an
 * outside close callback. OnCityDetailClose, exposed through onCityDetailClose, clears that
 * marker's highlight, fires the callback once and resets all stored state.
 */
using UnityEngine;

public class MapCityDetailHolder : MonoBehaviour {

    public delegate void CityDetailCloseDelegate(CityInfo info);

    public CityDetailCloseDelegate onCityDetailClose;
    public CityDetailCloseDelegate onOutSideCityDetailClose;

    CityInfo cityInfo;
    
    OtherCityDetailCtrl otherCityDetailCtrl;
    MyCityDetailCtrl myCityDetailCtrl;

    CityDetailCtrl currentCityDetailCtrl;
    CityInfoCtrl selectCityInfoCtrl;

    void Awake()
    {
    }

    void Start()
    {
        onCityDetailClose = OnCityDetailClose;

        myCityDetailCtrl = (MyCityDetailCtrl)FindObjectOfType(typeof(MyCityDetailCtrl));
        otherCityDetailCtrl = (OtherCityDetailCtrl)FindObjectOfType(typeof(OtherCityDetailCtrl));
    }

    public void OpenWith(CityInfo cityInfo)
    {
        if (CheckIsOpen())
        {
            return;
        }
        currentCityDetailCtrl = (cityInfo.IsPlayerSelf()) ? myCityDetailCtrl : otherCityDetailCtrl;
        this.cityInfo = cityInfo;
        // Cleared here so that a later close does not unhighlight a marker recorded by an earlier
        // open.
        selectCityInfoCtrl = null;
        currentCityDetailCtrl.OpenSelf(cityInfo);
    }

    public bool CheckIsOpen()
    {
        return myCityDetailCtrl.IsShowing || otherCityDetailCtrl.IsShowing;
    }

    public void OpenWith(CityInfo cityInfo, CityInfoCtrl selectCityInfoCtrl, CityDetailCloseDelegate del)
    {
        if (CheckIsOpen())
        {
            return;
        }
        this.cityInfo = cityInfo;
        currentCityDetailCtrl = (cityInfo.IsPlayerSelf()) ? myCityDetailCtrl : otherCityDetailCtrl;
        this.selectCityInfoCtrl = selectCityInfoCtrl;
        SetCloseDelegate(del);
        currentCityDetailCtrl.OpenSelf(cityInfo);
    }

    public void SetCloseDelegate(CityDetailCloseDelegate del)
    {
        this.onOutSideCityDetailClose = del;
    }

    public void OnCityDetailClose(CityInfo info)
    {
        if (selectCityInfoCtrl != null)
        {
            selectCityInfoCtrl.SelectMe(false);
        }
        if (onOutSideCityDetailClose != null)
        {
            onOutSideCityDetailClose(info);
            // Cleared after firing, so each callback passed to OpenWith runs at most once.
            onOutSideCityDetailClose = null;
        }
        cityInfo = null;
        currentCityDetailCtrl = null;
        selectCityInfoCtrl = null;
    }
}
