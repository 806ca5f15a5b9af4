/*
 * Round timer and results screen for the stone game. Awake swaps the report and progress-bar
 * prefabs for live instances. Start loads the stone prefab, loops the audio and opens the tutorial
 * panel. Update counts down from totalTime, feeds the remaining fraction to the bar and blinks the
 * bar below 30 percent. At zero it stops the audio and runs DisplayScore every frame. DisplayScore
 * sends the result once, then shows a rolling score and up to three stars.
 */
using UnityEngine;

public class StoneTimeCtrl : MonoBehaviour {

	public  SGBattleReport sGBattleReport;
	public TimeProBar timeProBar;
	int startTime;
	public int totalTime;
	float currentTime;
	string printTime;
	
	public int endTime=1;
	
	StoneScore stoneScore;
	
	float displayScore;
	
	float startsTime;
	
	public GameObject startParticle;
	
	float showX=0;
	float showY=0.2f;
	bool show;
	
	
	bool once=true;
	
	/// <summary>
	/// Flags 0 to 2 make each star's particle spawn only once. Flag 3 guards the one-time
	/// start-time setup.
	/// </summary>
	bool[] one={true,true,true,true};
	
	float currentScore;
	
	bool linear=true;

	int level;
	
	// Use this for initialization
	void Start () {
		Instantiate(Resources.Load("prefab/stone loader"));
		
		Debug.Log("time used_stone "+(System.DateTime.Now-Util.LoadTime).TotalSeconds+"s");
		
		audio.loop=true;
		stoneScore=GameObject.Find("GameCtrl(Clone)").GetComponent<StoneScore>();
		
		showX=0;
		showY=0.2f;
		show=false;
		
			StoneExplainPanelCtrl.Instance.Judgment();
	}
	
	public int EndTime{get{return endTime;}}
	
	void Awake(){
	sGBattleReport=Instantiate(sGBattleReport) as SGBattleReport;
	timeProBar=Instantiate(timeProBar) as TimeProBar;	
		
		
		if(!Application.isLoadingLevel && once)
		{
			once=false;
		
		}

	
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if(one[3])
		{
			// With totalTime 60 and a first frame at fixedTime 0.02, startTime is 61.
			startTime=totalTime+Mathf.CeilToInt(Time.fixedTime);
			one[3]=false;	
		}
		
		currentTime=Time.fixedTime;
		
		// With startTime 61 and fixedTime 30.5, endTime is 30 and the bar gets 30.5 / 60, about
		// 0.51. Once endTime reaches 0 this branch stops, so it stays 0.
		if(endTime>0)
		{endTime=Mathf.FloorToInt(startTime-currentTime);
		 timeProBar.TimeProBarCtrl((startTime-currentTime)/totalTime);
		
		}
		if(endTime==0)
		{
			timeProBar.TimeProBarCtrl(0);
			audio.Stop();
			DisplayScore();
		}
		
		if (timeProBar.TimeProValue<0.3)
		{
			ShowOrHide();
		}
	}
	
	void DisplayScore()
	{
		
		if(linear)
		{
			// The block runs once because linear is cleared below. The score divided by level
			// gives the unscaled score.
			level=(int)ScopeHolder.attr["SGameLevel"];
			
			currentScore=stoneScore.CurrentScore;

			
			SmallGameCityInfo.Instance.SendSmallGameScore((long)ScopeHolder.attr["SGameCityId"],3,Mathf.FloorToInt(currentScore/level),Mathf.FloorToInt(currentScore),2);                
			
			SmallGameCityInfo.Instance.SendSmallGameRank(Mathf.FloorToInt(currentScore/level),3);

			linear=false;
		}
	

		startsTime+=Time.deltaTime;
			
		// displayScore still holds the rolling value from the previous frame at this point.
		sGBattleReport.ShowText(Mathf.FloorToInt(currentScore),SmallGameCityInfo.Instance.heightScore,Mathf.FloorToInt(displayScore/level),SmallGameCityInfo.Instance.myRank);
 		RollingScore.Instance.score(Mathf.FloorToInt(currentScore));
		
		displayScore=RollingScore.Instance.currentScore;		
		// Star thresholds are 35, 60 and 90 times the level. The stars are staggered by 0.5, 1.0
		// and 1.5 seconds after the results start.
		if(displayScore>35*level && startsTime>0.5f)
		{
			sGBattleReport.ShowStart(0);
			if(one[0])
				{
				Instantiate(startParticle,sGBattleReport.StartPos(0).position+new Vector3(1,1,1),Quaternion.Euler(-90,0,0));
				one[0]=false;
				}
			
			
		}

		if(displayScore>60*level && startsTime>1.0f)
		{
			sGBattleReport.ShowStart(1);
			if(one[1])
			{
				Instantiate(startParticle,sGBattleReport.StartPos(1).position+new Vector3(1,1,1),Quaternion.Euler(-90,0,0));
				one[1]=false;
			}
		}
		
		if(displayScore>90*level && startsTime>1.5f)
		{
			sGBattleReport.ShowStart(2);
			if(one[2])
			{
				Instantiate(startParticle,sGBattleReport.StartPos(2).position+new Vector3(1,1,1),Quaternion.Euler(-90,0,0));
				one[2]=false;
			}

		}
	}
	
	void ShowOrHide()
	{
		if(showX<showY)
		{
			showX+=Time.deltaTime;
		}
		if(showX>showY)
		{
			showX=0;
		}
		
		// showX cycles from 0 to 0.2 seconds. The bar is hidden for the first 0.1 seconds of each
		// cycle and shown for the rest, which makes it blink.
		if(showX<showY/2)
		{
			
			show=false;
		}
		else
		{
			
			show=true;
		}
		
		timeProBar.ShowOrHide(show);
	}
}
