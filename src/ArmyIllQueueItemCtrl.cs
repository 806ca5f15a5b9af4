/*
 * Fills one ill-army row from the ArmyIllItemData in its init args: the name, a 90 by 90 sprite
 * chosen by prototype id, the wounded count and the gold cost. The gold button carries the army id
 * and the delegate supplied by the list panel. When cached city gold is below the row's cost, the
 * cost turns red and the button is disabled.
 */
using UnityEngine;

public class ArmyIllQueueItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText armyName;
    public SimpleSprite pic;
    public UIButton btnGold;
    public AttributeCompCtrl illCount;
    public AttributeCompCtrl costGold;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        ArmyIllItemData itemData = args.Data as ArmyIllItemData;

        armyName.Text = itemData.ArmyName;
        pic.Setup(90f, 90f, Util.GetUVByArmyPrototypeId(itemData.PrototypeId), new Vector2(90f, 90f));
        Debug.Log("armyIllItemData.PrototypeId : " + itemData.PrototypeId);
        pic.InitUVs();
        pic.Unclip();

        btnGold.Text = I18NManager.Instance.GetProp("army.ill.queue.goldbtn");
        // The list panel's handler unboxes this as a long to build its treat request.
        btnGold.Data = itemData.ArmyId;
        btnGold.SetValueChangedDelegate(args.SendDelegate as EZValueChangedDelegate);

        illCount.LoadContent(I18NManager.Instance.GetProp("army.ill.queue.illcount"), "[#000000]" + itemData.Wounded);


        CityResourceData cityResourceData = UserManager.Instance.CityResourceData;

        int gold = cityResourceData.GoldAmount;

        costGold.SetLeftText(I18NManager.Instance.GetProp("army.ill.queue.deplete"));

        if (gold < itemData.CostGold)
        {
            costGold.SetRightText("[#ff0000]" + itemData.CostGold);
            btnGold.controlIsEnabled = false;
        }
        else
        {
            costGold.SetRightText("[#000000]" + itemData.CostGold);
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        
    }


  
}
