/*
 * Switches between the pay-way chooser and the card-payment panel by moving them: a shown panel
 * sits at the local origin and a hidden one at local x 1200. Instance finds the manager in the
 * scene on first use and caches it.
 */
using System;
using UnityEngine;

public class MIPayPanelManager : MonoBehaviour
{
	public CardPayPanel cardPayPanel;

	public ChoosePayWay choosePayWay;

	public ShopProductData productDatas = new ShopProductData();

	private UIPanelManager panelManager;

	private static MIPayPanelManager mInstance;

	public static MIPayPanelManager Instance
	{
		get
		{
			if (MIPayPanelManager.mInstance == null)
			{
				MIPayPanelManager.mInstance = (UnityEngine.Object.FindObjectOfType(typeof(MIPayPanelManager)) as MIPayPanelManager);
			}
			return MIPayPanelManager.mInstance;
		}
	}

	private void Awake()
	{
		this.panelManager = base.GetComponent<UIPanelManager>();
	}

	private void Start()
	{
	}

	public void ShowChooseWayPanel()
	{
		this.choosePayWay.gameObject.transform.localPosition = Vector3.zero;
		this.cardPayPanel.gameObject.transform.localPosition = new Vector3(1200f, 0f, 0f);
	}

	public void ShowCardPayPanel()
	{
		this.cardPayPanel.gameObject.transform.localPosition = Vector3.zero;
		this.choosePayWay.gameObject.transform.localPosition = new Vector3(1200f, 0f, 0f);
	}

	public void HideChooseWayPanel()
	{
		// Only the chooser is moved away, and the card panel stays where it was.
		this.choosePayWay.gameObject.transform.localPosition = new Vector3(1200f, 0f, 0f);
	}

	public void HideCardPayPanel()
	{
		// Hiding the card panel brings the chooser back, which returns the user to choosing a pay
		// way.
		this.choosePayWay.gameObject.transform.localPosition = Vector3.zero;
		this.cardPayPanel.gameObject.transform.localPosition = new Vector3(1200f, 0f, 0f);
	}
}
