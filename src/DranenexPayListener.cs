/*
 * Receives Alipay and ShenZhouFu payment results, plus the chosen payment method, through public
 * methods that take a string or no argument, and passes each one to its Action field. Each field
 * is cleared right after it is invoked, so it fires at most once per assignment. A call with no
 * field set is ignored, but any parsing still runs first. Awake renames the GameObject to the
 * class name and keeps it across scene loads.
 */
using System;
using UnityEngine;

public class DranenexPayListener : MonoBehaviour
{
	public Action<int> dranenexPayListResultCallBack;

	public Action dranenexPayErrorCallBack;

	public Action<int, string> dranenexAlipayPayFinishCallBack;

	public Action dranenexAlipayPayInstallMobileSecurePayCallBack;

	public Action<string> dranenexAlipayCheckSignErrorCallBack;

	public Action<int> dranenexShenZhouFuPayFinishCallBack;

	public Action dranenexShenZhouFuPayCancelCallBack;

	private void Awake()
	{
		base.gameObject.name = base.GetType().ToString();
		// Passing the component still marks its whole GameObject to persist.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public void DranenexAlipayCallbackPayFinish(string sucInfo)
	{
		// The message has the form code$info, so 12$done gives code 12 and info "done". Without a
		// dollar sign IndexOf returns -1 and Substring throws, even when no callback is set.
		int index = sucInfo.IndexOf('$');
		int resultCode = Convert.ToInt32(sucInfo.Substring(0, index));
		string resultInfo = sucInfo.Substring(index + 1, sucInfo.Length - index - 1);
		if (this.dranenexAlipayPayFinishCallBack != null)
		{
			this.dranenexAlipayPayFinishCallBack(resultCode, resultInfo);
			this.dranenexAlipayPayFinishCallBack = null;
		}
	}

	/// <summary>
	/// Alipay and ShenZhouFu errors share dranenexPayErrorCallBack, so whichever arrives first
	/// consumes it.
	/// </summary>
	public void DranenexAlipayCallbackPayError()
	{
		if (this.dranenexPayErrorCallBack != null)
		{
			this.dranenexPayErrorCallBack();
			this.dranenexPayErrorCallBack = null;
		}
	}

	public void DranenexAlipayCallbackInstallMobileSecurePay()
	{
		if (this.dranenexAlipayPayInstallMobileSecurePayCallBack != null)
		{
			this.dranenexAlipayPayInstallMobileSecurePayCallBack();
			this.dranenexAlipayPayInstallMobileSecurePayCallBack = null;
		}
	}

	public void DranenexAlipayCallbackCheckSignError(string resultString)
	{
		if (this.dranenexAlipayCheckSignErrorCallBack != null)
		{
			this.dranenexAlipayCheckSignErrorCallBack(resultString);
			this.dranenexAlipayCheckSignErrorCallBack = null;
		}
	}

	public void DranenexShenZhouFuCallbackPayFinish(string resultStr)
	{
		// A non-numeric string throws FormatException here, and a null string converts to 0.
		int resultCode = Convert.ToInt32(resultStr);
		if (this.dranenexShenZhouFuPayFinishCallBack != null)
		{
			this.dranenexShenZhouFuPayFinishCallBack(resultCode);
			this.dranenexShenZhouFuPayFinishCallBack = null;
		}
	}

	public void DranenexShenZhouFuCallbackPayError()
	{
		if (this.dranenexPayErrorCallBack != null)
		{
			this.dranenexPayErrorCallBack();
			this.dranenexPayErrorCallBack = null;
		}
	}

	public void DranenexShenZhouFuCallbackPayCancel()
	{
		if (this.dranenexShenZhouFuPayCancelCallBack != null)
		{
			this.dranenexShenZhouFuPayCancelCallBack();
			this.dranenexShenZhouFuPayCancelCallBack = null;
		}
	}

	public void DranenexPayListShenZhouFu()
	{
		// The chosen method is reported as a code: 1 for Alipay, 2 for ShenZhouFu and 3 for
		// cancel.
		if (this.dranenexPayListResultCallBack != null)
		{
			this.dranenexPayListResultCallBack(2);
			this.dranenexPayListResultCallBack = null;
		}
	}

	public void DranenexPayListAlipay()
	{
		if (this.dranenexPayListResultCallBack != null)
		{
			this.dranenexPayListResultCallBack(1);
			this.dranenexPayListResultCallBack = null;
		}
	}

	public void DranenexPayListCancel()
	{
		if (this.dranenexPayListResultCallBack != null)
		{
			this.dranenexPayListResultCallBack(3);
			this.dranenexPayListResultCallBack = null;
		}
	}
}
