/*
 * Shows a one-button panel when the network client delivers a response with the checked command
 * number and state 1, and hides the panel when that button is pressed. Other states show the
 * response message in a tip box, and a null payload shows an error tip naming the command.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class GarrisonBtnPanelCtrl : AbstractBasePanelCtrl
{
	//队伍分布按钮
	public UIButton garrisonBtn;

	//网络客户端
	private NetClient client;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override UIPanelBase GetBasePanel()
	{
		// The panel root is the UIPanelBase on the first child, so the prefab must keep it at
		// child index 0.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	/**
	* 队伍分布按钮按下后回调
	*/
	private void OnGarrisonBtnPressed(IUIObject uiObj)
	{
		HidePanel();
	}

	public override void Init()
	{
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);

		garrisonBtn.SetValueChangedDelegate(OnGarrisonBtnPressed);

		this.OnPanelCompleteBring += OnPanelCompleteBring1;
		this.OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
	}

	private void OnPanelCompleteBring1()
	{
	}

	private void OnPanelCompleteDismiss1()
	{
	}

	/**
	* 显示队伍分布按钮
	*/
	public void ShowThePanel(object sender, ChangeUIEventArgs args)
	{
		ShowPanel();
	}
		
	private void OnResponse(int cmd, UJObject param)
	{
		if (param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error!Class GarrisonBtnPanelCtrl .cmd:" + cmd);
		}
		else
		{
			if (cmd == 9999999)
			{
				LoadWarningNotify(param);
			}
		}
	}

	/**
	* 行动云集/行动火急通知
	*/
	private void LoadWarningNotify(UJObject param)
	{
		int state = param.GetInt("state");
		if (state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		}
		else
		{
			ChangeUIEventArgs args = new ChangeUIEventArgs();
			ShowThePanel(this, args);
		}
	}
}
