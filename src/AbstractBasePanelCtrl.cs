using UnityEngine;

/// <summary>
/// Base of the game's panel controllers. Init runs once, from Start or from the first ShowPanel.
/// ShowPanel brings the EZ GUI panel from GetBasePanel in and HidePanel dismisses it; the start
/// delegates fire as the transition begins, the complete delegates when the panel reports the end
/// of that transition.
/// </summary>
public abstract class AbstractBasePanelCtrl : MonoBehaviour {
	public delegate void PanelStartBringDelegate();
	public delegate void PanelCompleteBringDelegate();
	public delegate void PanelStartDismissDelegate();
	public delegate void PanelCompleteDismissDelegate();

	public PanelStartBringDelegate OnPanelStartBring;
	public PanelCompleteBringDelegate OnPanelCompleteBring;
	public PanelStartDismissDelegate OnPanelStartDismiss;
	public PanelCompleteDismissDelegate OnPanelCompleteDismiss;

	private bool isInit;
	private bool isShowing;
	private bool startAnyTransition;

	/// <summary>
	/// True from ShowPanel until the next HidePanel.
	/// </summary>
	public bool IsShowing {
		get {
			return isShowing;
		}
	}

	/// <summary>
	/// True while a bring-in or dismiss started here has not reported its end.
	/// </summary>
	public bool StartAnyTransition {
		get {
			return startAnyTransition;
		}
	}

	protected virtual void Awake() {
	}

	/// <summary>
	/// Unity calls this before the first Update; panels also call it by hand so Init has run
	/// before they are used. Init runs only the first time.
	/// </summary>
	protected void Start() {
		InitPanel();
	}

	protected void InitPanel() {
		if (isInit) {
			return;
		}
		isInit = true;
		Init();
	}

	public virtual void Init() {
	}

	public virtual void ShowPanel() {
		// Init first, so the hooks it sets are in place when the transition reports.
		InitPanel();
		UIPanelBase panel = GetBasePanel();
		isShowing = true;
		startAnyTransition = true;
		if (OnPanelStartBring != null) {
			OnPanelStartBring();
		}
		panel.AddTempTransitionDelegate(OnBringInComplete);
		panel.BringIn();
	}

	public virtual void HidePanel() {
		UIPanelBase panel = GetBasePanel();
		isShowing = false;
		startAnyTransition = true;
		if (OnPanelStartDismiss != null) {
			OnPanelStartDismiss();
		}
		panel.AddTempTransitionDelegate(OnDismissComplete);
		panel.Dismiss();
	}

	private void OnBringInComplete(UIPanelBase panel, EZTransition transition) {
		// A HidePanel that followed before the bring-in ended reports for itself.
		if (!isShowing) {
			return;
		}
		startAnyTransition = false;
		if (OnPanelCompleteBring != null) {
			OnPanelCompleteBring();
		}
	}

	private void OnDismissComplete(UIPanelBase panel, EZTransition transition) {
		if (isShowing) {
			return;
		}
		startAnyTransition = false;
		if (OnPanelCompleteDismiss != null) {
			OnPanelCompleteDismiss();
		}
	}

	protected abstract UIPanelBase GetBasePanel();

	protected virtual void OnDestroy() {
		OnPanelStartBring = null;
		OnPanelCompleteBring = null;
		OnPanelStartDismiss = null;
		OnPanelCompleteDismiss = null;
	}

	public bool IsHideTransform(Transform trans) {
		// Hidden means the scale is within 0.0001 of zero.
		return Vector3.Distance(trans.localScale, Vector3.zero) < 0.0001;
	}

	public void HideTransform(Transform trans, bool hide) {
		trans.localScale = hide ? Vector3.zero : Vector3.one;
	}
}
