/*
 * Binds a 3D button to a PVE gate. UpdateGateInfo stores the gate, and a press acts only when the
 * gate state is OPEN or OCCUPIED: it flashes the matching city marker and opens the intro panel
 * with the gate's intro text. Confirming the intro hides it and opens the experience panel for
 * that gate's Id.
 */
using UnityEngine;
using System.Collections;

public class GateCtrl : MonoBehaviour
{
	private PVEGate gate;

	public PVEGate Gate {
		get {
			return gate;
		}
	}

	void Start ()
	{
		UIButton3D btn=gameObject.GetComponent<UIButton3D>() as UIButton3D;
		btn.SetValueChangedDelegate (OnPressGate);
	}

	public void UpdateGateInfo (PVEGate pveGate)
	{
		this.gate = pveGate;
	}

	/// <summary>
	/// UpdateGateInfo must run before the first press, since this reads gate.State straight away.
	/// </summary>
	public void OnPressGate (IUIObject obj)
	{		
		if (this.gate.State == PVEGate.OPEN || this.gate.State == PVEGate.OCCUPIED) {
			StartCoroutine (Highlight ());
			GateIntroCtrl intro = ResourceLoader.Instance.GetObjectOf<GateIntroCtrl> () as GateIntroCtrl;
			intro.okeyBtn.SetValueChangedDelegate (OnPressIntroOk);
			// The gate travels in the ok button's Data, and OnPressIntroOk reads it back from
			// there.
			intro.okeyBtn.Data = this.gate;
			intro.Init (this.gate.Intro);
		}
	}
	

	
	private IEnumerator Highlight ()
	{				
		// The path is built from MapIndex; for example, MapIndex 3 finds "city_3/tx_city". If no
		// such object exists, nothing flashes.
		GameObject txCity = GameObject.Find ("city_" + this.gate.MapIndex + "/tx_city");
		if (null != txCity) {
			txCity.renderer.enabled = true;			
			yield return new WaitForSeconds (0.3f);
			txCity.renderer.enabled = false;
		}

	}

	private void OnPressIntroOk (IUIObject obj)
	{
		PVEGate pveGate = (PVEGate)(((UIButton)obj).Data);
		GateIntroCtrl intro = ResourceLoader.Instance.GetObjectOf<GateIntroCtrl>() as GateIntroCtrl;
		intro.HidePanel();
		ExpPanelCtrl expCtrl = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl> () as ExpPanelCtrl;
		ChangeUIEventArgs args = ExpPanelCtrl.CreateArgs (1, pveGate.Id, -1);
		expCtrl.OpenSelf (this, args);
	}
}
