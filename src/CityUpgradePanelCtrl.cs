/*
 * Runs the building upgrade dialog for whichever building controller opens it. A caller passes a
 * sender, a callback and a BuildingUpgradeInfo to ShowPanel, which stores them and calls LoadPanel
 * to fill the labels, set the upgrade button and open the panel if it is hidden. The upgrade,
 * close and background buttons and the start-bring hook all go through QuickCallBack, which hands
 * a command constant to the stored callback and then acts on the two flags it returns. After the
 * panel finishes hiding, the dismiss hook clears the stored caller state, so each ShowPanel starts
 * with its own caller.
 */
using UnityEngine;

public class CityUpgradePanelCtrl: AbstractBasePanelCtrl{
	
	public const int BTN_CMD_START_SHOW = 1;
	
	public const int BTN_CMD_UPGRADE = 2;
	
	public const int BTN_CMD_CANCEL = 3;
	
	public UIPanelBase panel;
	
	public SpriteText picTitle;
	
	public SpriteText curLevel;
	
	public SpriteText nextLevel;
	
	public SpriteText curDesc;
	
	public SpriteText conditionTitle;
	
	public SpriteText positionText;
	
	public SpriteText gold;
	
	public SpriteText wood;
	
	public SpriteText time;
	
	public UIButton upgradeBtn;
	
	public UIButton closeBtn;
	
	public UIButton backGroundBtn;
	
	private BuildingUpgradeInfo upgradeInfo;
	
	private CityManager cityManager;
	
	private Util.ChangeUIEventCallBack callback;
	
	private object sender;

	private ChangeUIEventArgs attribute;
	
	public SpriteText maxLevelText;//等级已经满级显示的文本
	
	public Transform canUpTran;//不存在于升级的时候显示的东西CurLevel,nextLevel,CurDesc
	
	public Transform hideNextTran; //强制升级是,去掉下一级的
	
	public CityUpgradePanelCtrl(){
		
	}
	
	protected override void Awake(){
		base.Awake();
		// LoadPanel finds the building through this CityManager, so the panel needs one in its
		// scene.
		this.cityManager = (CityManager)GameObject.FindObjectOfType(typeof(CityManager));
	}
	
	/// <summary>
	/// Runs once hiding is complete and drops everything stored by the last ShowPanel, so no old
	/// callback fires on a later show.
	/// </summary>
	private void OnPanelCompleteDismiss1(){
		this.upgradeInfo = null;
		this.callback = null;
		this.sender = null;
		this.attribute = null;
	}
	
	private void OnPanelStartBring1(){
		this.QuickCallBack( BTN_CMD_START_SHOW, this.sender, ChangeUIEventArgs.Empty);
	}
	
	/// <summary>
	/// The dismiss and start-bring hooks are assigned with =, which replaces any handler set
	/// before. The background button closes the panel in the same way as the close button.
	/// </summary>
	public override void Init(){
		this.upgradeBtn.SetValueChangedDelegate(OnPressUpgrade);
		this.closeBtn.SetValueChangedDelegate(OnPressClose);
		this.backGroundBtn.SetValueChangedDelegate(OnPressClose);
		this.upgradeBtn.Text = I18NManager.Instance.GetProp("upgrade.btn.text");
		this.conditionTitle.Text = I18NManager.Instance.GetProp("upgrade.condition");
		this.OnPanelCompleteDismiss = new AbstractBasePanelCtrl.PanelCompleteDismissDelegate(this.OnPanelCompleteDismiss1);
		this.OnPanelStartBring = new AbstractBasePanelCtrl.PanelStartBringDelegate(this.OnPanelStartBring1);
	}
	
	/// <summary>
	/// canClick starts true and each failed check clears it. The checks are: the building is
	/// upgrading, being created or in the finish-only state; the next level is full; the first
	/// requirement is unmet; or there is too little gold or wood. Example: 500 gold against
	/// CostGood 800 disables the button even when wood is enough. Calling this again while the
	/// panel is showing only refreshes the contents.
	/// </summary>
	public void LoadPanel(BuildingUpgradeInfo upgradeInfo ){

		CityBuilding building = this.cityManager.GetCityBuildingById(upgradeInfo.CurData.Cbid);
		this.picTitle.Text = string.Format( I18NManager.Instance.GetProp("upgrade.pic.title"), upgradeInfo.CurData.Name );
		string text = string.Empty;
		//能否点击升级
		bool canClick = true;
		//是否满级了
		bool isLevelFull = false;
		//建筑升级中
		if( building.State == CityBuilding.BUILDING_STATE_UPGRADING
		   || building.State == CityBuilding.BUILDING_STATE_CREATING
		   || building.State == CityBuilding.BUILDING_STATE_FINISH_ONLY){
			
			canClick = false;
			
		}else if( building.State == CityBuilding.BUILDING_STATE_NORMAL){
			
		}
		CityBuilding govBuilding = this.cityManager.GoveBuilding;
		
		//LevelFull 为1,为满级了
		if(upgradeInfo.NextData.LevelFull==1)
		{
			canClick=false;
			isLevelFull=true;
		}

		
		if(!isLevelFull)
		{
			// Only the first required building is checked, so RequireBuildings must hold at least
			// one entry here.
			CityRequireConditonData condition = (CityRequireConditonData)upgradeInfo.NextData.RequireBuildings[0];
			
			if( condition.IsOpen() ){
				text = string.Empty;
			}else{
				canClick = false;
				text = "[#ff0000]" + condition.Desc;
			}

			
			this.curDesc.Text = upgradeInfo.NextData.NextDesc;
			this.positionText.Text = text;
			this.maxLevelText.Text	= string.Empty;
			HideTransform(this.canUpTran,false);
			HideTransform(this.hideNextTran,false);
			this.curLevel.Text = string.Format( I18NManager.Instance.GetProp("upgrade.cur.level"), upgradeInfo.CurData.Level) ;
			this.nextLevel.Text = string.Format( I18NManager.Instance.GetProp("upgrade.cur.level"), upgradeInfo.NextData.NextLevel);
			CityResourceData cityResData = UserManager.Instance.CityResourceData;
			if( cityResData.GoldAmount < upgradeInfo.NextData.CostGood ){
				canClick = false;
				text = Color.red + System.Convert.ToString(upgradeInfo.NextData.CostGood);
			}else{
				text = System.Convert.ToString(upgradeInfo.NextData.CostGood);
			}
			this.gold.Text = text;
			if( cityResData.WoodAmount < upgradeInfo.NextData.CostWood ){
				canClick = false;
				text = Color.red + System.Convert.ToString(upgradeInfo.NextData.CostWood);
			}else{
				text = System.Convert.ToString(upgradeInfo.NextData.CostWood);
			}
			this.wood.Text = text;
			// The shown time is CostTime reduced by the fraction AdditionRes and cast to long. For
			// example, CostTime 3600 with AdditionRes 0.25 gives 2700, which is formatted as a
			// countdown.
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(string.Format( I18NManager.Instance.GetProp("upgrade.lefttime"), DateTimeUtil.GetTimeStr((long)(upgradeInfo.NextData.CostTime*(1-upgradeInfo.NextData.AdditionRes)),DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN)));
			if(upgradeInfo.NextData.HasAddition()){
				strBuilder.Insert(0,"[#78ff27]");
			}
			this.time.Text = strBuilder.ToString();
		}else{
			//满级了
			this.maxLevelText.Text = string.Format( I18NManager.Instance.GetProp("upgrade.cur.level"), upgradeInfo.CurData.Level) ;
			this.curLevel.Text = this.nextLevel.Text = string.Empty;
			this.curDesc.Text = upgradeInfo.CurData.Desc;
			HideTransform(this.canUpTran,true);
			HideTransform(this.hideNextTran,true);//label层级有问题自动遮住，暂时用此方法错开位置
			canClick = false;
		}
		//检测升级按钮是否显示
	
		this.upgradeBtn.controlIsEnabled = canClick;
		
		if ( !this.IsShowing ){
			this.ShowPanel();
		}
		
	}
	
	/// <summary>
	/// The caller context is stored before LoadPanel, because LoadPanel may open the panel and the
	/// start-bring hook then reports to the stored callback and sender.
	/// </summary>
	public void ShowPanel(object sender, Util.ChangeUIEventCallBack callBack, ChangeUIEventArgs attribute, BuildingUpgradeInfo upgradeInfo) {
		this.upgradeInfo = upgradeInfo;
		this.callback = callBack;
		this.sender = sender;
		this.attribute = attribute;
		this.LoadPanel(upgradeInfo);
	}
	
	public void OnPressUpgrade( IUIObject obj ){
		this.QuickCallBack( BTN_CMD_UPGRADE, this.sender, ChangeUIEventArgs.Empty );
	}
	
	private void OnPressClose(IUIObject obj){
		this.QuickCallBack( BTN_CMD_CANCEL, this.sender, ChangeUIEventArgs.Empty );
	}
	
	protected override UIPanelBase GetBasePanel() {
		return this.panel;
	}
	
	public override void HidePanel() {
		base.HidePanel();
	}
	
	public override void ShowPanel() {
		base.ShowPanel();
	}
	
	/// <summary>
	/// When destoryCallBack is set, the caller's callback and attribute are detached, so later
	/// presses are ignored until the next ShowPanel. The other out flag hides the panel. Both flags
	/// are read only when a callback is stored.
	/// </summary>
	private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args) {
		if ( this.callback != null) {
			bool flag, destoryCallBack;
			this.callback.Invoke(callBackCMD, sender, args, out destoryCallBack, out flag, this.attribute);
			if (destoryCallBack) {
				this.callback = null;
				sender = null;
				this.attribute = null;
			}
			if (flag) {
				this.HidePanel();
			}
		}
	}
	
	//关闭事件,不调动回调
	public void DestoryAndClosePanel(){
		// Clearing the callback first means closing this way sends nothing to the caller.
		// GovBuildingCtrl uses this after its confirm box has already sent the upgrade.
		this.callback = null;
		this.sender = null;
		this.attribute = null;
		HidePanel();
	}
	
}
