using UnityEngine;

/// <summary>
/// Countdown HUD: shows the remaining time as "00:0m:ss", drives the time bar, blinks the back
/// button near the end and opens the chest panel at zero.
/// </summary>
public class timeTest : MonoBehaviour {
	public SpriteText countDown;	//倒计时
	public UIProgressBar timePro;
	public UIButton back1;
	private float hideTime;	//闪烁时间
	public int startTime;	//开始秒数
	public UIPanel chestPanel;	//宝箱面板
	
	private int endTime;	//游戏时间------判断结束
    private int currentTime;	//游戏每秒
	private float currentTime2;	//real time
    private int second;			//秒
    private int minute;			//分
	private string printTime;
	private string stringEndTime;	//字符串
	void Start () {
		startTime = 30;//（默认）开始秒数
		countDown.text = stringEndTime;
		back1.transform.renderer.enabled = false;//初始返回按钮灭
	}

	void Update () {
		ShowOrHide();
		
        // endTime is computed from the previous frame's currentTime, so the display lags one frame
        // behind Time.timeSinceLevelLoad.
        endTime = startTime - currentTime;

        second = endTime % 60;	//秒数
        minute = endTime / 60;	//分钟

        currentTime = Mathf.CeilToInt(Time.timeSinceLevelLoad);	//一秒一秒秒的加
		currentTime2 = Time.timeSinceLevelLoad;	//实数
		
		if(second < 10){	//秒数为个位数的时候
			printTime = ":0";	
		}
		else{
			printTime = ":";
		}
		
		// Assumes fewer than 10 minutes; with 30 seconds left this prints "00:00:30", and 5
		// seconds prints "00:00:05".
		stringEndTime = "00:0"+minute+printTime+second;
		
		if(endTime >= 0){	//显示倒计时
			countDown.Text = stringEndTime;
		}
		
		
		// Runs on every frame while the ceiling-rounded time stays at zero, so the transition can
		// be started several times.
		if(endTime == 0){	//倒计时为0
			chestPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);	//开启宝箱面板
		}
	}
	
	private void ShowOrHide(){	//返回按钮闪烁
		// The divisor is fixed at 30, so the bar runs from full to empty only when startTime is
		// 30.
		timePro.Value = (startTime - currentTime2) / 30; //时间进度条
		
	 	// Blinks over a 0.4 s cycle: hidden for the first 0.2 s, shown for the rest.
	 	if(endTime < 9){
			if(hideTime < .4){
		  		hideTime += Time.deltaTime;
		  		if(hideTime > .2){
		   			back1.transform.renderer.enabled = true;	//显示
		  		}
			  	else{
		   			back1.transform.renderer.enabled = false;	//关闭
			  	}
		 	}
			if(hideTime > .4){
		  		hideTime = 0;
		 	}
		}
	}
}
