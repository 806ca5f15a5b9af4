/*
 * Renders one mail that has attached items. It fills the sender, time and title fields and the
 * body text, each prefixed with the "[#000000]" colour tag. UpdateItem then walks the mail's
 * ListEquipment and builds an icon for each entry with CreateBagItem. Each icon is parented under
 * a cell of a two-row, four-column grid taken from normalRewardCells.
 */
using UnityEngine;

public class MailEquipContentItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText mailContext;
    public AttributeCompCtrl mailPersonText;
    public AttributeCompCtrl mailTimeText;
    public AttributeCompCtrl mailTitleText;
    
    private MailContentData mailContentData;
    
    /// <summary>
    /// Each entry is a grid row whose children are named cell_1 to cell_4. UpdateItem indexes rows
    /// from 0 and looks up the columns by those names.
    /// </summary>
    public Transform[] normalRewardCells;
    public GameObject bagItemPrefab;
    
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        
    }
    
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        mailContentData = args.Data as MailContentData;
        
        mailPersonText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailperson"),"[#000000]" + mailContentData.FromCityName);
        mailTimeText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailtime"),"[#000000]" + DateTimeUtil.GetTimeStr(mailContentData.CreateTime, DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm));
        mailTitleText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailtitle"), "[#000000]" + mailContentData.MailTitle);
        
        mailContext.Text = "[#000000]" + mailContentData.Content;

        for (int i = 0; i < mailContentData.ListEquipment.Count; i++)
        {
            // At most eight items are placed, since two rows of four cells exist; any further
            // entries are skipped.
            if (i > 7) { break; }
            int line = i / 4;
            int column = i % 4;
            LotteryItemInfo configData = mailContentData.ListEquipment[i];
            Transform cellPoint = normalRewardCells[line].FindChild("cell_" + (column+1));
            GameObject cellObj = CreateBagItem(configData.Icon,configData.IteLevel,configData.Quali);
            Util.AsChild(cellObj.transform,cellPoint);
        }
    }
    
    /// <summary>
    /// Loads the icon texture from Resources at "general/bag item/" plus the display number and
    /// fills the level text from a localized format. It selects the toggle state "st_" plus the
    /// quality. The icon is returned unparented for the caller to place.
    /// </summary>
    private GameObject CreateBagItem(int display, int level, int quality)
    {
        GameObject bagItemObj = GameObject.Instantiate(bagItemPrefab) as GameObject;
        UIStateToggleBtn bagItem = bagItemObj.GetComponent<UIStateToggleBtn>();
        SpriteText lvText = bagItemObj.transform.FindChild("level").GetComponent<SpriteText>();
        SimpleSprite icon = bagItemObj.transform.FindChild("icon").GetComponent<SimpleSprite>();
        
        Texture2D texture2D = Resources.Load("general/bag item/" + display) as Texture2D;
        icon.renderer.materials[0].mainTexture = texture2D;
        // Setting the UVs to the full 0–1 rectangle makes the sprite draw the whole newly assigned
        // texture.
        icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
        lvText.Text = string.Format(I18NManager.Instance.GetProp("general.my.equipment.level"),level);
        
        bagItem.SetToggleState("st_" + quality,true);
        return bagItemObj;
    }
}
