/*
 * Fills one list row with a general's equipment bar. It stores the row's GeneralInfo and wires the
 * background button to the delegate passed in the args. Then, for each icon slot, it looks for the
 * equipped item whose inventory type belongs to that slot. The slot's icon control gets that item,
 * or nothing, and empty slots show a localized placeholder underneath.
 */
using UnityEngine;

public class GenEquipmentBarItemCtrl : AbstractCommonListItemCtrl
{
    #region members

    public UIButton backgroundBtn;
    public SpriteText[] noEquipDesc;

    public GenEquipmentIconCompCtrl[] genEquipmentIconCompCtrls;

    // click event handler
    EZValueChangedDelegate OnBackgroudPressed;

    private GeneralInfo data;
    /// <summary>
    /// Slot i shows the item whose inventoryType equals entry i, so the slot order is 5, 1, 2, 3,
    /// 4. Lookups index this array by slot, so there must be at most five icon controls and
    /// noEquipDesc needs one label per icon control.
    /// </summary>
    private readonly int[] EQUIP_BAR_INVENTORY_TYPE = new int[] { 5, 1, 2, 3, 4 };

    #endregion

    public GeneralInfo Data
    {
        get
        {
            return data;
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        data = args.Data as GeneralInfo;
        var genEquipArray = data.GenEquips;

        OnBackgroudPressed = args.SendDelegate as EZValueChangedDelegate;
        backgroundBtn.SetValueChangedDelegate(OnBackgroudPressed);
        // The button carries the general, so the delegate can read which row was pressed from the
        // control it receives.
        backgroundBtn.Data = data;

        for (int i = 0; i < genEquipmentIconCompCtrls.Length; i++)
        {
            int selectPos = GetAssignEquipmentPos(i, genEquipArray);
            // Args left without Data reach the icon control with a null item, which it shows as an
            // empty slot.
            var itemArgs = new ChangeUIEventArgs();

            if (selectPos != -1)
            {
                itemArgs.Data = genEquipArray[selectPos];
                noEquipDesc[i].Text = string.Empty;
            }
            else
            {
                noEquipDesc[i].Text = I18NManager.Instance.GetProp("general.my.equipment.nodesc");
            }

            genEquipmentIconCompCtrls[i].FlushContent(this, itemArgs);
            
        }
    }

    /// <summary>
    /// A linear scan that returns the position of the first item matching the slot's type, or -1.
    /// If two items share a type, only the first is shown. Example: items of types {1, 5} with
    /// index 0, which wants type 5, returns 1.
    /// </summary>
    private int GetAssignEquipmentPos(int index, BagItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (EQUIP_BAR_INVENTORY_TYPE[index] == items[i].inventoryType)
            {
                return i;
            }
        }

        return -1;
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        
    }
}
