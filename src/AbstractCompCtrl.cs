/*
 * Base for panel content controllers: Init runs once on the first Start. FlushContent calls
 * LoadContent only on its first call and UpdateContent on every call, so one-time setup belongs in
 * LoadContent. The scale helpers hide a transform by shrinking it to zero and show it again at
 * unit scale.
 */
#region namespace
using UnityEngine;
#endregion

public abstract class AbstractCompCtrl : MonoBehaviour {
	private bool isInitComplete = false;
	private bool isLoadContent = false;
	protected object gj;

	public object ContentData {
		get {
			return gj;
		}
	}
	//-------system method
	private void Start () {
		if(!isInitComplete) {
			isInitComplete = true;
			Init();
		}
	}
	
	protected virtual void Awake() {}

	//--------------
	protected virtual void Init () {}
	
	
	//--------------
	public void FlushContent (object sender, ChangeUIEventArgs args) {
		if(!isLoadContent) {
			isLoadContent = true;
			LoadContent(sender, args);
		}
			
		UpdateContent(sender, args);
	}
	
	
	
	//-----------tab 子类需实现的方法
	protected virtual void OnTabPanelChange () {}
	
	protected virtual void OnTabPanelClosed() {}
	
	protected virtual void ReleaseTabResource() {}
	
	protected virtual void OnPanelStartBring1() {}
	protected virtual void OnPanelCompleteBring1() {}
	
	protected virtual void OnPanelStartDismiss1() {}
	
	protected abstract void LoadContent (object sender, ChangeUIEventArgs args);
	protected abstract void UpdateContent (object sender, ChangeUIEventArgs args);
	
	//-------------util
	public bool IsHideTransform (Transform trans) {
		// Any scale within 0.0001 of zero counts as hidden, which matches the Vector3.zero set by
		// HideTransform.
		return Vector3.Distance(trans.localScale, Vector3.zero) < 0.0001;
	}
	
	public void HideTransform (Transform trans, bool hide) {
		trans.localScale = hide ? Vector3.zero : Vector3.one;
	}
}
