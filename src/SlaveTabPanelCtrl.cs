/*
 * Tab that pages through captured cities and shows the chosen city's garrison content. Update 1800
 * brings a page of SlaveInfoItemData, which fills the list, sets the page label and arrow states,
 * and selects the first row. Selecting a row asks the gov manager panel for that city's content by
 * Gaid. Update 1801 carries a CityGarrisonContentData, which replaces the single child under
 * switchContentPoint with a prefab chosen by GarrisonType. The arrows request the neighbouring
 * page for the player's city. The content component reports actions through
 * GarrisonManagerPanelCallback, and some of those actions reload the page.
 */
using System.Collections.Generic;
using UnityEngine;


public class SlaveTabPanelCtrl : AbstractTabPanelCtrl
{
    public Transform switchContentPoint;

    public SpriteText mainPanelTitle;

    public CustomUIScrollList slaveScrollList;
    public SpriteText slaveListTitle;
    public SpriteText slavePageShow;
    public UIButton pageLeftArrowBtn;
    public UIButton pageRightArrowBtn;

    public GameObject slaveListItemPrefab;

    public GameObject mineCityNoSlavePrefab;
    public GameObject mineCitySlaveByMinePrefab;
    public GameObject mineCitySlaveByOtherPrefab;
    public GameObject otherCitySlavePrefab;

    SlaveInfoListData slaveInfoListData;
    EZValueChangedDelegate OnSlaveSelectChangedMethod;
    /// <summary>
    /// The callback handed to each content component; it is assigned in Awake.
    /// </summary>
    Util.ChangeUIEventCallBack GarrisonChangeUIEventCallBack;

    /** 駐城外俘虜列表內容數據*/
    CityGarrisonContentData cityContentData;

    GovManagerPanelCtrl govManagerPanelCtrl;

    public override void Init()
    {
        base.Init();

        mainPanelTitle.Text = I18NManager.Instance.GetProp("city.panel.1.title");

        pageLeftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        pageRightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);
    }

    /// <summary>
    /// Pages hold five rows in this numbering. Row 2 of page 3 gives 5*(3-1)+2 = 12, and row 0 of
    /// page 1 gives 0.
    /// </summary>
    int CalculateSlaveItemIndex(int pageNo, int index)
    {
        return 5 * (pageNo - 1) + index;
    }

    public void ControlPage(int currentPage, int maxNum)
    {
        // With zero or one page, both arrows are disabled.
        if (maxNum <= 1)
        {
            pageLeftArrowBtn.controlIsEnabled = false;
            pageRightArrowBtn.controlIsEnabled = false;
            return;
        }

        // On page 1 only the right arrow is enabled. When currentPage+1-maxNum > 0, that is on or
        // past the last page, only the left arrow is enabled. For example, with 4 pages, page 4
        // gives 1 and disables right, while page 3 gives 0 and enables both.
        if (currentPage == 1)
        {
            pageLeftArrowBtn.controlIsEnabled = false;
            pageRightArrowBtn.controlIsEnabled = true;
        }
        else if ((currentPage + 1 - maxNum) > 0)
        {
            pageRightArrowBtn.controlIsEnabled = false;
            pageLeftArrowBtn.controlIsEnabled = true;
        }
        else
        {
            pageLeftArrowBtn.controlIsEnabled = true;
            pageRightArrowBtn.controlIsEnabled = true;
        }
    }

    void OnLeftArrowButtonPressed(IUIObject uiObj)
    {
        // Steps back from the PageNo of the last received page. ControlPage disables this arrow on
        // page 1, so the request is normally page 1 or above.
        int pageNo = slaveInfoListData.PageNo - 1;

        govManagerPanelCtrl.SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, pageNo);
    }

    void OnRightArrowButtonPressed(IUIObject uiObj)
    {
        // Steps forward from the last received PageNo; ControlPage disables this arrow on the last
        // page.
        int pageNo = slaveInfoListData.PageNo + 1;

        govManagerPanelCtrl.SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, pageNo);
    }

    /// <summary>
    ///根據協議個面板自身情況 進行初始化加載
    /// </summary>
    /// <param name="sender">發送者</param>
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        // Nothing is loaded here; both cases and the default only break.
        int id = args.Id;
        switch (id)
        {
            case 1800:
                break;
            case 1801:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 更新數據
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int id = args.Id;
        switch (id)
        {
            case 1800:
                slaveInfoListData = args.Data as SlaveInfoListData;

                // Clearing first lets the new page replace the old rows instead of adding to them.
                slaveScrollList.ClearList(true);

                slavePageShow.Text = string.Format(I18NManager.Instance.GetProp("city.gar.page.format"),
                    slaveInfoListData.PageNo, slaveInfoListData.PageSum);

                ControlPage(slaveInfoListData.PageNo, slaveInfoListData.PageSum);

                List<SlaveInfoItemData> sds = slaveInfoListData.SlaveItemDatas;
                for (int i = 0; i < sds.Count; i++)
                {
                    // Each item gets its position on the page for naming and its overall index for
                    // display. For example, row 1 on page 2 has count 1 and index 6.
                    GameObject gameObject = CreateSlaveListItem(sds[i], i, CalculateSlaveItemIndex(slaveInfoListData.PageNo, i));
                    slaveScrollList.AddItem(gameObject);
                }
                /** 這裡的邏輯是 先讓list加入所有的item，最後取出第一個item(標籤)並設置為選取狀態，這樣 低效率操作只會執行一次*/
                SlaveListItemCtrl listItemCtrl = (slaveScrollList.GetItem(0) as CustomUIListItemContainer).GetAbstractCommonListItemCtrl() as SlaveListItemCtrl;
                // Selecting with force false leaves OnSlaveSelectChanged attached during the
                // change. This step needs the page to hold at least one row.
                listItemCtrl.SetSelect(true, false);
                break;
            case 1801:
                cityContentData = args.Data as CityGarrisonContentData;

                // Only one content object is kept: the previous child at index 0 is destroyed
                // before the new one is parented.
                if (switchContentPoint.childCount != 0)
                {
                    Destroy(switchContentPoint.GetChild(0).gameObject);
                }

                GameObject go = CreateSlaveContent(cityContentData);
                go.transform.parent = switchContentPoint;

                // The manager panel is shown when content arrives, unless it is already showing.
                if (!managerPanelCtrl.IsShowing)
                    managerPanelCtrl.ShowPanel();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 創建俘虜內容繪製物件
    /// </summary>
    /// <param name="contentData">俘虜的內容信息數據</param>
    GameObject CreateSlaveContent(CityGarrisonContentData contentData)
    {
        GameObject gameObject = null;
        // GarrisonType 1 to 4 pick the four content prefabs in the order their fields are
        // declared. Each is created at switchContentPoint's position and rotation.
        switch (contentData.GarrisonType)
        {
            case 1:
                gameObject = Instantiate(mineCityNoSlavePrefab, switchContentPoint.position, switchContentPoint.rotation) as GameObject;
                break;
            case 2:
                gameObject = Instantiate(mineCitySlaveByMinePrefab, switchContentPoint.position, switchContentPoint.rotation) as GameObject;
                break;
            case 3:
                gameObject = Instantiate(mineCitySlaveByOtherPrefab, switchContentPoint.position, switchContentPoint.rotation) as GameObject;
                break;
            case 4:
                gameObject = Instantiate(otherCitySlavePrefab, switchContentPoint.position, switchContentPoint.rotation) as GameObject;
                break;
        }

        AbstractSlaveCompCtrl slaveContentCtrl = gameObject.GetComponent<AbstractSlaveCompCtrl>();

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = contentData;
        args.SendDelegate = GarrisonChangeUIEventCallBack;
        // The component gets the content data and the garrison callback, through which it can
        // report actions back to GarrisonManagerPanelCallback.
        slaveContentCtrl.FlushContent(this, args);

        return gameObject;
    }

    /// <summary>
    /// 創建俘虜列表item
    /// </summary>
    GameObject CreateSlaveListItem(SlaveInfoItemData data, int count, int index)
    {
        GameObject gameObject = Instantiate(slaveListItemPrefab) as GameObject;
        // Names the object by the row's Gaid and its position on the page.
        gameObject.name = "item- " + data.Gaid + " - " + count;

        SlaveListItemCtrl slaveItemCtrl = gameObject.GetComponent<SlaveListItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = index;
        args.Data = data;
        args.SendDelegate = OnSlaveSelectChangedMethod;

        slaveItemCtrl.InitItem(this, args);

        return gameObject;
    }

    /// <summary>
    /// 列表中item的選中狀態已被改變
    /// </summary>
    /// <param name="uiObj"></param>
    void OnSlaveSelectChanged(IUIObject uiObj)
    {
        SlaveListItemCtrl ctrl = (uiObj as IEZDragDrop).Data as SlaveListItemCtrl;
        // The row that the radio group turns off fires too; only the chosen row loads its content.
        if (!ctrl.CheckSelected())
        {
            return;
        }

        // The row's Gaid identifies which city's content to request.
        govManagerPanelCtrl.SendLoadCityGarrisonContent(ctrl.SlaveItemData.Gaid);
    }

    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }

    protected override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
    }

    protected override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
    }

    protected override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
        // On every bring-in, the title is replaced with the "city.slave.desc" text, overriding the
        // one set in Init.
        mainPanelTitle.Text = I18NManager.Instance.GetProp("city.slave.desc");
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
    }
    protected override void Awake()
    {
        base.Awake();
        // The delegates are created once, so the same instances are handed to every row and
        // content object created afterwards.
        OnSlaveSelectChangedMethod = OnSlaveSelectChanged;
        GarrisonChangeUIEventCallBack = GarrisonManagerPanelCallback;
        govManagerPanelCtrl = ManagerPanelCtrl as GovManagerPanelCtrl;
    }

    public void GarrisonManagerPanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both out flags start false, so each command path leaves them assigned as C# requires.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            // 攻擊
            case 3:
            // 派兵
            case 4:
            // 招降
            case 5:
                // Commands 3, 4 and 5 close the panel, drop the callback and request the city's
                // list again, passing page -1 to SendLoadCityGarrisonPage.
                closePanel = destoryCallBack = true;
                govManagerPanelCtrl.SendLoadCityGarrisonPage(UserManager.Instance.playerInfo.CityId, -1);
                break;
            // 派兵返回
            case 6:
                // Command 6 only drops the callback; command 7 hides the gov manager panel, and
                // other commands change nothing.
                destoryCallBack = true;
                break;
            // 角色地圖查看
            case 7:
                govManagerPanelCtrl.HidePanel();
                break;
            default:
                break;
        }
    }
}
