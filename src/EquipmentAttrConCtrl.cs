/*
 * Shows one BagItem's attribute panel, or a placeholder view when given null, and then calls
 * equipCtrl.OnPressBagItem in both cases. Init decides which of itemAttr and noItemInfo sits in
 * front; Setup fills in the labels, icon and durability from item; and SetMultiAttr lists the
 * positive bonuses in consecutive attr_ lines.
 */
using UnityEngine;

public class EquipmentAttrConCtrl : MonoBehaviour {
	public SpriteText name;
	public UIStateToggleBtn nameBgIcon;
	public SpriteText sellPrice;
	public SpriteText level4use;
	public UIStateToggleBtn itemStateBtn;
	public SimpleSprite itemIcon;
	public UIProgressBar durBar;
	public SpriteText durText;
	public Transform cells;		// 属性针组
	public Transform itemAttr;
	public Transform noItemInfo;

	/// <summary>
	/// Must be assigned in the inspector, since Init calls it even when the item is null.
	/// </summary>
	public GeneralEquipmentContCtrl equipCtrl;
	
	/// <summary>
	/// The last item passed to Init, possibly null.
	/// </summary>
	public BagItem item;
	
	public void Init(BagItem bagItem)
	{
		item = bagItem;
		// The view to show goes to local z 0 and the other to z 2, and the two positions swap when
		// an item is present.
		if (item == null) {
			itemAttr.localPosition = Vector3.forward * 2;
			noItemInfo.localPosition = Vector3.forward * 0;
		} else {
			itemAttr.localPosition = Vector3.forward * 0;
			noItemInfo.localPosition = Vector3.forward * 2;
			Setup ();
		}
		equipCtrl.OnPressBagItem ();
	}
	
	private void Setup ()
	{
		name.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.name"), item.name, item.itemLevel);
		nameBgIcon.SetToggleState ("st_" + item.quality);
		// The raw number is shown with no localized format.
		sellPrice.Text = System.Convert.ToString (item.sellPrice);
		level4use.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.level4use"), item.requiredLevel);
		itemStateBtn.SetToggleState ("st_" + item.quality);
		itemStateBtn.spriteText.Text = "lv" + item.itemLevel;
		Texture2D itemTex = Resources.Load ("general/bag item/" + item.icon)  as Texture2D;
		itemIcon.renderer.materials [0].mainTexture = itemTex;
		itemIcon.SetUVs (Rect.MinMaxRect (0f, 0f, 1f, 1f));
		// Float division, as in the upgrade panel: 30 of 50 gives 0.6.
		durBar.Value = 1.0f * item.durability / item.maxDurability;
		durText.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.durability"), item.durability, item.maxDurability);
		SetMultiAttr (item);
	}
	
	/// <summary>
	/// 设置多属性
	/// </summary>
	private void SetMultiAttr (BagItem item)
	{
		// Hides every line so that bonuses of a previous item do not remain visible.
		foreach (Transform cell in cells) {
			cell.renderer.enabled = false;
		}
		// count advances only for positive stats, so visible lines fill attr_1 upward in this
		// fixed order without gaps; each positive stat needs a matching attr_N child.
		int count = 1;
		if (item.attackBonus > 0) {
			SpriteText attackBonusStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			attackBonusStr.renderer.enabled = true;
			attackBonusStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.attackBonus"), item.attackBonus);
		}
		if (item.defenseBonus > 0) {
			SpriteText defenseBonusStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			defenseBonusStr.renderer.enabled = true;
			defenseBonusStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.defenseBonus"), item.defenseBonus);
		}
		if (item.hitpointBonus > 0) {
			SpriteText hitpointBonusStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			hitpointBonusStr.renderer.enabled = true;
			hitpointBonusStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.hitpointBonus"), item.hitpointBonus);
		}
		if (item.uplimit > 0) {
			SpriteText uplimitStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			uplimitStr.renderer.enabled = true;
			uplimitStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.uplimit"), item.uplimit);
		}
		if (item.charm > 0) {
			SpriteText charmStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			charmStr.renderer.enabled = true;
			charmStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.charm"), item.charm);
		}
		if (item.execution > 0) {
			SpriteText executionStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			executionStr.renderer.enabled = true;
			executionStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.execution"), item.execution);
		}
		if (item.production > 0) {
			SpriteText productionStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			productionStr.renderer.enabled = true;
			productionStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.production"), item.production);
		}
		if (item.drill > 0) {
			SpriteText drillStr = cells.Find ("attr_" + count++).GetComponent <SpriteText> ();
			drillStr.renderer.enabled = true;
			drillStr.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.drill"), item.drill);
		}
	}
}
