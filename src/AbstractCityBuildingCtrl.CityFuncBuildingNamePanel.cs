/*
 * Name label for a city building. It shows "Lv<level> <name>" and rewrites it on CityManager
 * state-change events for the same building Id. Prototype 13 shows only the name. Awake finds
 * CityManager, so Init must come after Awake. Start disables the background button's collider so
 * the label takes no clicks. SetState switches every child renderer, including inactive ones.
 */
using UnityEngine;
public class CityFuncBuildingNamePanel : MonoBehaviour {
	public SpriteText name;
	public UIButton backGroundBtn;
	private CityBuilding cb;
	
	private CityManager cityManager;

	void Awake(){
		cityManager=FindObjectOfType(typeof(CityManager))as CityManager;
	}
	//setting a particular building with id and object
	public void Init(CityBuilding building){
		cityManager.OnBuildingStateUp+=OnCompleteBuilding;
		this.cb=building;
		// For example, a level 3 building named Barracks shows "Lv3 Barracks".
		if(building.PrototypeId != 13){
			this.name.Text="Lv"+cb.Level+" "+cb.Name;
		}else{
			this.name.Text=cb.Name;
		}
	}
	
	void Start () {
		// The button's Start is called directly before its collider is disabled.
		this.backGroundBtn.Start();
		this.backGroundBtn.collider.enabled=false;
	}
	
	private void OnCompleteBuilding(CityBuilding other,CityBuilding self){
		if(this.cb.Id != other.Id){
			return;
		}
		if(other.PrototypeId != 13){
			this.name.Text="Lv"+other.Level+" "+other.Name;
		}else{
			this.name.Text=other.Name;
		}
	}
	
	public void SetState(bool enabled){
		Renderer[] renders=this.transform.GetComponentsInChildren<Renderer>(true);
		foreach(Renderer r in renders){
			r.enabled=enabled;
		}
	}
}
