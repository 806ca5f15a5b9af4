/*
 * Runs the timed gold-picking round. The first Update fixes an end time totalTime seconds ahead.
 * While time remains, it passes the score and remaining fraction to the TimeProBar and blinks the
 * bar below 30 percent. Once endTime reaches 0, it stops the audio, sends the score and a rank
 * request once through SmallGameCityInfo, and rolls the displayed score. When the server's
 * response state is neither 0 nor 2, it also shows the report with up to three stars.
 */
using UnityEngine;

public class GoldTimeCtrl : MonoBehaviour {

    public SGBattleReport sGBattleReport;
    public TimeProBar timeProBar;
    public int totalTime;
    int startTime;
    float currentTime;
    GoldScore goldScore;
    int endTime = 1;
    private bool once = true;
    float y =0.2f;
    bool show = true;
    public GameObject startParticle;
    bool[] one = new bool[4];
    public SpriteText score;
    float displayScore;
    float starsTime;
    float x;

    public int EndTime
    {
        get { return endTime; }
    }
    public int level = 1;
    float currentScore;
	bool linear = true;
	// Use this for initialization
	void Start () {
		Instantiate(Resources.Load ("prefab/gold loader"));
		Debug.Log("time used gold  start" +(System.DateTime.Now-Util.LoadTime).TotalSeconds +"s");

        one[0] = true;
        one[1] = true;
        one[2] = true;
        one[3] = true;
        goldScore = GameObject.Find("GameCtrl(Clone)").GetComponent<GoldScore>();
        GoldExplainPanelCtrl.Instance.Judgment();
	}
    void Awake(){
        // Replaces the assigned prefab references with scene instances, so everything later in
        // this class works on the copies.
        sGBattleReport =  Instantiate (sGBattleReport) as SGBattleReport;
		timeProBar 	  = Instantiate (timeProBar) as TimeProBar;
		Debug.Log("time used gold " +(System.DateTime.Now-Util.LoadTime).TotalSeconds +"s");
    }
	
	// Update is called once per frame
	void Update () {
		if (!Application.isLoadingLevel){
			if(once){
				once = false;
			}
		}
        if (one[3])
        {
            // The start is rounded up: with totalTime 60 and fixedTime 2.3, startTime is 63, so
            // the first remaining value is slightly above totalTime.
            startTime = totalTime + Mathf.CeilToInt(Time.fixedTime);
            one[3] = false;
        }
        currentTime = Time.fixedTime;
        if (goldScore == null)
        {
            Debug.Log("goldScore == null");
        }
        if (endTime > 0)
        {
            timeProBar.Score(goldScore.currentScore);
            // Floors the remaining seconds; at 0.3 s left endTime becomes 0, and the end block
            // below runs in the same frame and every frame after.
            endTime = Mathf.FloorToInt(startTime - currentTime);
            timeProBar.TimeProBarCtrl((startTime - currentTime) / totalTime);
            if (timeProBar.TimeProValue < 0.3f)
            {
                HideOrShow();
            }
        }

        if (endTime == 0)
        {
			timeProBar.Score();
			audio.Stop();
            timeProBar.TimeProBarCtrl(0);
			// linear makes the server calls happen once, while the rest of the end block repeats
			// every frame.
			if (linear) {
				level = (int)ScopeHolder.attr ["SGameLevel"];
				currentScore = goldScore.currentScore;
				// Sends the score divided by level and floored as point, and the raw score as
				// count; a score of 250 at level 2 sends 125 and 250.
				SmallGameCityInfo.Instance.SendSmallGameScore ((long)ScopeHolder.attr ["SGameCityId"], 
				                                               SmallGameCityInfo.SMALLGAME_PICK_GOLD, 
				                                               Mathf.FloorToInt (currentScore / level), 
				                                               Mathf.FloorToInt (currentScore), 2);

				SmallGameCityInfo.Instance.SendSmallGameRank (Mathf.FloorToInt (currentScore / level), SmallGameCityInfo.SMALLGAME_PICK_GOLD);
				linear = false;
			}
			RollingScore.Instance.score(Mathf.FloorToInt (currentScore));
			displayScore = RollingScore.Instance.currentScore;
			// 2 is set by SmallGameCityInfo's HTTP error handler, which shows its own report, and
			// 0 is the field's initial value.
			if (SmallGameCityInfo.Instance.responseState != 2 &&
			    SmallGameCityInfo.Instance.responseState != 0) {
				DisplayScore();
			}
            transform.FindChild("armyPrefab_103").transform.position = new Vector3(0, -10, 0);
        }
        // A frame that skips past zero gives -1; it is reset to 0 so the end block runs on the
        // next frame.
        if (endTime < 0)
        {
            endTime = 0;
        }
    }
    /// <summary>
    /// Toggles the bar's visibility every 0.2 seconds of accumulated frame time.
    /// </summary>
    void HideOrShow()
    {
        timeProBar.ShowOrHide(show);
        x += Time.deltaTime;
        if (x > y)
        {
            show = !show;
            x = 0;
        }
    }
    void DisplayScore()
    {
        // starsTime only grows while DisplayScore runs, so stars appear in turn after 0.5, 1 and
        // 1.5 seconds.
        starsTime += Time.deltaTime;
        sGBattleReport.ShowText(goldScore.currentScore, SmallGameCityInfo.Instance.heightScore,
                                Mathf.FloorToInt(displayScore / level), SmallGameCityInfo.Instance.myRank);
        // Star thresholds scale with level; at level 2 the rolled score must pass 60, 120 and 160.
        // The one[] flags keep each particle to a single spawn while ShowStart repeats every
        // frame.
        if (displayScore > 30 * level && starsTime > 0.5f)
        {
            sGBattleReport.ShowStart(0);
            if (one[0])
            {
                Instantiate(startParticle, sGBattleReport.StartPos(0).position + Vector3.one, Quaternion.Euler(-90, 0, 0));
                one[0] = false;
            }
        }
        if (displayScore > 60 * level && starsTime > 1)
        {
            sGBattleReport.ShowStart(1);
            if (one[1])
            {
                Instantiate(startParticle, sGBattleReport.StartPos(1).position + Vector3.one, Quaternion.Euler(-90, 0, 0));
                one[1] = false;
            }
        }
        if (displayScore > 80 * level && starsTime > 1.5f)
        {
            sGBattleReport.ShowStart(2);
            if (one[2])
            {
                Instantiate(startParticle, sGBattleReport.StartPos(2).position + Vector3.one, Quaternion.Euler(-90, 0, 0));
                one[2] = false;
            }
        }
    }
}
