/*
 * Shows the ill tab of the army manager. ArmyManagerCtrl pushes CMD_ILL_CONTENT data through
 * UpdateContent, which rebuilds one list row per ill army and prices the treat-all action against
 * the player's gold. Each row's gold button and the treat-all button send army ids to
 * ArmyManagerCtrl.SendLoadTreatArmy; its reply reloads city resources and requests the list again,
 * which redraws this tab. Awake must run before rows are created, since it sets the delegate that
 * rows attach to their buttons.
 */
using UnityEngine;

public class ArmyIllPanelCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;


    public GameObject illQueueItemPrefab;
    public CustomUIScrollList scrollList;
    public SpriteText noQueueText;
    public SpriteText picTitle;
    public SpriteText descTitle;

    public AttributeCompCtrl treatAllGroup;
    public Transform treatAllPoint;
    public UIButton treatAllBtn;

    private ArmyIllContentData armyIllContentData;


    /// <summary>
    /// Handed to every row through ChangeUIEventArgs.SendDelegate. Rows attach it to their gold
    /// button, so presses come back to OnTreatOneBtnPresssed.
    /// </summary>
    public EZValueChangedDelegate confirmBtnEventHolder;



    private ArmyManagerCtrl armyManagerCtrl;

    public override void Init()
    {
        base.Init();

        picTitle.Text = I18NManager.Instance.GetProp("army.ill.pictitle");
        descTitle.Text = I18NManager.Instance.GetProp("army.ill.desctitle");
        treatAllBtn.Text = I18NManager.Instance.GetProp("army.ill.treatall");
        treatAllGroup.SetLeftText(I18NManager.Instance.GetProp("army.ill.depleteall"));

        mailPanelTitle.Text = I18NManager.Instance.GetProp("army.manager.panel.2.title");
    }

    protected override void Awake()
    {
        base.Awake();

        // Null if the owning manager is not an ArmyManagerCtrl; both treat handlers dereference
        // it.
        armyManagerCtrl = ManagerPanelCtrl as ArmyManagerCtrl;

        confirmBtnEventHolder = OnTreatOneBtnPresssed;

        treatAllBtn.SetValueChangedDelegate(OnTreatAllBtnPressed);
    }

    bool IsHideTreatAllGroup()
    {
        return IsHideTransform(treatAllPoint);
    }


    void HideTreatAllGroup(bool hide)
    {
        HideTransform(treatAllPoint, hide);
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int id = args.Id;

        switch (id)
        {
            case ArmyManagerCtrl.CMD_ILL_CONTENT:

                this.armyIllContentData = args.Data as ArmyIllContentData;

                // Old rows are cleared before the branch, so an empty result also leaves the list
                // empty.
                scrollList.ClearList(true);

                // With no ill armies, the treat-all group is hidden and a localized notice is
                // shown instead of rows.
                if (!armyIllContentData.HasArmyIllDatas())
                {
                    noQueueText.Text = I18NManager.Instance.GetProp("army.ill.noqueue");

                    HideTreatAllGroup(true);
                }
                else
                {
                    noQueueText.Text = string.Empty;


                 

                    HideTreatAllGroup(false);
                    //创建列表项
                    ArmyIllItemData[] datas = armyIllContentData.ArmyIllDatas;
                    for (int i = 0; i < datas.Length; i++)
                    {
                        this.scrollList.AddItem(CreateItem(datas[i], i));
                    }

                    CityResourceData cityResourceData = UserManager.Instance.CityResourceData;

                   

                    // Treat-all is priced against the cached city gold. Example: gold 500 and
                    // TotalCost 800 shows "[#ff0000]800" and disables the button, while gold 800
                    // shows the cost in black and enables it.
                    if (cityResourceData.GoldAmount < this.armyIllContentData.TotalCost)
                    {
                        this.treatAllGroup.SetRightText("[#ff0000]" + this.armyIllContentData.TotalCost);
                        this.treatAllBtn.controlIsEnabled = false;
                    }
                    else
                    {
                        this.treatAllGroup.SetRightText("[#000000]" + this.armyIllContentData.TotalCost);
                        this.treatAllBtn.controlIsEnabled = true;
                    }
                }

                // Runs for both branches, so the layout matches the new item count.
                this.scrollList.RepositionItems();

                break;
        }
    }


    private void OnTreatOneBtnPresssed(IUIObject uiObj)
    {

        long[] args = new long[1];
        // The unbox needs uiObj.Data to hold a boxed long, which the row sets from its ArmyId. A
        // one-element array reuses the multi-army request.
        args[0] = (long)uiObj.Data;



        armyManagerCtrl.SendLoadTreatArmy(args, UserManager.Instance.playerInfo.CityId);
    }

    private void OnTreatAllBtnPressed(IUIObject uiObj)
    {
        // Relies on an update having arrived since the tab was last closed, because
        // OnTabPanelClosed nulls this data.
        ArmyIllItemData[] datas = armyIllContentData.ArmyIllDatas;
        long[] args = new long[datas.Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = datas[i].ArmyId;
        }

        armyManagerCtrl.SendLoadTreatArmy(args, UserManager.Instance.playerInfo.CityId);
    }


    public GameObject CreateItem(ArmyIllItemData data, int index)
    {
        GameObject go = Instantiate(illQueueItemPrefab) as GameObject;
        ArmyIllQueueItemCtrl itemCtrl = go.GetComponent<ArmyIllQueueItemCtrl>();
        ChangeUIEventArgs attr = new ChangeUIEventArgs();
        attr.Data = data;
        attr.SendDelegate = confirmBtnEventHolder;
        itemCtrl.InitItem(this, attr);

        return go;
    }


    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        // After this, treat-all needs a fresh CMD_ILL_CONTENT update before it has data again.
        armyIllContentData = null;
    }
}
