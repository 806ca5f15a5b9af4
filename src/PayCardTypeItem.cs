/*
 * Card-type entry whose select button only logs its toggle's state name and number, while UnSelect
 * resets the toggle to state 0.
 */
using UnityEngine;

public class PayCardTypeItem : MonoBehaviour
{
	public SpriteText cardInfo;

	public UIButton selectBtn;

	public CustomUIToggle uiToggle;

	public string cardType;

	public int index;

	private void Start()
	{
		this.selectBtn.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnSelectBtnPress));
	}

	private void OnSelectBtnPress(IUIObject obj)
	{
		print("select btn press:" + this.uiToggle.StateName + "_num:" + this.uiToggle.StateNum);
	}

	private void UnSelect()
	{
		this.uiToggle.SetState(0);
	}
}
