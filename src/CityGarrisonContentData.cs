/*
 * Parses one garrison entry whose contents depend on its 'type'. The city info and the 'gaid' id
 * are always read. Type 2 adds a stationed-army block, type 3 adds a resource list and type 4 adds
 * both, while type 1 and any other value add nothing more. The army block is a
 * CityGarrisonArmysData, and the resource list holds one CityGarrisonResItemData per 'garres'
 * element.
 */
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

public class CityGarrisonContentData
{
    private long gaid;
    private int garrisonType; //:1
    private CityGarrisonCityInfoData cityInfoData;
    private CityGarrisonArmysData cityArmysData;
    private List<CityGarrisonResItemData> cityResourcesData;

    public CityGarrisonContentData() { 
        
    }

    /// <summary>
    /// On a fresh instance, CityArmysData stays null unless the type is 2 or 4, and
    /// CityResourcesData stays null unless it is 3 or 4, so readers must check GarrisonType or test
    /// for null before using them.
    /// </summary>
    public void LoadFromUJObject(UJObject param) {
        this.garrisonType = param.GetInt("type");

        cityInfoData = new CityGarrisonCityInfoData();
        this.gaid = param.GetLong("gaid");
        // Expects 'cityinfo' in every message type, because the child object is loaded without a
        // check.
        cityInfoData.LoadFromUJObject(param.GetUJObject("cityinfo"));

        switch (garrisonType) { 
            case 1:
                // 邮件都为1，防守全灭、防守胜利、阵亡通知
                break;
            case 2: 
                // 多个停驻部队
                cityArmysData = new CityGarrisonArmysData();
                cityArmysData.LoadFromUJObject(param.GetUJObject("gararmy"));
                break;
            case 3:
                // 多种资源
                UJArray resourceArray = param.GetUJArray("garres");
                cityResourcesData = new List<CityGarrisonResItemData>();
                // Logs the array size to the Unity console before parsing the array.
                Debug.Log("1garres arr size : " + resourceArray.Size());

                for (int i = 0; i < resourceArray.Size(); i++)
                {
                    CityGarrisonResItemData aaa = new CityGarrisonResItemData();
                    aaa.LoadFromUJObject(resourceArray.GetUJObject(i));
                    cityResourcesData.Add(aaa);
                }
                break;
            case 4:
                cityArmysData = new CityGarrisonArmysData();
                cityArmysData.LoadFromUJObject(param.GetUJObject("gararmy"));
                UJArray resArray = param.GetUJArray("garres");
                Debug.Log(" 2garres arr size : " + resArray.Size());
                cityResourcesData = new List<CityGarrisonResItemData>();
                for (int i = 0; i < resArray.Size(); i++)
                {
                    CityGarrisonResItemData aaa = new CityGarrisonResItemData();
                    aaa.LoadFromUJObject(resArray.GetUJObject(i));
                    cityResourcesData.Add(aaa);
                }
                break;
        }
    }
    public CityGarrisonArmysData CityArmysData { 
        get { return cityArmysData; }
        set { cityArmysData = value; }
    }
    public CityGarrisonCityInfoData CityInfoData { get { return cityInfoData; } }
    public List<CityGarrisonResItemData> CityResourcesData { get { return cityResourcesData; } }
    public long Gaid { get { return gaid; }}
    public int GarrisonType { get { return garrisonType; } }
}
