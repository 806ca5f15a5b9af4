/*
 * Builds the pay-way chooser. Start sets the localized labels, wires the back button to
 * MIPayPanelManager.HideChooseWayPanel, and fills scrollList with one clone of each itemPrefab
 * entry, in array order.
 */
using System;
using UnityEngine;

public class ChoosePayWay : MonoBehaviour
{
	public CustomUIScrollList scrollList;

	public PayWayItemCtrl[] itemPrefab;

	public UIButton backBtn;

	public int payWayNum;

	public SpriteText title;

	public SpriteText btnText;

	private void Start()
	{
		this.title.Text = I18NManager.Instance.GetProp("pay.choose.pay.way.title");
		this.btnText.Text = I18NManager.Instance.GetProp("pay.panel.back");
		this.backBtn.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnBackBtnPress));
		for (int i = 0; i < this.itemPrefab.Length; i++)
		{
			PayWayItemCtrl payWayItemCtrl = UnityEngine.Object.Instantiate(this.itemPrefab[i]) as PayWayItemCtrl;
			// The prefab's array index becomes payWayType, so entry 0 gets type 0 and entry 2 gets
			// type 2. It is set before InitItem, so the item already knows its type while it
			// initializes.
			payWayItemCtrl.payWayType = i;
			payWayItemCtrl.InitItem(this, ChangeUIEventArgs.Empty);
			this.scrollList.AddItem(payWayItemCtrl.gameObject);
		}
	}

	private void OnBackBtnPress(IUIObject obj)
	{
		MIPayPanelManager.Instance.HideChooseWayPanel();
	}
}
