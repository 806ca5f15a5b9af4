/*
 * Fills one recovery list row with the data, index and click delegate carried by the update event.
 * The button's Data is set to the row itself, so a shared click handler can read RecoveryItemData
 * and Index from it.
 */
using UnityEngine;

public class RecoveyListItemCtrl : AbstractCommonListItemCtrl {

	private RecoveryItemData recoveryItemData;
	private int index;
	public UIButton pressedBtn;
	public SpriteText info;
	public SpriteText time;
	public SpriteText price;
	
	private EZValueChangedDelegate pressedBtnEvent;

	protected override void Init (object sender, ChangeUIEventArgs args)
	{

	}

	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{
		this.recoveryItemData = args.Data as RecoveryItemData;
		this.index = args.Id;
		this.pressedBtnEvent = args.SendDelegate as EZValueChangedDelegate;
		
		this.info.Text = "[#000000]" + this.recoveryItemData.Name;
		// Purtime is shown in the yyyy_MM_dd_HH_mm style, in black like the other labels.
		this.time.Text = "[#000000]" + DateTimeUtil.GetTimeStr (this.recoveryItemData.Purtime,
	                                                               DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm);
		this.price.Text = "[#000000]" + this.recoveryItemData.Price + "CNY";
		
		this.pressedBtn.Text = I18NManager.Instance.GetProp ("reconvey.item.btn");
		this.pressedBtn.Data = this;
		this.pressedBtn.SetValueChangedDelegate (this.pressedBtnEvent);
	}

	public RecoveryItemData RecoveryItemData {
		get { return this.recoveryItemData; } 
	}
	
	public int Index {
		get { return this.index; }
	}
}
