/*
 * Holds one sign-in reward read from a server object: item id, name, count and a display number.
 * SigninPanelCtrl uses the display number as the reward button's toggle-state name. The fields
 * keep their default values until LoadFromUJObject fills them, and nothing else sets them.
 */
using SelveLix.Data;

public class SignItemData
{
    private int itemId;
    private string itemName;
    private int itemCount;
    private int itemIcon;
    #region set/get 

    public SignItemData()
    {
    }

    public int ItemId
    {
        get
        {
            return itemId;
        }
    }
    public string ItemName
    {
        get
        {
            return itemName;
        }
    }
    public int ItemCount
    {
        get
        {
            return itemCount;
        }
    }
    public int ItemIcon
    {
        get
        {
            return itemIcon;
        }
    }
    #endregion
    public void LoadFromUJObject(UJObject param)
    {
        itemId = param.GetInt("itemid");
        itemName = param.GetUtfString("name");
        itemCount = param.GetInt("count");
        // The "display" key fills ItemIcon.
        itemIcon = param.GetInt("display");
    }
}
