/*
 * Runs a timed round and keeps its score. The first Update fixes the end time as totalTime plus
 * the current fixed time. Each frame, the remaining fraction drives the time bar, which blinks
 * while its value is between 0.01 and 0.3. At zero, every exposed speed and endTime drop to 0,
 * InstanceGameObject is disabled, audio stops and DisplayScore sends the result once and reveals
 * up to three stars. Units call Score with a weight multiplied by the level read on the first
 * call, and points count only while canAdd is true.
 */
using UnityEngine;

public class GameObjectCtrl : MonoBehaviour {

	public SGBattleReport sGBattleReport;
	public TimeProBar timeProBar;
	public GameObject backGround;
	private int score;
	public Camera myCamera;
	public Camera uiCamera;
	public Camera objCamera;
	public Camera objCamera1;
	public SpriteText flyText3;
	public SpriteText flyText1;
	float displayScore;
	public GameObject startParticle;
	private float startTime;	//计时器
	private float levelTime;	//缩短时间
	public int totalTime;	//总时间

	/// <summary>
	/// Indices 0 to 2 let each star's particle spawn once; index 3 lets Update set levelTime only
	/// on the first frame.
	/// </summary>
	bool[] one = new bool[]{true,true,true,true};	//星星计数
	float showTime = .3f;	//闪烁时间
	public bool canAdd = true;	//加分计数
	
	private float bbSpeed = 2;
	private float bbDizzySpeed = 1;
	private float qbSpeed = 5;
	private float armsSpeed = 1;
	private float endTime = 1;
	public int level =  1;	//分数类型
	private bool once = true;
	private bool linear = true;

	public float ArmsSpeed{
		get{
			return armsSpeed;
		}
	}
	public float QbSpeed	//骑兵速度
	{
		get{
			return qbSpeed;
		}
		set{
			qbSpeed = value;
		}
	}
	public float BbSpeed	//步兵速度
	{
		get{
			return bbSpeed;
		}
		set{
			bbSpeed = value;
		}
	}
	public float BbDizzySpeed	//步兵速度
	{
		get{
			return bbDizzySpeed;
		}
		set{
			bbDizzySpeed = value;
		}
	}
	public float EndTime	//游戏时间停止
	{
		get{
			return endTime;
		}
	}
	void Start () {
		Instantiate(Resources.Load("prefab/wood loader"));
		objCamera = Instantiate(objCamera1) as Camera;

		WoodExplainPanelCtrl.Instance.Judgment();
	}
	
	void Awake(){
		
		sGBattleReport = Instantiate(sGBattleReport) as SGBattleReport;	//成功界面
		timeProBar = Instantiate(timeProBar) as TimeProBar;	//时间进度条
		Instantiate(backGround);	//背景
		Debug.Log("time used" + (System.DateTime.Now - Util.LoadTime).TotalSeconds + "s");
	}
	
	void Update () {
		if(one[3]){
			Debug.Log("time used" + (System.DateTime.Now - Util.LoadTime).TotalSeconds + "s");
			// Remaining time is measured against Time.fixedTime; e.g. totalTime 60 set at
			// fixedTime 2 gives levelTime 62.
			levelTime = totalTime + Time.fixedTime;			//加上时间
			one[3]=false;
		}
		
		RemainingTime();
	}
	
	public void Score(int i){	//加分量
		
		if(once){
			// The unboxing cast requires the stored value to be an int.
			level = (int)ScopeHolder.attr["SGameLevel"];
			flyText1.Text = ""+level;
			once = false;
		}
		int f = 3 * level;
		flyText3.Text = ""+f;
		// E.g. Score(4) at level 2 adds 8.
		int g = i * level;
		if(canAdd){
			score += g;
		}
	}
	
	private void RemainingTime(){	//倒计时
		
		float ttt = levelTime - Time.fixedTime;	//获取剩余游戏时间
		// The ratio is passed before clamping, so it goes below zero after timeout; e.g. 15 s left
		// of 60 passes 0.25.
		timeProBar.TimeProBarCtrl(ttt/totalTime);//秒数除以总时间,获得0-1时间
		if(ttt > 0){
			timeProBar.Score(score);	//实时显示分数
		}
		if(ttt < 0){
			ttt=0;
		}
		// After timeout this branch runs every frame, so DisplayScore runs repeatedly, while
		// linear limits the submission to one.
		if (ttt==0) {
			endTime = 0;
			qbSpeed = 0;
			bbSpeed = 0;
			bbDizzySpeed = 0;
			armsSpeed = 0;
			GetComponent<InstanceGameObject>().enabled = false;
			audio.Stop();
			DisplayScore();
		}
		if(timeProBar.TimeProValue < .3 && timeProBar.TimeProValue  > 0.01f){	//快结束时间闪烁
			ShowOrHide();
		}
		else{
			timeProBar.ShowOrHide(false);
		}
	}
	
	private void ShowOrHide(){	//塔台灭屏
		if(showTime<.6f){
			showTime += Time.deltaTime;	//累加
		}
		if(showTime >=.6f){	//重新计时
			showTime = 0;
		}
		if(showTime > .3f){
			timeProBar.ShowOrHide(false);	//没有闪烁
		}
		else{
			timeProBar.ShowOrHide(true);	//闪烁
		}
	}
	private void DisplayScore(){//展示分数
		if(linear){
			// score/level is integer division before FloorToInt, e.g. score 25 at level 2 sends
			// 12.
			SmallGameCityInfo.Instance.SendSmallGameScore((long)ScopeHolder.attr["SGameCityId"], 1, Mathf.FloorToInt(score / level), Mathf.FloorToInt(score), 2);
			SmallGameCityInfo.Instance.SendSmallGameRank(Mathf.FloorToInt(score/level), 1);
			linear = false;
		}
		// startTime counts seconds since the round ended and staggers the stars at 0.5, 1 and 1.5
		// seconds, each also needing displayScore above 110, 150 and 190.
		startTime += Time.deltaTime;
		sGBattleReport.ShowText(score,SmallGameCityInfo.Instance.heightScore,Mathf.FloorToInt(displayScore),SmallGameCityInfo.Instance.myRank);
		RollingScore.Instance.score(score/level);
		displayScore = RollingScore.Instance.currentScore;
		
		if(displayScore > 110f && startTime>.5f){	//显示数字大于110且时间大于.5显示第一个星星
			sGBattleReport.ShowStart(0);	//展示1
			if(one[0]){
				Instantiate(startParticle,new Vector3(-135.1f,855.96f,60),Quaternion.Euler(-90,0,0));
				one[0]=false;
			}
		}
		if(displayScore > 150f && startTime>1){	//显示数字大于150且时间大于1显示第二个星星
			sGBattleReport.ShowStart(1);	//展示2
			if(one[1]){
				Instantiate(startParticle,new Vector3(0,888.738f,60),Quaternion.Euler(-90,0,0));
				one[1]=false;
			}
		}
		if(displayScore > 190f && startTime>1.5f){	//显示数字大于190且时间大于1.5显示第三个星星
			sGBattleReport.ShowStart(2);	//展示3
			if(one[2]){
				Instantiate(startParticle,new Vector3(131.285f,852.785f,60),Quaternion.Euler(-90,0,0));
				one[2]=false;
			}
		}
	}

	void commandBtnOnPress(IUIObject obj){
		// The load coroutine runs on this component, so it stops if this object is destroyed
		// first.
		StartCoroutine(Util.LoadScene(2));
	} 
}
