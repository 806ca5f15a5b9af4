/*
 * Nameplate for a league building. Init binds the billboard to the given transform only on the
 * first call, then on every call resets the pinch state and writes the name and an "lv"-prefixed
 * level.
 */
using UnityEngine;

/// <summary>
/// 联盟功能建筑名牌
/// </summary>
public class LeagueFuncBuildingNamePanel : MonoBehaviour {
	
	public SpriteText levelText;
	
	public SpriteText nameText;

	private bool isInit;

	public BillboardCtrl billCtrl;
	
	public InOutAfterPinchDist pinchDishh; 
	
	void Awake () {
		
	}
	
	public void Init(Transform tran, int level, string name){
		if (!isInit){
			billCtrl.Init(tran, new Vector3 (0f, 0f, 0f));
			isInit = true;
		}
		pinchDishh.SetState(false);
		nameText.Text = name;
		levelText.Text = "lv" + level;
	}
}
