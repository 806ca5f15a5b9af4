/*
 * Shows one mission as a selectable list entry: Init fills the title and completion sign from the
 * mission data and wires the press button to a handler supplied by the list owner.
 */
using System;
using UnityEngine;

public class MissionBoxItemCtrl : AbstractCommonListItemCtrl {
	
	public UIRadioBtn background;
	public UIButton pressedBtn;
	public UIButton completeSign;
	
	public SpriteText titleText;
	
	private MissionItemData itemData;
	private EZValueChangedDelegate pressedDelegate;
	
	public MissionItemData ItemData {
		get { return itemData; }
	}
	
	protected override void Init(System.Object sender, ChangeUIEventArgs args) {
		itemData = args.Data as MissionItemData;
		pressedDelegate = args.SendDelegate as EZValueChangedDelegate;
		
		titleText.Text = "[#000000]" + itemData.Tname;
		//complete sign
		switch(itemData.State){
		// Only states 1 and 2 drive the completion sign; any other state leaves it as it was.
		case 1: //processing
			HideTransform(completeSign.transform,true);
			break;
		case 2: //complete
			HideTransform(completeSign.transform,false);
			break;
		}
		//delegate
		pressedBtn.Data = this;
		pressedBtn.SetValueChangedDelegate(pressedDelegate);
	}
	
	protected override void UpdateItem(System.Object sender, ChangeUIEventArgs args) {
	}
	
	void OnDestroy(){
		itemData = null;
	}
	
	public void SetSelect(bool isSelect,bool force){
		// With force, the handler is detached while the value changes, so a selection made in code
		// doesn't fire it, and is then attached again.
		if(force){
			background.RemoveValueChangedDelegate(pressedDelegate);
			background.Value = isSelect;
			background.SetValueChangedDelegate(pressedDelegate);
		}else{
			background.Value = isSelect;
		}
	}
	
	public bool IsSelect(){
		return background.Value;
	}
}
