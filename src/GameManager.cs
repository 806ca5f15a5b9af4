using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

/// <summary>
/// Game-wide switches and the shop's server orders. IsShowShop follows the server's switch1
/// (serverconfig of the player info): with it off, the game never routes the player to the shop.
/// An order request is answered through severRequestDranenexOrderCallBack with the reply's
/// "orderid" and "prid"; the callbacks are one-shot and are cleared once the reply arrives.
/// </summary>
public class GameManager : MonoBehaviour {
	public const int CMD_DRANENEX_GET_ORDER = 1014;
	public const int CMD_REFRESH_ORDER_STATE = 1015;

	private static GameManager instance;

	public Action<Dictionary<string, string>> severRequestDranenexOrderCallBack;

	private NetClient client;

	public static GameManager GetInstance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(GameManager)) as GameManager;
		}
		if (instance == null) {
			instance = new GameObject("GameManager").AddComponent<GameManager>();
		}
		return instance;
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	}

	public bool IsShowShop {
		get {
			return UserManager.Instance.playerInfo.Switch1 == 1;
		}
	}

	public void SendLoadDranenexGetOrder(int gid, string productId, PaymentType paymentType) {
		UJObject param = UJObject.NewInstance();
		param.PutInt("gid", gid);
		param.PutUtfString("productid", productId);
		param.PutInt("paytype", (int)paymentType);
		param.PutLong("cid", UserManager.Instance.playerInfo.CityId);
		client.SendRequest(CMD_DRANENEX_GET_ORDER, param, true);
	}

	/// <summary>Asks the server to check the order's payment, whatever the pay SDK reported.</summary>
	public void SendRefreshOrderState(long prid) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("prid", prid);
		client.SendRequest(CMD_REFRESH_ORDER_STATE, param, false);
	}

	private void OnResponse(int cmd, UJObject param) {
		if (param == null) return;
		if (cmd == CMD_DRANENEX_GET_ORDER) {
			LoadOrder(param);
		} else if (cmd == CMD_REFRESH_ORDER_STATE) {
			if (param.GetInt("state") != 1) {
				TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
				return;
			}
			UserManager.Instance.SendLoadCityResource(false);
		}
	}

	private void LoadOrder(UJObject param) {
		Action<Dictionary<string, string>> callback = severRequestDranenexOrderCallBack;
		severRequestDranenexOrderCallBack = null;
		if (param.GetInt("state") != 1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		Dictionary<string, string> order = new Dictionary<string, string>();
		order["orderid"] = param.GetUtfString("orderid");
		order["prid"] = Convert.ToString(param.GetLong("prid"));
		if (callback != null) {
			callback(order);
		}
	}
}
