/*
 * Adds a speech bubble to a walking citizen. Init creates the bubble button once and sets whether
 * it shows now or after a delay. Pressing the bubble stops the walk and opens the talk panel with
 * a random line. UpdatePerFrame, called from the base Update, runs two timers: a standby of
 * MAX_MOVE_STEP seconds before walking resumes, and a say delay of maxSayCounter seconds before
 * the bubble shows again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityPeopleMoveSayCtrl : CityPeopleMoveCtrl {
	#region property
	public const int MOVE_STATE_MOVE = 1;
	public const int MOVE_STATE_STANDBY = 2;
	public const int MOVE_STATE_IDEL = 3;
	public const int MAX_MOVE_STEP = 3;
	//Say提示框的偏移值
	public Vector3 deltaBubbleBtnPos = Vector3.zero;
	//Say事务id
	public int affairsIndex;
	//小头像
	public int generalIcon;
	public GameObject bubbleBtnPrefab;
	//小立方提示
	private BubbleButtonCtrl bubbleBtnCtrl;

	private int pMoveState;
	private float moveStep;
	
	public const int  SAY_PULL = 1;//picture 拉伸状态
	public const int SAY_TIME = 2;//display state
	public const int SAY_IDEL = 3;//idel state
	private int pSayState;
	private float frameTime;
	private int maxSayCounter;
	private bool firstRun;
	#endregion
	#region callback Method
	public override void Init(object sender, ChangeUIEventArgs args){
		base.Init(sender, args);
		// firstRun stops later Init calls from creating a second bubble button.
		if(!firstRun){
			GameObject obj=Instantiate(bubbleBtnPrefab) as GameObject;
			bubbleBtnCtrl=obj.GetComponent<BubbleButtonCtrl>();
			bubbleBtnCtrl.OpenSelf(transform,deltaBubbleBtnPos,OnPressBubbleBtn);
			firstRun=true;
		}
		// A true Boolean shows the bubble at once and waits in SAY_PULL. False hides it and lets
		// args.Id seconds pass in SAY_TIME before it returns.
		if(args.Boolean){
			maxSayCounter=0;
			pSayState = SAY_PULL;
			frameTime=0f;
			bubbleBtnCtrl.Show();
		}else{
			maxSayCounter = args.Id;
			pSayState = SAY_TIME;
			frameTime = 0f;
			bubbleBtnCtrl.Hide();
		}
		moveStep = 0;
		speed = 1;
		pMoveState = MOVE_STATE_MOVE;
	}

	private void OnPressBubbleBtn(IUIObject obj){
		CityTalkDataHolder dataHolder = CityTalkDataHolder.Instance();
		int goveBuildingLv=CityManager.Instance.GetGoveBuildingLevel();
		if(goveBuildingLv > 15) {
			goveBuildingLv = Util.GetRandomInt(0, 15);
		}
		ChangeUIEventArgs args = dataHolder.GetTalkList(goveBuildingLv, affairsIndex);
		// When no talk list is found, the press changes nothing and the walker keeps moving.
		if(args == null) {
			return;
		}
		//move
		moveStep = 0;
		// Speed 0 halts the base movement and makes the base Update play the idle animation until
		// the standby timer ends.
		speed = 0;
		pMoveState = MOVE_STATE_STANDBY;

		//say
		pSayState = SAY_TIME;
		frameTime = 0;
		CityTalkManagerCtrl ctrl = CityTalkManagerCtrl.Instance();
		// The bubble reappears after a random delay between the manager's minimum and maximum
		// delay times, counted in SAY_TIME.
		maxSayCounter = Util.GetRandomInt(ctrl.minDelayTime, ctrl.maxDelayTime);
		bubbleBtnCtrl.Hide();
		BubblePanelCtrl panel = BubblePanelCtrl.Instance();
		List<string> lists = args.Data as List<string>;
		string content = lists[Util.GetRandomInt(0, lists.Count)];
		Texture icon = Resources.Load("city/people/" + args.Id) as Texture;
		ChangeUIEventArgs btnSelfArgs = BubblePanelCtrl.CreateArgs(content, I18NManager.Instance.GetProp("bubble.tip.btn.tip"), icon, args.Name);
		panel.OpenSelf(this, BubblePanelCallback, null, btnSelfArgs);
	}
	
	public void BubblePanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		// Only the confirm command closes the panel and drops this callback; every other command
		// leaves the panel open.
		destoryCallBack = closePanel = false;
		switch(callBackCMD) {
			case BubblePanelCtrl.CALL_CONFIRM:
				destoryCallBack = closePanel = true;
				break;
		}
	}
	
	public override void UpdatePerFrame(){
		base.UpdatePerFrame();
		// No timer runs until Init has created the bubble button.
		if(bubbleBtnCtrl == null) {
			return;
		}

		switch(pMoveState) {
			case MOVE_STATE_MOVE:
				break;
			case MOVE_STATE_STANDBY:
				moveStep += Time.deltaTime;
				if(moveStep > MAX_MOVE_STEP) {
					pMoveState = MOVE_STATE_IDEL;
				}
				break;
			// The IDEL states last one frame each. For example, standby counts moveStep past 3
			// seconds, and on the next frame this case resets it and sets speed back to 1.
			case MOVE_STATE_IDEL:
				moveStep = 0;
				speed = 1;
				pMoveState = MOVE_STATE_MOVE;
				break;
		}

		switch(pSayState) {
			case SAY_PULL:
				break;
			case SAY_TIME:
				frameTime += Time.deltaTime;
				if(frameTime > maxSayCounter) {
					pSayState = SAY_IDEL;
				}
				break;
			// This likewise shows the bubble and parks in SAY_PULL until the next press.
			case SAY_IDEL:
				frameTime = 0;
				pSayState = SAY_PULL;
				bubbleBtnCtrl.Show();
				break;
		}
	}
	protected override void Start(){
		base.Start();
	}
	protected override void Update(){
		base.Update();
	}
	#endregion
	#region method
	#endregion
}
