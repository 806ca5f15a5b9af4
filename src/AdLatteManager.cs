/*
 * Sends the device's macaddr value once to an ad-tracking endpoint and logs the XML result. Update
 * waits until ScopeHolder.attr holds macaddr, then starts the CallAdLatte coroutine. That reply,
 * and any NetClient response with command -990, goes through OnHttpResponse, which logs
 * RESULT_CODE and RESULT_MESSAGE.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using SelveLix;
using UnityEngine;

public class AdLatteManager : MonoBehaviour
{
	private NetClient client;

	private bool inited;

	private string requestUrl = "https://kr.adlatte.com/ad_mobile/ex_service/appexec_encrypt.php";

	private const int AD_CMD_ENCRYPT = -990;

	private void Start()
	{
		// When the global attribute adlatte_url is present, it replaces the built-in endpoint.
		this.requestUrl = ScopeHolder.globalAttr.GetValueOrDefault("adlatte_url", this.requestUrl);
		this.client = SelveLixManager.Instance.Client;
		this.client.AddHttpResponseListener(new NetClient.OnHttpResponseDelegate(this.OnHttpResponse));
	}

	private void Update()
	{
		// This check runs every frame, and inited makes the request start only once.
		if (!this.inited && ScopeHolder.attr.ContainsKey("macaddr"))
		{
			this.inited = true;
			base.StartCoroutine(this.CallAdLatte());
		}
	}

	private IEnumerator CallAdLatte()
	{
		string device_id = ScopeHolder.attr["macaddr"].ToString();
		string scheme = "sg";
		Dictionary<string, object> paratable = new Dictionary<string, object>();
		paratable.Add("device_id", device_id);
		paratable.Add("scheme", scheme);
		string url = this.requestUrl + "?" + Util.Dic2QueryStr(paratable);
		Debug.Log("CallAdLatte url: " + url);
		WWW www = new WWW(url);
		yield return www;
		// An error is only logged, and a non-empty body is still parsed below.
		if (www.error != null)
		{
			Debug.LogError("CallAdLatte error: " + www.error);
		}
		if (!string.IsNullOrEmpty(www.text))
		{
			this.OnHttpResponse(-990, www.text);
		}
		yield break;
	}

	internal void OnHttpResponse(int cmd, string resp)
	{
		if (cmd == -990)
		{
			Debug.Log("on adlatte response cmd: " + cmd + "message: " + resp);
			XmlDocument xmlDocument = new XmlDocument();
			// A null resolver keeps LoadXml from fetching external DTDs or entities.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(resp);
			Debug.Log("RESULT_CODE:" + xmlDocument.SelectSingleNode("RESULT/RESULT_CODE/text()").Value);
			Debug.Log("RESULT_MESSAGE:" + xmlDocument.SelectSingleNode("RESULT/RESULT_MESSAGE/text()").Value);
		}
	}
}
