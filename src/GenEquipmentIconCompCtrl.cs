/*
 * Shows one equipped item in an icon slot. With no BagItem in the args it reveals the empty-slot
 * marker and stops. Otherwise it hides the marker, loads the icon texture from Resources by the
 * item's icon name, and fills the level text and the quality toggle.
 */
using UnityEngine;

public class GenEquipmentIconCompCtrl : AbstractCompCtrl
{
    #region members

    public Transform noEquipmentTran;
    public SpriteText equLevel;
    public SimpleSprite equIcon;
    public CustomUIToggle equQuality;

    private BagItem bagData;

    #endregion

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        bagData = args.Data as BagItem;

        if (bagData == null)
        {
            HideTransform(noEquipmentTran, true);
            return;
        }

        HideTransform(noEquipmentTran, false);

        Texture2D tex2d = Resources.Load("general/bag item/" + bagData.icon) as Texture2D;
        equIcon.renderer.materials [0].mainTexture = tex2d;
        // Resets the UVs to cover the whole newly assigned texture.
        equIcon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));

        equLevel.Text = string.Format(I18NManager.Instance.GetProp("general.my.equipment.level"), bagData.itemLevel);
        // The toggle state name is "st_" plus the quality number, so quality 3 selects "st_3".
        equQuality.SetToggleState("st_" + bagData.quality, true);
    }
	
    public void ClearContent()
    {
    }
}
