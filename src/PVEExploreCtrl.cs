/*
 * Makes an exploration object in the city clickable: Awake creates a selection pivot and a name
 * label with localized text that follows this transform, and Start wires the object's 3D button to
 * OnExplorePressed. A press highlights the pivot for a fixed time, plays a sound and opens the
 * explore panel.
 */
using System.Collections;
using UnityEngine;

public class PVEExploreCtrl : MonoBehaviour {

	public GameObject namePanelPrefab;

	public GameObject selectPivotPrefab;

	private Renderer selectPivotRenderer;

	public Vector3 nameDelta;

	private void Awake()
	{
		GameObject pivotObj = Instantiate(selectPivotPrefab) as GameObject;
		selectPivotRenderer = pivotObj.renderer;
		
		GameObject nameTxtObj = Instantiate(namePanelPrefab) as GameObject;
		SpriteText name = nameTxtObj.GetComponentInChildren<SpriteText>();
		name.Text = I18NManager.Instance.GetProp("city.explore.funname");
		nameTxtObj.GetComponent<BillboardCtrl>().Init(transform, nameDelta);
	}

	private void Start()
	{
		GetComponent<UIButton3D>().SetValueChangedDelegate(OnExplorePressed);
	}

	public void OnExplorePressed(IUIObject obj)
	{
		StartCoroutine(HighlightBuilding());
		SoundManager.Instance.PlayExploreClick(audio);
		
		PVEExplorePanelCtrl panel = ResourceLoader.Instance.GetObjectOf<PVEExplorePanelCtrl>();
		panel.OpenSelf();
	}

	/// <summary>
	/// The renderer is only shown for Const.BUILDING_HIGHLIGHT_TIME seconds and is then hidden
	/// again.
	/// </summary>
	private IEnumerator HighlightBuilding()
	{
		selectPivotRenderer.enabled = true;
		yield return new WaitForSeconds(Const.BUILDING_HIGHLIGHT_TIME);
		selectPivotRenderer.enabled = false;
	}
}
