/*
 * Handles the sign-in button. It sends the sign request through the scene's SigninPanelCtrl, waits
 * 0.8 seconds, then reads the result that the panel's reply handler stored in isOk and signMsg.
 */
using System.Collections;
using UnityEngine;

public class SignUIControl : MonoBehaviour
{
    public UIStateToggleBtn signToggleBtn;
	private GameObject signTip;
    private SigninPanelCtrl signPanel;

    private void Awake()
    {
        signPanel = SigninPanelCtrl.Instance();
		
    }

    private void OnPressSigninBtn()
    {
		
		signTip = GameObject.FindGameObjectWithTag("unsigntip");
        StartCoroutine(SendSever());
    }
	
	
	private IEnumerator SendSever()
	{
	    signPanel.SendToServer();
		// The result is read after a fixed delay. isOk holds whatever the panel's OnResponse last
		// stored when the wait ends.
		yield return new WaitForSeconds(0.8f);

		// For -1 and 1, the button is locked in its signed state and the message shown; 1 also
		// marks day signedNum in the calendar; 0 changes nothing.
		switch (signPanel.isOk)
		{
			case -1:
				signToggleBtn.SetToggleState(1);
				signToggleBtn.controlIsEnabled = false;
				
				if (signPanel.signMsg != null)
				{
					TipBoxCtrl.Instance.Show(signPanel.signMsg);
				}
				break;
			case 1:
				signToggleBtn.SetToggleState(1);
				signToggleBtn.controlIsEnabled = false;
				
				int sign = signPanel.signedNum;
				
				signPanel.SignDay(sign);
				if (signPanel.signMsg != null)
				{
					TipBoxCtrl.Instance.Show(signPanel.signMsg);
				}
				
				break;
			case 0:
				break;
		} 
		yield return null;
	}
}
