/*
 * Tip for an unbound account, with handlers wired in Awake. Cancel only dismisses the tip.
 * Register dismisses it and then opens the register form through the parent WSAccountPanel.
 */
using UnityEngine;

public class WSTempAccTipUI : MonoBehaviour {
	public UIButton btnCancel;
	public UIButton btnRegister;
	
	private WSAccountPanel panelManager;
	
	void Awake () {
		btnCancel.SetValueChangedDelegate(OnPressCancel);
		btnRegister.SetValueChangedDelegate(OnPressRegister);
		panelManager = transform.parent.GetComponent<WSAccountPanel>();
	}
	
	private void OnPressRegister(IUIObject obj){
		panelManager.Dismiss();
		panelManager.OpenRegister();
	}
	
	private void OnPressCancel(IUIObject obj){
		panelManager.Dismiss();
	}
}
