/*
 * Pay-way list entry that attaches its button to OnBtnPress in Init.
 */
using UnityEngine;

public class PayWayItemCtrl : AbstractCommonListItemCtrl
{
	private GameManager gameManager;

	/// <summary>
	/// ChoosePayWay sets this to the index of the prefab this item was cloned from.
	/// </summary>
	public int payWayType;

	public UIButton btn;

	private void Start()
	{
	}

	private void Update()
	{
	}

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		print("btn.SetValueChangedDelegate (OnBtnPress);");
		this.btn.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnBtnPress));
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
	}

	private void OnBtnPress(IUIObject obj)
	{
	}
}
