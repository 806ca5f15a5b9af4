using UnityEngine;

public abstract class AbstractBasePanelCtrl : MonoBehaviour {
	public delegate void PanelStartBringDelegate();
	public delegate void PanelCompleteBringDelegate();
	public delegate void PanelStartDismissDelegate();
	public delegate void PanelCompleteDismissDelegate();

	public PanelStartBringDelegate OnPanelStartBring;
	public PanelCompleteBringDelegate OnPanelCompleteBring;
	public PanelStartDismissDelegate OnPanelStartDismiss;
	public PanelCompleteDismissDelegate OnPanelCompleteDismiss;

	protected virtual void Awake() {
	}

	public virtual void Init() {
	}

	protected virtual void Init(object sender, ChangeUIEventArgs args) {
	}

	public virtual void ShowPanel() {
	}

	public virtual void HidePanel() {
	}

	protected abstract UIPanelBase GetBasePanel();

	protected virtual void OnDestroy() {
	}
}
