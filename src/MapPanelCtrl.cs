/*
 * Holds one map page. Awake instantiates an area layout under it. Init places a city marker for
 * each city in the page list on the area child named "qeng_" plus the city's map index, then marks
 * the page as running. The cityInfoCtrls array stays parallel to cityList.ItemList, so an index
 * from GetCityInfoIndex also picks the matching marker. UpdateMapPanelCtrl keeps the list and the
 * markers in step when fresh city data arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapPanelCtrl : MonoBehaviour
{

    public GameObject areaPrefab;
    public GameObject cityPrefab;
    /// <summary>
    /// False until Init has run. MapManager reads it to decide whether this page still needs its
    /// data requested.
    /// </summary>
    public bool running;
    public PageList<CityInfo> cityList;
    CityInfoCtrl[] cityInfoCtrls;
    GameObject area;

    void Awake()
    {
        area = Instantiate(areaPrefab) as GameObject;
        area.transform.parent = this.transform;
    }

    void OnCityDetailClose(CityInfo info)
    {
        CityInfoCtrl selectItem = GetSelectItem();
        if (selectItem != null)
        {
            selectItem.SelectMe(false);
        }
    }

    public void UpdateMapPanelCtrl(CityInfo info)
    {
        CityInfo cityInfo;
        for(int i = 0; i < cityList.ItemList.Count; i++)
        {
            cityInfo = cityList.ItemList[i];
            if(info.Id == cityInfo.Id)
            {
                // Every entry with a matching id is replaced, both in the list and in the marker
                // at the same index.
                cityList.ItemList[i] = info;
                cityInfoCtrls[i].UpdateCityInfo(info);
            }
        }
    }

    public void Init(PageList<CityInfo> pageList)
    {
        cityList = pageList;
        cityInfoCtrls = new CityInfoCtrl[cityList.ItemList.Count];

        for (int i = 0; i < cityInfoCtrls.Length; i++)
        {
            // For example, a city with MapIndex 5 goes under the child "qeng_5". Its local
            // position is zeroed so it sits exactly on that spot.
            Transform pos = area.transform.FindChild("qeng_" + cityList.ItemList[i].MapIndex);
            GameObject cityObj = Instantiate(cityPrefab) as GameObject;
            cityObj.transform.parent = pos;
            cityObj.transform.localPosition = Vector3.zero;
            cityInfoCtrls[i] = cityObj.GetComponent<CityInfoCtrl>();
            cityInfoCtrls[i].InitCityInfo(cityList.ItemList[i], this);
        }

        running = true;
    }

    public CityInfoCtrl GetSelectItem()
    {
        foreach (CityInfoCtrl item in cityInfoCtrls)
        {
            if(item.IsSelect())
            {
                return item;
            }
        }
        return null;
    }

    public CityInfoCtrl IsCityInfoExist(long cid)
    {
        foreach (CityInfoCtrl citc in cityInfoCtrls)
        {
            if (citc.IsCityInfoExist(cid))
            {
                return citc;
            }
        }
        return null;
    }

    public CityInfoCtrl GetCityInfoCtrl(int index)
    {
        return cityInfoCtrls[index];    
    }

    public bool IsPanelCtrlAsCurrentNo()
    {
        // Compares against the page number from the data, so it is meaningful only after Init.
        return MapManager.Instance.GetCurrentMapPanelNo() == cityList.PageNo;
    }

    public int GetCityInfoIndex(long cid)
    {
        if (cityList == null)
            return -1;
        List<CityInfo> l = cityList.ItemList;
        for (int i = l.Count, j = 0; j < i; j++)
        {
            if (cid == l[j].Id)
                return j;
        }
        return -1;
    }
}
