/*
 * Runs the paged world map. At Start it requests the page that holds the player's city. As replies
 * to command 701 arrive, it builds MapPanelCtrl pages 60 units apart and fills them with cities.
 * Horizontal drags past a threshold step curPanel and slide the camera pivot by one page.
 * AutoMapSide keeps the current page and both neighbours created and requests data for pages not
 * yet filled. Command 704 fetches one city's latest data, patches it into the loaded panel that
 * holds it, and opens the detail view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class MapManager : MonoBehaviour
{
    static MapManager mInstance;
    public static MapManager Instance { get { return mInstance; } }

    #region delegate
    public delegate void LoadMapDelegate(PageList<CityInfo> pageList);
    public delegate void SubmitExpArmyDelegate(long battleId);
    #endregion

    public Transform camPivot;
    public GameObject panelPrefab;
    public GameObject expPanelPrefab;
    public SpriteText areaTitle;
    public SpriteText pageTitle;

    /// <summary>
    /// dragged blocks further page moves until the camera animation ends. next holds the direction
    /// of the last move.
    /// </summary>
    bool dragged = false, next;
    Vector3 camMoveDest;

    float dragThreshold = 15f;

    /// <summary>
    /// selfPanel is the page holding the player's city, and it anchors where every panel is placed.
    /// </summary>
    int curPanel, totalPanels, selfPanel;
    /// <summary>
    /// Set once the first page reply is handled. Before that, a 701 reply sets up the initial page;
    /// after it, a reply fills an existing panel.
    /// </summary>
    bool running = false;
    Vector3 origCamPos;

    Dictionary<int, MapPanelCtrl> panels;

    NetClient client;
    MapCityDetailHolder mapCityDetailHolder;

    public LoadMapDelegate OnLoadMap;

    int count;

    void Start()
    {
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);

        OnLoadMap += OnMapPanelLoaded;
        UIManager.instance.AddMouseTouchPtrListener(DetectDrag);
        Instantiate(expPanelPrefab);

        panels = new Dictionary<int, MapPanelCtrl>();
        origCamPos = camPivot.position;
        // Area id -1 together with the player's city id asks for the page that contains that city.
        LoadMap(-1, UserManager.Instance.playerInfo.CityId);
    }

    void Awake()
    {
        mInstance = this;
        mapCityDetailHolder = (MapCityDetailHolder)FindObjectOfType(typeof(MapCityDetailHolder));
    }

    void Init()
    {
        LevelLoadCtrl.Instance.HidePanel();
        running = true;
    }

    void DetectDrag(POINTER_INFO ptr)
    {
        RaycastHit hit;
        // Only raycast hits on physics layer 12 count as map drags.
        int mask = 1 << 12;
        if (Physics.Raycast(ptr.ray, out hit, Mathf.Infinity, mask))
        {
            switch (ptr.evt)
            {
                case POINTER_INFO.INPUT_EVENT.DRAG:
                    DoDrag(ptr);
                    break;
                case POINTER_INFO.INPUT_EVENT.RELEASE:
                case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                    break;
            }
        }
    }

    void DoDrag(POINTER_INFO ptr)
    {
        if (!ptr.active || dragged) return;
        // origPos minus devicePos is positive when the pointer moved left. For example, moving
        // from x 200 to 180 gives 20, which exceeds the 15 threshold, so the map advances. A
        // rightward move of the same size goes back.
        if (ptr.origPos.x - ptr.devicePos.x > dragThreshold)
        {
            MoveNext();
        }
        if (ptr.origPos.x - ptr.devicePos.x < -dragThreshold)
        {
            MovePrev();
        }
    }

    void MoveNext()
    {
        // Stops at the page count reported by the server; MovePrev likewise stops at page 1.
        if (curPanel >= totalPanels) return;

        dragged = true;
        next = true;
        curPanel++;
        AutoMapSide();
        ForwordCamera();
        OnFocus();
    }

    void MovePrev()
    {
        if (curPanel <= 1) return;

        dragged = true;
        next = false;
        curPanel--;
        AutoMapSide();
        ForwordCamera();
        OnFocus();
    }

    void AutoMapSide()
    {
        // A page met for the first time only gets an empty panel in this call. It is requested on
        // a later call that finds it still not running. Neighbours outside 1..totalPanels are
        // still created, but they are never requested.
        if (!panels.ContainsKey(curPanel))
        {
            panels.Add(curPanel, createPanel(curPanel));
        }
        else if (!panels[curPanel].running)
        {
            LoadMap(curPanel, UserManager.Instance.playerInfo.CityId);
        }

        int nextP = curPanel + 1;
        if (!panels.ContainsKey(nextP))
        {
            panels.Add(nextP, createPanel(nextP));
        }
        else if (!panels[nextP].running && nextP <= totalPanels)
        {
            LoadMap(nextP, UserManager.Instance.playerInfo.CityId);
        }

        int prevP = curPanel - 1;
        if (!panels.ContainsKey(prevP))
        {
            panels.Add(prevP, createPanel(prevP));
        }
        else if (!panels[prevP].running && prevP >= 1)
        {
            LoadMap(prevP, UserManager.Instance.playerInfo.CityId);
        }
    }

    void ForwordCamera()
    {
        Vector3 dest = camPivot.position;
        // Each page step moves the camera pivot 60 units along x, the same spacing createPanel
        // uses between pages.
        dest.x += 60 * (next ? 1 : -1);
        camMoveDest = dest;
        AnimatePosition.Do(camPivot.gameObject, EZAnimation.ANIM_MODE.By, dest - camPivot.position, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialInOut), 1, 0, null, FinishMove);
    }

    protected void FinishMove(EZAnimation anim)
    {
        // Snaps to the recorded destination when the animation finishes, then allows the next
        // drag.
        camPivot.localPosition = camMoveDest;
        dragged = false;
    }

    private void OnMapPanelLoaded(PageList<CityInfo> pageList)
    {
        Debug.Log(" rsp num: " + pageList.PageNo);
        totalPanels = pageList.PageCount;
        // The first reply fixes both selfPanel and curPanel to the player's page. Later replies
        // fill the panel already created for their page number.
        if (!running)
        {
            selfPanel = pageList.PageNo;
            curPanel = selfPanel;
            panels.Add(curPanel, createPanel(curPanel));
            panels[curPanel].Init(pageList);
            AutoMapSide();
            Init();
        }
        else
        {
            // Requires that AutoMapSide already created a panel under this page number.
            panels[pageList.PageNo].Init(pageList);
        }
        OnFocus();
    }

    void OnFocus()
    {
        // Titles update only once the page's data has arrived. OnMapPanelLoaded calls OnFocus
        // again when that data comes in.
        MapPanelCtrl ctrl = panels[curPanel];
        if (ctrl.running)
        {
            areaTitle.Text = Convert.ToString(ctrl.cityList.Attr["areaname"]);
            pageTitle.Text = string.Format("{0}/{1}", ctrl.cityList.PageNo, ctrl.cityList.PageCount);
        }
        else
        {
            Debug.Log(" waiting for focus");
        }
    }

    MapPanelCtrl createPanel(int pageNo)
    {
        GameObject panelObj = Instantiate(panelPrefab) as GameObject;
        // The offset is Vector3.left times 60 times (pageNo minus selfPanel), passed through the
        // new instance's transform. For example, with selfPanel 4, page 6 sits 120 units along its
        // local left.
        Vector3 pos = panelObj.transform.TransformPoint(Vector3.left * 60f * (pageNo - selfPanel));
        panelObj.transform.position = pos;
        panelObj.name = "panel-" + pageNo;
        return panelObj.GetComponent<MapPanelCtrl>();
    }

    public void LoadMap(int areaId, long cid)
    {
        UJObject data = UJObject.NewInstance();
        data.PutLong("disid", areaId);
        data.PutLong("cid", cid);
        client.SendRequest(701, data, false);
    }

    void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class MapManager.cmd:" + cmd);
            return;
        }

        if (cmd == 701)
        {
            LoadMap_Itnl(param);
        }
        else if (cmd == 704)
        {
            LoadUpdateCityInfo(param);
        }
    }

    public void SendLoadUpdateCityInfo(long otherCid)
    {
        UJObject data = UJObject.NewInstance();
        data.PutLong("cid", otherCid);
        client.SendRequest(704, data);
    }
 
    void LoadUpdateCityInfo(UJObject param)
    {
        int state = param.GetInt("state");
        // Any state other than 1 only logs the server message; no detail view opens.
        if (state != 1)
        {
            Debug.LogWarning("LoadUpdateCityInfo : " + param.GetUtfString("msg"));
            return;
        }
        CityInfo info = new CityInfo();
        info.LoadFromUJObject(param);
        int panelIndex, cityInfoIndex;
        FindCityInfoIndexInAllPanels(info.Id, out panelIndex, out cityInfoIndex);
        // If the city is on a loaded panel, that panel's copy is replaced first. The marker route,
        // which also highlights the marker, is taken only when that panel is the one in view.
        // Otherwise the view opens without a marker.
        if (panelIndex != -1)
        {
            MapPanelCtrl mapPanelCtrl = GetMapPanelCtrlWithPageNo(panelIndex);
            mapPanelCtrl.UpdateMapPanelCtrl(info);

            if(mapPanelCtrl.IsPanelCtrlAsCurrentNo())
            {
                CityInfoCtrl cicr = GetCurrentMapPanelCtrl().GetCityInfoCtrl(cityInfoIndex);
                cicr.OpenWithCityDetailCtrl();
            }
            else
            {
                mapCityDetailHolder.OpenWith(info);
            }
        }
        else
        {
            mapCityDetailHolder.OpenWith(info);
        }
    }

    void LoadMap_Itnl(UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        List<CityInfo> infos = new List<CityInfo>();
        UJArray cityinfos = param.GetUJArray("data");
        if (cityinfos != null && cityinfos.Size() > 0)
        {
            for (int j = cityinfos.Size(), i = 0; i < j; i++)
            {
                UJObject map = cityinfos.GetUJObject(i);
                CityInfo cityinfo = new CityInfo();
                cityinfo.LoadFromUJObject(map);
                infos.Add(cityinfo);
            }
        }

        int curdis = Convert.ToInt32(param.GetLong("curdis"));
        int maxdis = Convert.ToInt32(param.GetLong("maxdis"));

        PageList<CityInfo> pageList = new PageList<CityInfo>(curdis, 9, maxdis, infos);
        // The area name is kept in Attr so that OnFocus can show it as the area title.
        pageList.Attr.Add("areaname", param.GetUtfString("areaname"));

        if (OnLoadMap != null)
        {
            OnLoadMap(pageList);
        }
    }

    public MapPanelCtrl GetCurrentMapPanelCtrl()
    {
        return panels[curPanel];
    }

    public int GetCurrentMapPanelNo()
    {
        return curPanel;
    }

    public MapPanelCtrl GetMapPanelCtrlWithPageNo(int page)
    {
        return panels[page];
    }

    public void FindCityInfoIndexInAllPanels(long cid, out int page, out int index)
    {
        index = -1;
        page = -1;
        // Returns at the first panel whose city list holds the id. Panels without data report -1.
        // If nothing matches, both outputs stay -1.
        foreach (KeyValuePair<int, MapPanelCtrl> pair in panels)
        {
            index = pair.Value.GetCityInfoIndex(cid);
            if (index != -1)
            {
                page = pair.Key;
                return;
            }
        }
    }
}
