/*
 * Drives the equipment upgrade panel. Init takes a BagItemUpgradeInfo, fills in the item's name,
 * level, quality frame, icon, durability and bonus lines, lays out the required material and
 * resource slots, and slides the panel in. The rate buttons move the success rate in SUCC_RATE
 * steps, from the info's base rate up to 100. Each step rescales the cash cost, which is redrawn
 * in the slot that InitRequire reserved for resource 12. Pressing upgrade opens a confirm box; a
 * yes reply sends the chosen rate through GeneralEquipmentPanelCtrl, and OnUpgradeResult later
 * shows the outcome with continue or back choices. succRate, costCash and cashIndex are shared by
 * all handlers, so Init must run before any button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class BagItemUpgradeConCtrl : MonoBehaviour
{
	/// <summary>
	/// Compounded per step: a rate n steps above the base costs the base cash times 1.3 to the
	/// power n.
	/// </summary>
	public const int CASH_RATE = 30;	// 成功率每提高一档，价格增加的百分比
	/// <summary>
	/// Percentage points added or removed per button press; also the divisor that turns a rate gap
	/// into a step count.
	/// </summary>
	public const int SUCC_RATE = 10;	// 成功率增加量，从60%->70%->80%等等

	public UIPanelBase contentPanel;
	public UIButton closeBtn;
	public SpriteText name;
	public SpriteText level4use;
	public UIStateToggleBtn itemStateBtn;
	public SimpleSprite itemIcon;
	public UIProgressBar durBar;
	public SpriteText durText;
	public Transform cells;		// 属性针组
	public SpriteText rateText;	// 当前强化成功率
	public UIButton rateBtnUp;
	public UIButton rateBtnDown;
	public UIStateToggleBtn reqItemStateBtn;	// 需要材料的外框
	public SimpleSprite reqItemIcon;	// 需要材料的IMG
	public SpriteText reqItemDesc;		// 需要材料的描述
	public Transform requireTrans;
	public UIButton upgradeBtn;				// 装备强化按钮

	private BagContCtrl bagCtrl;
	private EquipmentAttrConCtrl attrCtrl;
	private GeneralEquipmentContCtrl equipCtrl;
	private BagItemUpgradeInfo upgradeInfo;	// 装备强化信息
	/// <summary>
	/// The chosen rate; it starts at upgradeInfo.successRate and the handlers keep it between that
	/// base and 100.
	/// </summary>
	private float succRate;
	/// <summary>
	/// Recomputed from the base cost on every step, not from its previous value, so rounding errors
	/// do not build up across presses.
	/// </summary>
	private int costCash;				// 当前成功率需要花费的
	private SpriteText costCashText;
	/// <summary>
	/// Slot number of the reqres child reserved for resource 12, or -1 when costResMap has no key
	/// 12; InitRequire sets it.
	/// </summary>
	private int cashIndex;	// cash需要花费的金钱库存图标槽

	/// <summary>
	/// FindObjectOfType returns null when the scene holds no object of that type.
	/// </summary>
	private void Awake ()
	{
		bagCtrl = FindObjectOfType (typeof(BagContCtrl)) as BagContCtrl;
		attrCtrl = FindObjectOfType (typeof(EquipmentAttrConCtrl)) as EquipmentAttrConCtrl;
		equipCtrl = FindObjectOfType (typeof(GeneralEquipmentContCtrl)) as GeneralEquipmentContCtrl;
	}

	void Start ()
	{
		closeBtn.SetValueChangedDelegate (OnPressClose);
		rateBtnUp.SetValueChangedDelegate (OnPressRateUp);
		rateBtnDown.SetValueChangedDelegate (OnPressRateDown);
		upgradeBtn.SetValueChangedDelegate (OnPressUpgrade);
	}
	
	/// <summary>
	/// info的正确性由外部来保证
	/// </summary>
	/// <param name="info"></param>
	public void Init (BagItemUpgradeInfo info)
	{
		// The base rate and cost are kept in upgradeInfo, so the buttons can later measure every
		// step from them and return to them exactly.
		upgradeInfo = info;
		succRate = upgradeInfo.successRate;
		costCash = upgradeInfo.CostCash;
		BagItem ei = upgradeInfo.targetBagItem;

		name.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.name"), ei.name, ei.itemLevel);
		level4use.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.level4use"), ei.requiredLevel);
		itemStateBtn.SetToggleState ("st_" + ei.quality);
		itemStateBtn.spriteText.Text = "lv" + ei.itemLevel;
		Texture2D itemTex = Resources.Load ("general/bag item/" + ei.icon)  as Texture2D;
		itemIcon.renderer.materials [0].mainTexture = itemTex;
		itemIcon.SetUVs (Rect.MinMaxRect (0f, 0f, 1f, 1f));
		// Multiplying by 1.0f forces float division: 30 of 50 gives 0.6 instead of integer 0.
		durBar.Value = 1.0f * ei.durability / ei.maxDurability;
		durText.Text = string.Format (I18NManager.Instance.GetProp ("equip.attr.durability"), ei.durability, ei.maxDurability);
		SetMultiAttr (ei);
		rateText.Text = string.Format (I18NManager.Instance.GetProp ("equip.upgrade.rate"), succRate);
		// InitRequire must run before the cash block below, because it hides all slots and sets
		// cashIndex.
		InitRequire ();
		UpdateRateBtn ();
		
		// cash的材料单独控制。隐藏的只有资源槽和金额区域
		if (cashIndex != -1) {
			// Resource id 12 doubles as the icon index for the cash slot.
			SetupCashIcon (requireTrans.FindChild ("reqres-" + cashIndex), 12, costCash);
		}
		
		contentPanel.StartTransition (UIPanelManager.SHOW_MODE.BringInForward);
	}

	/// <summary>
	/// 增加SUCC_RATE装备强化成功率
	/// </summary>
	private void OnPressRateUp (IUIObject obj)
	{
		// Matches the enable rule in UpdateRateBtn, so a stray press past 100 does nothing.
		if (succRate + SUCC_RATE > 100f) {
			return;
		}
		succRate += SUCC_RATE;
		// Steps are counted from the base rate. With base 60 and base cost 100, moving to 70 gives
		// delta 1 and cost 130; moving to 80 gives delta 2 and cost 169.
		int delta = Mathf.RoundToInt ((succRate - upgradeInfo.successRate) / BagItemUpgradeConCtrl.SUCC_RATE);
		costCash = Mathf.RoundToInt (upgradeInfo.CostCash * Mathf.Pow (1 + CASH_RATE / 100.0f, delta));

		if (cashIndex != -1) {
			SetupCashIcon (requireTrans.FindChild ("reqres-" + cashIndex), 12, costCash);
		}
		
		rateText.Text = string.Format (I18NManager.Instance.GetProp ("equip.upgrade.rate"), succRate);

		UpdateRateBtn ();
	}

	/// <summary>
	/// 降低SUCC_RATE装备强化成功率
	/// </summary>
	private void OnPressRateDown (IUIObject obj)
	{
		// The rate never drops below the info's base, so delta is never negative.
		if (succRate - SUCC_RATE < upgradeInfo.successRate) {
			return;
		}
		succRate -= SUCC_RATE;
		int delta = Mathf.RoundToInt ((succRate - upgradeInfo.successRate) / BagItemUpgradeConCtrl.SUCC_RATE);
		// Going back from 80 to 70 restores 130 in the example above, and reaching the base gives
		// delta 0 and the original cost.
		costCash = Mathf.RoundToInt (upgradeInfo.CostCash * Mathf.Pow (1 + CASH_RATE / 100.0f, delta));
		if (cashIndex != -1) {
			SetupCashIcon (requireTrans.FindChild ("reqres-" + cashIndex), 12, costCash);
		}

		rateText.Text = string.Format (I18NManager.Instance.GetProp ("equip.upgrade.rate"), succRate);

		UpdateRateBtn ();
	}

	/// <summary>
	/// 更新成功率控制按钮，包括加和减SUCC_RATE百分比
	/// </summary>
	private void UpdateRateBtn ()
	{
		// Each button is enabled exactly when its handler's guard would let one more step through.
		rateBtnUp.controlIsEnabled = (succRate + BagItemUpgradeConCtrl.SUCC_RATE) <= 100.0f;
		rateBtnDown.controlIsEnabled = (succRate - BagItemUpgradeConCtrl.SUCC_RATE) >= upgradeInfo.successRate;
	}

	/// <summary>
	/// 确认对确认框进行操作
	/// </summary>
	private void OnPressUpgrade (IUIObject obj)
	{
		StringBuilder sb = new StringBuilder ();
		// The goods cost is listed only when HasCostGood is true and the cash cost only when it is
		// positive; the material name is blank when needBagItem is null.
		if (upgradeInfo.HasCostGood()) {
			sb.Append (upgradeInfo.CostGood).Append (I18NManager.Instance.GetProp ("equip.upgrade.cost.goldt"));
		}
		if (costCash > 0) {
			sb.Append (costCash).Append (I18NManager.Instance.GetProp ("equip.upgrade.cost.casht"));
		}
		string msg = String.Format (I18NManager.Instance.GetProp ("equip.upgrade.cost.tip"),
										sb.ToString(),
										upgradeInfo.needBagItem != null ? upgradeInfo.needBagItem.name : "");	// 道具：石头
		// The player's reply arrives in OnEquipmentUpgradeCallback.
		ConfirmBoxCtrl.Instance.OpenSelf (OnEquipmentUpgradeCallback, msg, ChangeUIEventArgs.Empty);
	}

	public void OnEquipmentUpgradeCallback (int callBackCMD, object sender, ChangeUIEventArgs args1, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		// Code 2 sends the upgrade request with the item id and the chosen rate, and code 1
		// cancels. Both close the box and drop the callback; any other code leaves the box open.
		switch (callBackCMD) {
			case 2:	// Yes
				GeneralEquipmentPanelCtrl geCtrl = ResourceLoader.Instance.GetObjectOf<GeneralEquipmentPanelCtrl> ();
				geCtrl.SendUpgrade (upgradeInfo.currentBagItem.id, succRate);
				closePanel = destoryCallBack = true;
				break;
			case 1:	// No
				closePanel = destoryCallBack = true;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// 关闭按钮的回调函数。2014.09.09，关闭改为隐藏
	/// </summary>
	private void OnPressClose (IUIObject obj)
	{
		// This only transitions the panel out; the component keeps its fields, and the next Init
		// overwrites them.
		contentPanel.StartTransition (UIPanelManager.SHOW_MODE.DismissBack);
	}

	/// <summary>
	/// 显示升级成功/失败的结果
	/// </summary>
	/// <param name="state">State: 1-成功; 2-失败</param>
	public void OnUpgradeResult (int state, string title, string msg)
	{
		ConfirmBoxCtrl cb = ConfirmBoxCtrl.Instance;
		// Title and message come from the caller; the two buttons are labelled continue and back.
		ChangeUIEventArgs attr = ConfirmBoxCtrl.CreateSelfArgs (title, msg,
			I18NManager.Instance.GetProp ("equip.upgrade.btn.continue"),
			I18NManager.Instance.GetProp ("box.confirm.back"));
		cb.OpenSelf (this, OnConfirmBoxCallBack, new ChangeUIEventArgs (), attr);
	}
	
	public void OnConfirmBoxCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		GeneralEquipmentPanelCtrl geCtrl = ResourceLoader.Instance.GetObjectOf<GeneralEquipmentPanelCtrl> ();
		// Code 2 asks for the upgrade data of the same item again, and code 1 also slides this
		// panel out. Both close the box; other codes keep it open.
		switch (callBackCMD) {
			case 2:	// 继续
				geCtrl.SendLoadUpgrade (upgradeInfo.currentBagItem.id);
				closePanel = destoryCallBack = true;
				break;
			case 1:	// 返回
				contentPanel.StartTransition (UIPanelManager.SHOW_MODE.DismissBack);
				closePanel = destoryCallBack = true;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 设置多属性
	/// </summary>
	private void SetMultiAttr (BagItem item)
	{
		// Hides every line first so that bonuses of a previously shown item do not linger.
		foreach (Transform cell in cells) {
			cell.renderer.enabled = false;
		}
		// count advances only for positive stats, so the shown lines fill attr_1, attr_2 and so on
		// without gaps; attack 5 and charm 3 use attr_1 and attr_2. Each positive stat needs its
		// own attr_N child.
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

	/// <summary>
	/// 初始化升级需要的材料
	/// </summary>
	private void InitRequire ()
	{
		BagItem reqItem = upgradeInfo.needBagItem;
		// Without a needBagItem the material frame, icon and text keep whatever they showed
		// before.
		if (reqItem != null) {
			reqItemStateBtn.SetToggleState ("st_" + reqItem.quality);
			reqItemStateBtn.spriteText.Text = "lv" + reqItem.itemLevel;
			Debug.Log ("//"+reqItem.quality+"/"+upgradeInfo.currentBagItem.quality);
			Texture2D itemTex = Resources.Load ("general/bag item/" + reqItem.icon)  as Texture2D;
			reqItemIcon.renderer.materials [0].mainTexture = itemTex;
			reqItemIcon.SetUVs (Rect.MinMaxRect (0f, 0f, 1f, 1f));
			reqItemDesc.Text = String.Format (I18NManager.Instance.GetProp ("equip.upgrade.reqitemdesc"),
											reqItem.name,
											reqItem.itemLevel,
											reqItem.count);
		}
		
		// 先隐藏所有资源图标槽
		foreach (Transform si in requireTrans) {
			// A slot is hidden by scaling it to zero, which applies to any child whose name
			// contains reqres.
			if (si.name.IndexOf ("reqres") != -1) {
				si.transform.localScale = Vector3.zero;
			}
		}
		// 资源图标槽从1开始编号
		int iconCountIndex = 1, resIter = 0;
		cashIndex = -1;
		foreach (KeyValuePair<int, int> kvp in upgradeInfo.costResMap) {
			resIter++;
			// Resource 12 takes a slot but stays hidden here. At this point resIter equals the
			// slot number, so cashIndex records it: with the order 3, 12, 5, resource 3 uses
			// reqres-1, cash reserves reqres-2 and resource 5 uses reqres-3.
			if (kvp.Key == 12) {
				iconCountIndex++;		// 钱槽
				cashIndex = resIter;
				continue;
			}
			Transform sub = requireTrans.FindChild ("reqres-" + iconCountIndex++);
			// A non-positive amount still uses up its slot number, but that slot stays hidden.
			if (kvp.Value > 0) {
				sub.transform.localScale = Vector3.one;
				SimpleSprite s = sub.GetComponent <SimpleSprite> ();
				// 先不转换idx
				s.Setup (64, 64, Util.GetUVByIndex (kvp.Key), new Vector3 (64, 64));
				s.InitUVs ();
				s.Unclip ();
				sub.GetChild (0).GetComponent <SpriteText> ().Text = "+" + kvp.Value;
			}
		}
	}

	/// <summary>
	/// Shows the slot with the icon and "+cash" when cash is positive and hides it otherwise, so a
	/// zero cost leaves the reserved slot empty.
	/// </summary>
	private void SetupCashIcon (Transform cell, int iconId, int cash)
	{
		if (cash > 0) {
			cell.transform.localScale = Vector3.one;
			SimpleSprite s = cell.GetComponent <SimpleSprite> ();
			s.Setup (64, 64, Util.GetUVByIndex (iconId), new Vector3 (64, 64));
			s.InitUVs ();
			s.Unclip ();
			cell.GetChild (0).GetComponent <SpriteText> ().Text = "+" + cash;
			costCashText = cell.GetChild (0).GetComponent <SpriteText> ();
		} else {
			cell.transform.localScale = Vector3.zero;
		}
	}
}
