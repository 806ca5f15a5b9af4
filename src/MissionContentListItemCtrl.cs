/*
 * Fills the detail view of one mission: its title, first target, description and up to six reward
 * icons. Each reward is built from one of two prefabs depending on its kind.
 */
using System;
using UnityEngine;

public class MissionContentListItemCtrl : AbstractCommonListItemCtrl {
	
	public AttributeCompCtrl missTitleAtt;
	public AttributeCompCtrl missTargetAtt;
	public SpriteText missInfoTitle;
	public SpriteText missInfoDesc;
	public SpriteText missRewardTitle;
	
	public Transform[] pos;
	public Transform[] hideTran;
	public GameObject resIconPrefab;
	public GameObject bagItemPrefab;
	
	private MissionDetailData itemData;
	
	public MissionDetailData ItemData {
		get { return itemData; }
	}
	
	protected override void Init(System.Object sender, ChangeUIEventArgs args) {
		itemData = args.Data as MissionDetailData;
		//title
		missTitleAtt.LoadContent(I18NManager.Instance.GetProp("miss.content.title.left"),"[#000000]" + itemData.Tname);
		// Only the first target condition is shown.
		ConditonData<int,string> condition = itemData.MissTarget[0];
		missTargetAtt.LoadContent(I18NManager.Instance.GetProp("miss.content.target.left"),"[#000000]" + condition.Type2);
		//info
		missInfoTitle.Text = I18NManager.Instance.GetProp("miss.content.info.title");
		missInfoDesc.Text = "[#000000]" + itemData.Desc;
		//reward
		missRewardTitle.Text = I18NManager.Instance.GetProp("miss.content.reward.title");
		// Reward slots are emptied first so no earlier icons remain.
		foreach(Transform clealTran in pos){
			Util.Clear(clealTran,true);
		}
		//init special trophies
		foreach(Transform hide in hideTran){
			HideTransform(hide,false);
		}
		// order is the highest hideTran index passed false, with the reward count grouped in
		// pairs: 0 rewards pass true for every entry, 1 or 2 keep index 0, 3 or 4 keep 0 and 1,
		// and 5 or more keep 0 to 2. Example: 3 rewards give order 1, so hideTran[0] and [1] get
		// false and any later ones get true.
		int order;
		switch(itemData.SpecialTrophies.Count){
		case 0:
			order = -1;
			break;
		case 1:
		case 2:
			order = 0;
			break;
		case 3:
		case 4:
			order = 1;
			break;
		default:
			order = 2;
			break;
		}
		for(int i=hideTran.Length - 1;i>-1;i--){
			HideTransform(hideTran[i],i > order);
		}
		//from 0 to 5
		for(int i=0;i < itemData.SpecialTrophies.Count;i ++){
			// Rewards past index 5 are skipped, so at most six slots are filled; pos needs that
			// many entries when six or more rewards arrive.
			if(i > 5){
				break;
			}
			Trophies trophy = itemData.SpecialTrophies[i];
			Transform parent = pos[i];
			if(trophy.mainClass == Trophies.BAGITEM){
				//bag item
				GameObject go = CreateBagItem(trophy.displayId,trophy.level,trophy.level);
				go.transform.AsChild(parent);
			}else{
				//common item
				GameObject go = CreateItemIcon(trophy.displayId,trophy.count);
				go.transform.AsChild(parent);
				// Plain icons sit 8 units above their slot's origin.
				go.transform.localPosition = Vector3.up * 8;
			}
		}
	}
	
	protected override void UpdateItem(System.Object sender, ChangeUIEventArgs args) {
	}
	
	void OnDestroy(){
		itemData = null;
	}
	
	//------------------------------
	// create item icon
	//------------------------------
	private GameObject CreateItemIcon(int display,int count){
		GameObject go = Instantiate(resIconPrefab) as GameObject;
		SpriteText countText = go.transform.FindChild("count").GetComponent<SpriteText>();
		countText.Text = "[#000000]+" + count;
		SimpleSprite icon = go.transform.FindChild("item icon").GetComponent<SimpleSprite>();
		// The icon sprite is 64 by 64, with its UVs looked up from the display index.
		icon.Setup(64f,64f,Util.GetUVByIndex(display),new Vector2(64f,64f));
		icon.InitUVs();
		icon.Unclip();
		return go;
	}
	
	//------------------------------
	// create bag item icon
	//------------------------------
	private GameObject CreateBagItem(int display,int level,int quality){
		GameObject go = Instantiate(bagItemPrefab) as GameObject;
		UIStateToggleBtn bgToggleBtn = go.GetComponent<UIStateToggleBtn>();
		SpriteText levelText = go.transform.FindChild("level").GetComponent<SpriteText>();
		SimpleSprite iconSprite = go.transform.FindChild("icon").GetComponent<SimpleSprite>();
		// The texture is loaded from Resources by display id and shown in full, and the background
		// toggle is set to the state named st_ followed by the quality.
		Texture2D icon = Resources.Load("general/bag item/" + display) as Texture2D;
		iconSprite.renderer.materials[0].mainTexture = icon;
		iconSprite.SetUVs(Rect.MinMaxRect(0.0f,0.0f,1.0f,1.0f));
		levelText.Text = string.Format(I18NManager.Instance.GetProp("general.my.equipment.level"),level);
		bgToggleBtn.SetToggleState("st_" + quality,true);
		return go;
	}
}
