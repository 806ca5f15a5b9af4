/*
 * Renders one bag item's cell: Init keeps the item, picks the toggle state named from its quality,
 * labels it with its level and loads its icon texture.
 */
using UnityEngine;

/// <summary>
/// 英雄背包item信息
/// </summary>
public class BagItemCtrl : MonoBehaviour
{
    public BagItem item;

    public UIStateToggleBtn stateBtn;
    public SimpleSprite icon;
    public UIButton background;

    public void Init(BagItem bagItem)
    {
        item = bagItem;

        stateBtn.SetToggleState("st_" + item.quality);
        stateBtn.spriteText.Text = "lv" + item.itemLevel;

        Texture2D texture = Resources.Load("general/bag item/" + item.icon) as Texture2D;
        icon.renderer.materials[0].mainTexture = texture;
        icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
    }
}
