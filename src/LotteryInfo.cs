/*
 * Requests the lottery contents from the server and reports picks back to it. SendLotteryRequest
 * creates a fresh requireLottery list, sends command 2600 and asks for city resources. The reply
 * arrives through OnResponse, and LoadFromUJObject turns each entry of the "data" array into a
 * LotteryItemInfo. Once the list holds exactly five items, every LotteryItemCtrl collected at
 * Awake refreshes its icon and count. SendLotteryInfo sends command 2601 with the chosen item and
 * cost, and the reply to it is only checked for its state, while cash changes come from the city
 * resource event and are shown on the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class LotteryInfo : MonoBehaviour
{
	public const int CMD_PVP_LOTTERY_INFO = 2600;
	public const int CMD_PVP_LOTTERY_CHECK = 2601;
	
	public int cash;

	NetClient client;
	public List<LotteryItemInfo> requireLottery;	
	
	LotteryItemCtrl[] lotteryItemCtrl;
	LotteryPanelCtrl lotteryPanelCtrl;
	
	/// <summary>
	/// Searches the scene on every access instead of caching, and yields null when no active
	/// LotteryInfo exists.
	/// </summary>
	public static LotteryInfo Instance
	{
		get{
			return FindObjectOfType(typeof(LotteryInfo)) as LotteryInfo;
		}
	}
	
	void Start()
	{
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		UserManager.Instance.AddCityResourceChangedEvent(OnCityResourceChange);
		
		lotteryPanelCtrl = FindObjectOfType(typeof(LotteryPanelCtrl)) as LotteryPanelCtrl;
	}
	
	void OnCityResourceChange(object sender, ChangeUIEventArgs args)
	{
		cash = (args.Data as CityResourceData).Cash;
		Debug.Log("cash amount :" + cash);
		
		lotteryPanelCtrl.jadeAmount.Text =string.Empty + cash;
	}

	void OnDestroy()
	{
		UserManager.Instance.RemoveCityResourceChangedEvent(OnCityResourceChange);
		if(client != null)
		{
			client.RemoveResponseListener(OnResponse);
		}
	}
	
	void Awake()
	{
		// Collected once in Awake, so only item controls that are active at that moment get
		// refreshed in LoadFromUJObject.
		lotteryItemCtrl =  FindObjectsOfType(typeof(LotteryItemCtrl)) as LotteryItemCtrl[];
	}
	
	void LoadFromUJObject(UJObject param)
	{
		int state = param.GetInt("state");
		// Any state other than 1 counts as a failure, and the server's msg text is shown instead
		// of loading items.
		if(state != 1)
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		
		UJArray itemList = param.GetUJArray("data");
		if(itemList != null && itemList.Size() > 0)
		{
			for(int i = 0, n = itemList.Size(); i < n; i++)
			{
				UJObject param1 = itemList.GetUJObject(i);
				
				LotteryItemInfo lotteryItemInfo = new LotteryItemInfo();
				lotteryItemInfo.id = param1.GetInt("id");
				lotteryItemInfo.count = param1.GetInt("count");
				lotteryItemInfo.icon = param1.GetInt("icon");
				lotteryItemInfo.iteLevel = param1.GetInt("itelevel");
				lotteryItemInfo.mainClass = param1.GetInt("class");
				requireLottery.Add(lotteryItemInfo);
			}
		}
		Debug.Log(itemList.Size());
		
		// The refresh runs only at a count of exactly five; the list is reset only in
		// SendLotteryRequest, so items from every reply since the last request are counted
		// together.
		if(requireLottery.Count == 5)
		{
			for(int i = 0;i < lotteryItemCtrl.Length;i++)
			{
				lotteryItemCtrl[i].LotteryItemIcoAndNum();
			}
		}
	}
	
	public void SendLotteryInfo(int id, int count, int cost)
	{
		Debug.Log(":" + id + ":" + count);
		UJObject root = UJObject.NewInstance();
		
		UJObject param = UJObject.NewInstance();
		param.PutInt("id", id);
		param.PutInt("count", count);
		// cost goes on the root object, while id and count go into the nested reward object.
		root.PutInt("cost", cost);
		root.PutUJObject("reward", param);
		
		client.SendRequest(CMD_PVP_LOTTERY_CHECK, root);
	}
	
	public void SendLotteryRequest() 
	{
		requireLottery = new List<LotteryItemInfo>();
		
		UJObject root = UJObject.NewInstance();
		client.SendRequest(CMD_PVP_LOTTERY_INFO, root);
		
		UserManager.Instance.SendLoadCityResource(false);
	}

	void SendOverInfo(UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning("LoadLotteryInfo: " + state);
			return;
		}
	}

	void OnResponse(int cmd, UJObject param)
	{
		if(param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error. Class LotteryInfo .cmd:" + cmd);
			return;
		}
		
		switch(cmd)
		{
		case CMD_PVP_LOTTERY_INFO:
			{
				LoadFromUJObject(param);
			}
			break;
			
		case CMD_PVP_LOTTERY_CHECK:
			{
				SendOverInfo(param);
			}
			break;
		}
	}
}
