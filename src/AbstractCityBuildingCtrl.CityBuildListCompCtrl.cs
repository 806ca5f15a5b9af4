/*
 * One row of the upgrade list. UpdateContent binds a CityBuilding from args.Data, or clears the
 * row when Data is null, and shows its name and next level. Update then counts down to FinishTime
 * every frame. When time runs out, the row stops ticking and calls the delegate from
 * args.SendDelegate once; the list panel uses that call to reload. ClearContent resets the text,
 * the building, the delegate and the button.
 */
using SelveLix.Data;
using UnityEngine;
public class CityBuildListCompCtrl : AbstractCompCtrl {
	public SpriteText cityName;
	public SpriteText cityLevel;
	public SpriteText upTime;

	public UIButton upBtn;
	
	private CityBuilding upgradeBuilding;
	private Util.UIEventHandler callBack;
	private bool inited;

	public CityBuilding UpgradeBuilding {
		get {
			return this.upgradeBuilding;
		}
	}
	private void Update(){
		if(!this.inited){
			return;
		}
		long remainTime;
		bool b=Util.QuickJudgeTimeState(this.upgradeBuilding.FinishTime,out remainTime);
		// A negative remaining time is clamped so that the display reads zero instead of a
		// negative count.
		if(remainTime < 0 ){
			remainTime=0;
		}
		this.upTime.Text= DateTimeUtil.GetTimeStr(remainTime,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
		if(!b){
			// Ticking stops before the callback runs, so the callback fires only once per binding.
			this.inited=false;
			if(this.callBack != null){
				this.callBack(this,new ChangeUIEventArgs(this.upgradeBuilding));
			}
		}
	}
	//CityBuildListPanelCtrl -call
	public void ClearContent(){
		this.inited=false;
		this.callBack=null;

		this.cityName.Text=this.cityLevel.Text=this.upTime.Text=string.Empty;
		this.upgradeBuilding=null;
		
		this.HideTransform(this.upBtn.transform,true);
	}

	
	protected override void Awake(){
		base.Awake();
	}

	
	
	protected override void Init(){
		base.Init();
	}

	
	protected override void LoadContent(object sender, ChangeUIEventArgs args){
		
	}

	protected override void UpdateContent(object sender,ChangeUIEventArgs args){
		this.upgradeBuilding=args.Data as CityBuilding;
		
		// If SendDelegate is not a UIEventHandler, the cast gives null and expiry is not reported.
		this.callBack=args.SendDelegate as Util.UIEventHandler;
		
		if(this.upgradeBuilding==null ){
			this.cityName.Text=this.cityLevel.Text=this.upTime.Text= string.Empty;
			
			this.HideTransform(this.upBtn.transform,true);
			
			this.inited=false;
			return;
		}
		
		this.HideTransform(this.upBtn.transform,false);
		
		// Shows the target level: a building at level 4 is shown as level 5.
		this.cityLevel.Text=string.Format(I18NManager.Instance.GetProp("upgrade.list.comp.level"),this.upgradeBuilding.Level +1);
		
		this.cityName.Text= this.upgradeBuilding.Name;
		
		// Placeholder text that the first Update overwrites with the countdown.
		this.upTime.Text=I18NManager.Instance.GetProp("common.time.default.time");
		this.inited=true;
	}
}
