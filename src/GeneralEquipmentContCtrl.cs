/*
 * Drives a general's equipment screen. Init takes a GeneralInfo, fills the stat labels and bars,
 * places the general's equipped items into the slot transforms, and calls OnPressBagItem to set
 * the action buttons and stat-change labels for the item held by attrCtrl. The button handlers do
 * nothing while bagCtrl reports a drag; otherwise they forward requests through panelCtrl. Repair
 * and sell go through a ConfirmBoxCtrl dialog whose callback sends the final request, and repair
 * first asks for a cost, which OnRepairCost turns into the dialog. Every handler reads curGen, so
 * Init must run before any of them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GeneralEquipmentContCtrl: MonoBehaviour {
	
	/// <summary>
	/// Operation codes passed to SendRepairCost and handed to the confirm box, where
	/// OnConfirmBoxCallBack switches on attr.Id with these same values to choose which repair to
	/// send.
	/// </summary>
	public const int OP_REPAIR_ITEM = 1;
	public const int OP_REPAIR_ALL = 2;
	
	public GameObject bagItemPrefab;
	public UIButton preBtn;
	public UIButton nextBtn;
	public GeneralMyIconCtrl icon;
	public UIProgressBar lifeBar;
	public AttributeCompCtrl lifeBarAttr;
	public UIProgressBar expBar;
	public AttributeCompCtrl expBarAttr;
	public SpriteText life;
	public SpriteText defense;
	public SpriteText attack;
	public SpriteText upLimit;
	public SpriteText drill;
	public SpriteText produce;
	public SpriteText execute;
	public SpriteText charm;
	public Transform[] equipSlots;
	public SpriteText lifeTend;
	public SpriteText attackTend;
	public SpriteText defenseTend;
	public SpriteText attractTend;
	public SpriteText upLimitTend;
	public SpriteText drillTend;
	public SpriteText produceTend;
	public SpriteText executeTend;
	public UIButton repairBtn;
	public UIButton repairAllBtn;
	public UIButton upgradeBtn;
	public UIButton sellBtn;
	public BagContCtrl bagCtrl;
	public EquipmentAttrConCtrl attrCtrl;
	public GeneralEquipmentPanelCtrl panelCtrl;
	/// <summary>
	/// General currently shown; set only by Init and dereferenced by nearly every method.
	/// </summary>
	public GeneralInfo curGen;
	
	// Use this for initialization
	void Start() {
		preBtn.SetValueChangedDelegate(OnPressPre);
		nextBtn.SetValueChangedDelegate(OnPressNext);
		repairBtn.SetValueChangedDelegate(OnPressRepair);
		repairAllBtn.SetValueChangedDelegate(OnPressRepairAll);
		upgradeBtn.SetValueChangedDelegate(OnPressUpgrade);
		sellBtn.SetValueChangedDelegate(OnPressSell);
		
		// Sets an initial repair-all label with the prefix the code pairs with enabled buttons;
		// DetectRepairAll replaces it based on whether anything is damaged.
		repairAllBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.repairall.btn");
	}
	
	/// <summary>
	/// Redraws the whole screen for gen; sell and upgrade are disabled first and re-enabled by
	/// OnPressBagItem only when the selected item qualifies.
	/// </summary>
	public void Init(GeneralInfo gen) {
		curGen = gen;
		SetupGenAttr();
		SetupEquipment();
		foreach (BagItem it in curGen.GenEquips) {
			// If the selected item is among the new general's equipment, the attribute panel is
			// re-initialised with that fresh BagItem object so it shows the reloaded values.
			if (attrCtrl.item != null && attrCtrl.item.id == it.id) {
				attrCtrl.Init(it);
			}
		}
		sellBtn.controlIsEnabled = false;
		upgradeBtn.controlIsEnabled = false;
		OnPressBagItem();
		
		DetectRepairAll();
	}
	
	/// <summary>
	/// Enables repair-all when any item in the bag list or on the general has durability below its
	/// maximum. The general's equipment is checked only if the bag had no damaged item; with
	/// everything at full durability the button is disabled and given the grey prefix.
	/// </summary>
	private void DetectRepairAll()
	{
		bool hasNeed = false;
		foreach(BagItem item in bagCtrl.bagList){
			if(item.durability < item.maxDurability)
			{
				hasNeed = true;
				break;
			}	
		}
		
		if(!hasNeed && 
			curGen!=null && 
			curGen.GenEquips!=null)
		{
			foreach(BagItem gitem in curGen.GenEquips)
			{
				if(gitem.durability < gitem.maxDurability)
				{
					hasNeed=true;
					break;	
				}
			}
		}
		
		repairAllBtn.controlIsEnabled = hasNeed;
		
		if(hasNeed)
		{
			repairAllBtn.Text = "[#f0d499]" +I18NManager.Instance.GetProp("equip.repairall.btn");
		}
		else
		{
			repairAllBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.repairall.btn");
		}
	}
	
	private void SetupGenAttr() {
		int index = IndexOfSelectedGen();
		
		// With three generals, index 0 enables only next and index 2 only pre. If the general is
		// missing from the list, index is -1, so pre is off while next is on whenever the list has
		// two or more entries.
		preBtn.controlIsEnabled = index > 0 && 
			panelCtrl.genList.ItemList.Count > 1;
		nextBtn.controlIsEnabled = panelCtrl.genList.ItemList.Count > 1 && 
			index < (panelCtrl.genList.ItemList.Count-1);
		
		// Float division, so an HpMax or ExpMax of 0 gives infinity or NaN instead of throwing.
		lifeBar.Value = (float)curGen.AttData.HpNow/(float)curGen.AttData.HpMax;
		// Both bar labels reuse the same current/max format pattern.
		lifeBarAttr.LoadContent(
			I18NManager.Instance.GetProp("general.recruit.content.life"), 
			string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), 
				curGen.AttData.HpNow,
				curGen.AttData.HpMax));
		expBar.Value = (float)curGen.AttData.ExpNow/(float)curGen.AttData.ExpMax;
		expBarAttr.LoadContent(
			I18NManager.Instance.GetProp("general.recruit.content.exp"), 
			string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), 
				curGen.AttData.ExpNow,
				curGen.AttData.ExpMax));;
		icon.FlushContent(this, new ChangeUIEventArgs(curGen.AttData));
				
		// Each stat label fills one localized pattern with a value from AttData and logs that
		// value.
		life.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.life"), curGen.AttData.HpMax); Debug.Log("gen hpmax : " + curGen.AttData.HpMax);
		defense.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.defense"), curGen.AttData.Defence); Debug.Log(" Defence : " + curGen.AttData.Defence);
		attack.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.attack"), curGen.AttData.Attack); Debug.Log(" Attack : " + curGen.AttData.Attack);
		upLimit.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.uplimit"), curGen.AttData.Uplimit); Debug.Log(" Uplimit : " + curGen.AttData.Uplimit);
		drill.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.drill"), curGen.AttData.Drill); Debug.Log(" Drill : " + curGen.AttData.Drill);
		produce.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.produce"), curGen.AttData.Production); Debug.Log(" Production : " + curGen.AttData.Production);
		execute.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.execute"), curGen.AttData.Execution); Debug.Log(" Execution : " + curGen.AttData.Execution);
		charm.Text = string.Format(I18NManager.Instance.GetProp("equip.gen.attr.charm"), curGen.AttData.Charm); Debug.Log(" Charm : " + curGen.AttData.Charm);
	}
	
	/// <summary>
	/// Rebuilds every slot: clears its children, resets the slot button's Data to -1, then adds the
	/// general's item of that type as a child named "equipitem".
	/// </summary>
	private void SetupEquipment() {
		// 初始化所有的武器
		foreach (Transform slot in equipSlots) {
			Util.Clear(slot, true);
			UIButton btn = slot.GetComponent<UIButton>();
			btn.Data = -1;
			// Slot names must hold '_' followed by an integer equipment type, e.g. "slot_3" gives
			// 3. A name without '_' throws IndexOutOfRangeException and a non-numeric suffix
			// throws FormatException.
			int index = Convert.ToInt32(slot.name.Split('_')[1]);
			BagItem item = curGen.GetEquipmentByType(index);
			if (item != null)
			{
				GameObject bagItem = bagCtrl.CreateBagItem(item);
				bagItem.name = "equipitem";
				Util.AsChild(bagItem.transform, slot);
			}
		}
	}
	
	/// <summary>
	/// Highlights the background of the slot item whose id matches attrCtrl.item and sets putOn
	/// when the selected item is one the general wears. Each slot's first child must carry a
	/// UIButton whose Data is a BagItem, because it is cast directly.
	/// </summary>
	public void OnPressBagItem() {
		BagItem bi = attrCtrl.item;
		bool putOn = false;
		
		foreach (Transform slot in equipSlots) {
			if (slot.childCount > 0){
				BagItem it = (BagItem)slot.GetChild(0).GetComponent<UIButton>().Data;
				Transform Bg = slot.GetChild(0).FindChild("background");
				Bg.renderer.enabled = bi!=null && bi.id == it.id;
				if (bi!=null && bi.id == it.id) {
					Debug.Log("put on " + bi.id + "/" + it.id);
					putOn = true;
				}
			}
		}
						
		// States 1 through 5 count as working; any other value leaves isWorking false.
		bool isWorking = false;
		switch(curGen.AttData.State)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				isWorking = true;
				break;
		}
		
		// Null items and items with slot <= 0 are fully handled there. After a false return bi is
		// non-null, which the lines below rely on.
		bool terminal = ProcessEquipFunctionBtn(bi, isWorking);
		
		if(terminal)
		{
			return;
		}
		
		// Repair is enabled only for a damaged item; sell and upgrade are always enabled here.
		repairBtn.controlIsEnabled = bi.durability < bi.maxDurability;
		sellBtn.controlIsEnabled = true;
		upgradeBtn.controlIsEnabled = true;
		
		if(repairBtn.controlIsEnabled)
		{
			repairBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.repair.btn");
		}
		else
		{
			repairBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.repair.btn");
		}
		upgradeBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.upgrade.btn");
		sellBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.sell.btn");
		Debug.Log(" get it b/// " + bi.name + "/" + bi.id);
		int life = bi.hitpointBonus;
		int defense = bi.defenseBonus;
		int attack = bi.attackBonus;
		int attract = bi.attractBonus;
		int uplimit = bi.uplimit;
		int drill = bi.drill;
		int produce = bi.production;
		int execute = bi.execution;
		
		// For an equipped item every difference is zero, so all change labels end up blank.
		if (putOn) {
			Debug.Log("put on");
			drill = produce = execute = uplimit = attract = attack = defense = life = 0;
		} else {
			Debug.Log("none put on");
			// Otherwise each nonzero bonus is compared against the general's item of the same
			// inventoryType: bag attack 12 against equipped attack 5 shows +7. A bonus of 0 stays
			// 0 even if the equipped item has one, so bag attack 0 against 5 shows nothing, not
			// -5.
			BagItem gi = curGen.GetEquipmentByType(bi.inventoryType);
			if (gi!=null && gi.id != bi.id) {
				if (life!=0) life -= gi.hitpointBonus;
				if (defense!=0) defense -= gi.defenseBonus;
				if (attack!=0) attack -= gi.attackBonus;
				if (attract!=0) attract -= gi.attractBonus;
				if (uplimit!=0) uplimit-= gi.uplimit;
				if (drill!=0) drill-= gi.drill;
				if (produce!=0) produce-= gi.production;
				if (execute!=0) execute-= gi.execution;
			}
		}
		
		// A zero difference clears the label instead of showing +0.
		lifeTend.Text = life==0?string.Empty:GetSignStr(life);
		defenseTend.Text = defense==0?string.Empty:GetSignStr(defense);
		attackTend.Text = attack==0?string.Empty:GetSignStr(attack);
		attractTend.Text = attract==0?string.Empty:GetSignStr(attract);
		upLimitTend.Text = uplimit==0?string.Empty:GetSignStr(uplimit);
		drillTend.Text = drill==0?string.Empty:GetSignStr(drill);
		produceTend.Text = produce==0?string.Empty:GetSignStr(produce);
		executeTend.Text = execute==0?string.Empty:GetSignStr(execute);
	}
	
	/// <summary>
	/// Returns true when it has already set all buttons and cleared the change labels. A null item
	/// disables and greys every button. An item with slot &lt;= 0 keeps repair on and sell off, and
	/// allows upgrade only when the general is not working. Items with slot &gt; 0 return false and
	/// are left to OnPressBagItem.
	/// </summary>
	private bool ProcessEquipFunctionBtn(BagItem item, bool isWorking)
	{
		if(item==null)
		{
			repairBtn.controlIsEnabled = false;
			sellBtn.controlIsEnabled = false;
			upgradeBtn.controlIsEnabled = false;
			repairBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.repair.btn");
			upgradeBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.upgrade.btn");
			sellBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.sell.btn");
			
			lifeTend.Text = string.Empty;
			defenseTend.Text = string.Empty;
			attackTend.Text = string.Empty;
			attractTend.Text = string.Empty;
			upLimitTend.Text = string.Empty;
			drillTend.Text = string.Empty;
			produceTend.Text = string.Empty;
			executeTend.Text = string.Empty;
			
			return true;
		}
		
		if(item.slot<=0)
		{
			if(isWorking)
			{
				repairBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.repair.btn");
				upgradeBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.upgrade.btn");
				sellBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.sell.btn");
				repairBtn.controlIsEnabled = true;
				upgradeBtn.controlIsEnabled = false;
				sellBtn.controlIsEnabled = false;
			}
			else
			{
				repairBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.repair.btn");
				upgradeBtn.Text = "[#f0d499]" + I18NManager.Instance.GetProp("equip.upgrade.btn");
				sellBtn.Text = "[#969696]" + I18NManager.Instance.GetProp("equip.sell.btn");
				repairBtn.controlIsEnabled = true;
				upgradeBtn.controlIsEnabled = true;
				sellBtn.controlIsEnabled = false;
			}
			
			lifeTend.Text = string.Empty;
			defenseTend.Text = string.Empty;
			attackTend.Text = string.Empty;
			attractTend.Text = string.Empty;
			upLimitTend.Text = string.Empty;
			drillTend.Text = string.Empty;
			produceTend.Text = string.Empty;
			executeTend.Text = string.Empty;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Negative values get one prefix and "-", others another prefix and "+", followed by the
	/// absolute value: -4 gives the negative prefix and "-4".
	/// </summary>
	private string GetSignStr(int f) {
		string pluse = "[#02ae20e]+";
		if (f<0) pluse = "[#ff0000]-";
		return pluse + Mathf.Abs(f);
	}
	
	/// <summary>
	/// Copies GenEquips, removes every entry sharing item.slot, appends item and stores the array
	/// back, so that slot ends up holding only item. It then notifies panelCtrl with the general
	/// and item ids. Iterating backward keeps RemoveAt from skipping entries.
	/// </summary>
	public void PutEquipment(BagItem item) {
		List<BagItem> l = new List<BagItem>();
		l.AddRange(curGen.GenEquips);
		for (int i=l.Count-1; i>-1; i--) {
			BagItem bi = l[i];
			if (bi.slot == item.slot) {
				l.RemoveAt(i);
			}
		}
		l.Add(item);
		curGen.GenEquips = l.ToArray();
		panelCtrl.PutEquipment(curGen.AttData.Id, item.id);
	}
	
	/// <summary>
	/// Same removal without adding anything. It matches on slot rather than id, so whatever sits in
	/// that slot is removed, and the slot is passed on to panelCtrl.
	/// </summary>
	public void DropEquipment(BagItem item) {
		List<BagItem> l = new List<BagItem>();
		l.AddRange(curGen.GenEquips);
		for (int i=l.Count-1; i>-1; i--) {
			BagItem bi = l[i];
			if (bi.slot == item.slot) {
				l.RemoveAt(i);
			}
		}
		curGen.GenEquips = l.ToArray();
		panelCtrl.DropEquipment(curGen.AttData.Id, item.id, item.slot);
	}
	
	/// <summary>
	/// Loads the previous general in the panel list. If the selected item belongs to the general
	/// being left, the attribute panel is cleared.
	/// </summary>
	private void OnPressPre(IUIObject obj) {
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		int index = IndexOfSelectedGen() - 1;
		// When the current general is not found, the index becomes -2 and the method returns.
		// OnPressNext instead gets 0 in that case and loads the first general.
		if (index<0 || index>panelCtrl.genList.ItemList.Count-1) return;
		GeneralAttributeData gad = panelCtrl.genList.ItemList[index];
		panelCtrl.SendLoadMyGeneralDetail(gad.Id, true);
		foreach (BagItem it in curGen.GenEquips) {
			if (attrCtrl.item != null && it.id == attrCtrl.item.id) {
				attrCtrl.Init(null);
			}
		}
	}
	
	private void OnPressNext(IUIObject obj) {
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		int index = IndexOfSelectedGen() + 1;
		if (index<0 || index>panelCtrl.genList.ItemList.Count-1) return;
		GeneralAttributeData gad = panelCtrl.genList.ItemList[index];
		panelCtrl.SendLoadMyGeneralDetail(gad.Id, true);
		foreach (BagItem it in curGen.GenEquips) {
			if (attrCtrl.item != null && it.id == attrCtrl.item.id) {
				attrCtrl.Init(null);
			}
		}
	}
	
	/// <summary>
	/// Only requests the cost; the repair itself is sent after confirmation through OnRepairCost
	/// and OnConfirmBoxCallBack.
	/// </summary>
	private void OnPressRepair(IUIObject obj) {
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		if (attrCtrl.item == null) return;
		panelCtrl.SendRepairCost(OP_REPAIR_ITEM, attrCtrl.item.id);
	}
	
	/// <summary>
	/// Opens a confirmation showing costGold. Any type other than OP_REPAIR_ITEM is treated as
	/// repair-all, and the type goes with the dialog so the callback knows which request to send.
	/// </summary>
	public void OnRepairCost(int type, int costGold, int costCash)
	{
		ConfirmBoxCtrl mbox = ConfirmBoxCtrl.Instance;
		ChangeUIEventArgs args = null;
		if(type==OP_REPAIR_ITEM)
		{
			args = ConfirmBoxCtrl.CreateSelfArgs(
					null,
					string.Format(I18NManager.Instance.GetProp("equip.repair.confirm"), costGold),
					null,
					null);
			mbox.OpenSelf(
				this,
				OnConfirmBoxCallBack,
				new ChangeUIEventArgs(OP_REPAIR_ITEM),
				args);
		}
		else
		{
			args = ConfirmBoxCtrl.CreateSelfArgs(
					null,
					string.Format(I18NManager.Instance.GetProp("equip.repairall.confirm"), costGold),
					null,
					null);
			mbox.OpenSelf(
				this,
				OnConfirmBoxCallBack,
				new ChangeUIEventArgs(OP_REPAIR_ALL),
				args);
		}
	}
	
	/// <summary>
	/// Command 2 sends the repair and closes the dialog, command 1 only closes it, and 3 or any
	/// other value leaves it open. If the selected item was cleared meanwhile, or attr.Id matches
	/// neither code, nothing is sent and both flags stay false.
	/// </summary>
	public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
		case 3:
			break;
		case 2:
			switch(attr.Id)
			{
			case OP_REPAIR_ITEM:
				if (attrCtrl.item == null) return;
				panelCtrl.SendRepair(attrCtrl.item.id);
				closePanel = destoryCallBack = true;
				break;
			case OP_REPAIR_ALL:
				panelCtrl.SendRepairAll();
				closePanel = destoryCallBack = true;
				break;
			}
			break;
		case 1:
			closePanel = destoryCallBack = true;
			break;			
		}
	}
	
	private void OnPressRepairAll(IUIObject obj) 
	{
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		// -1 stands in the item id position because repair-all targets no single item.
		panelCtrl.SendRepairCost(OP_REPAIR_ALL, -1L);
	}

	private void OnPressUpgrade(IUIObject obj) {
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		// Asks panelCtrl to load upgrade data for the selected item.
		if (attrCtrl.item == null) return;
		panelCtrl.SendLoadUpgrade(attrCtrl.item.id);
	}
	
	/// <summary>
	/// Asks for confirmation before selling, naming the item in the message.
	/// </summary>
	private void OnPressSell(IUIObject obj) {
		if(bagCtrl.Draging)
		{
			return;	
		}
		
		if (attrCtrl.item == null) return;
		ConfirmBoxCtrl mbox = ConfirmBoxCtrl.Instance;
		ChangeUIEventArgs args = 
		ConfirmBoxCtrl.CreateSelfArgs(null, 
			string.Format(I18NManager.Instance.GetProp("equip.sell.confirm"), attrCtrl.item.name),
			null, 
			null);
		mbox.OpenSelf(this, OnConfirmBoxSellCallBack, new ChangeUIEventArgs(), args);
	}
	
	/// <summary>
	/// Sells the item selected when the dialog is confirmed, not when it was opened; command
	/// handling otherwise matches OnConfirmBoxCallBack.
	/// </summary>
	public void OnConfirmBoxSellCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
			case 3:
				break;
			case 2:
				if (attrCtrl.item == null) return;
				panelCtrl.SendSell(attrCtrl.item.id);
				closePanel = destoryCallBack = true;
				break;
			case 1:
				closePanel = destoryCallBack = true;
				break;			
		}
	}
	
	/// <summary>
	/// Linear search of the panel list by general Id. Returns the first match, or -1 when the
	/// current general is absent.
	/// </summary>
	private int IndexOfSelectedGen() {
		int index = -1;
		for (int i=0; i<panelCtrl.genList.ItemList.Count; i++) {
			GeneralAttributeData gad = panelCtrl.genList.ItemList[i];
			if (gad.Id == curGen.AttData.Id) {
				index = i;
				break;
			}
		}
		
		return index;
	}
}
