/*
 * Lists exploration gates: OpenSelf marks the PVE mode as Explore and requests the gate list. The
 * response is parsed into gateList, and OnExploreLoad then rebuilds the scroll list and shows the
 * panel. Init must run before OpenSelf, because it stores the client.
 */
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using UnityEngine;

public class PVEExplorePanelCtrl : AbstractBasePanelCtrl {
	
	public GameObject openItemPrefab;
	public GameObject lockItemPrefab;
	public List<PVEExploreGate> gateList;

	public UIPanelBase contentPanel;
	public UIButton closeBtn;
	public UIButton maskBtn;

	public UIScrollList scrollList;

	private NetClient client;

	public override void Init()
	{
		base.Init();
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);

		closeBtn.SetValueChangedDelegate(OnCloseBtnPressed);
		maskBtn.SetValueChangedDelegate(OnCloseBtnPressed);
	}
	
	protected override UIPanelBase GetBasePanel()
	{
		return contentPanel;
	}

	public void OpenSelf()
	{
		PVEMapManager.PVEType = (int) EPVEType.Explore;
		SendLoadExploreList();
	}

	private void OnExploreLoad()
	{
		// Old items are cleared first, so reopening the panel never duplicates gates.
		scrollList.ClearList(true);
		foreach (PVEExploreGate gate in gateList)
		{
			scrollList.AddItem(CreateItem(gate));
		}
		ShowPanel();
	}

	private GameObject CreateItem(PVEExploreGate gate)
	{
		GameObject item = null;
		// State 1 makes an open item that can be clicked; every other state makes a locked item
		// with its button disabled, which shows the required gate.
		if (gate.state == 1)
		{
			item = Instantiate(openItemPrefab) as GameObject;
			item.transform.FindChild("name").GetComponent<SpriteText>().Text = gate.name;
			item.transform.FindChild("level").GetComponent<SpriteText>().Text = gate.level;
			// The cost is prefixed with a colon; for example, a costAP of 5 shows ":5".
			item.transform.Find("cost AP/count").GetComponent<SpriteText>().Text = ":" + gate.costAP;
			
			SimpleSprite icon = item.transform.FindChild("icon").GetComponent<SimpleSprite>();
			icon.renderer.material.mainTexture = Resources.Load("city/explore/icon_" + gate.icon) as Texture;
			icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
			
			UIButton background = item.transform.FindChild("background").GetComponent<UIButton>();
			// The gate is stored on the button so OnItemPressed can recover it from the clicked
			// object.
			background.Data = gate;
			background.SetValueChangedDelegate(OnItemPressed);
		}
		else
		{
			item = Instantiate(lockItemPrefab) as GameObject;

			item.transform.Find("condition/count").GetComponent<SpriteText>().Text = gate.requireGate;
			
			
			SimpleSprite icon = item.transform.FindChild("icon").GetComponent<SimpleSprite>();
			icon.renderer.material.mainTexture = Resources.Load("city/explore/icon_" + gate.icon) as Texture;
			icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
			
			UIButton background = item.transform.FindChild("background").GetComponent<UIButton>();
			background.controlIsEnabled = false;
		}

		return item;
	}

	private void OnItemPressed(IUIObject obj)
	{
		PVEExploreGate gate = (obj as IEZDragDrop).Data as PVEExploreGate;
		if (gate.state == 1)
		{
			ExpPanelCtrl panel = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
			// The experience panel opens with this gate's RandomId, and the list hides behind it.
			panel.OpenSelf(this, ExpPanelCtrl.CreateArgs(6, gate.RandomId, -1));
			HidePanel();
		}
	}

	private void OnCloseBtnPressed(IUIObject obj)
	{
		HidePanel();
	}

	#region server

	public void SendLoadExploreList()
	{
		UJObject sender = UJObject.NewInstance();
		client.SendRequest((int)ECommandId.PVE_Explore_List, sender, true);
	}

	private void OnResponse(int cmd, UJObject param)
	{
		if (param == null)
		{
			Debug.Log("Response Error.Class PVEExplorePanelCtrl .cmd:" + cmd);
			return;
		}
		if (cmd == (int)ECommandId.PVE_Explore_List)
		{
			SendLoadExploreList_Itnl(param);
		}
	}

	private void SendLoadExploreList_Itnl(UJObject param)
	{
		int state = param.GetInt("state");
		// Any state other than Success is logged only, which leaves the previous list and the
		// hidden panel as they were.
		if (state != (int)ECommandResult.Success)
		{
			Debug.LogWarning("SendLoadExploreList_Itnl ST: " + state);
			return;
		}
		// The list is replaced, not appended to; a missing or empty data array still opens the
		// panel with no items.
		gateList = new List<PVEExploreGate>();
		UJArray array = param.GetUJArray("data");
		if (array != null && array.Size() > 0)
		{
			for (int i = 0; i < array.Size(); i++)
			{
				UJObject o = array.GetUJObject(i);
				PVEExploreGate gate = new PVEExploreGate();
				gate.LoadFromUJObject(o);
				gateList.Add(gate);
			}
		}
		OnExploreLoad();
	}


	#endregion
	
}
