using UnityEngine;

/// <summary>
/// The loading screen shown while a scene loads. It outlives scene changes, so the scene that
/// finishes loading hides it; ShowPanel starts the bar from empty and SetProgressBar moves it.
/// </summary>
public class LevelLoadCtrl : AbstractBasePanelCtrl {
	public UIProgressBar progressBar;

	public static LevelLoadCtrl Instance {
		get {
			return ResourceLoader.Instance.GetObjectOf<LevelLoadCtrl>();
		}
	}

	protected override void Awake() {
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	public override void ShowPanel() {
		progressBar.Value = 0f;
		base.ShowPanel();
	}

	/// <summary>
	/// progress runs from 0 (nothing loaded) to 1 (done); values outside are held at the ends.
	/// </summary>
	public void SetProgressBar(float progress) {
		progressBar.Value = Mathf.Clamp01(progress);
	}
}
