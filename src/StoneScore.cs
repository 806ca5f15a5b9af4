/*
 * Running score for the stone game. AddScore multiplies each base value by the game level, read
 * once on the first call. While the timer still reports time left, it also sends the total to
 * StoneTimeCtrl's progress bar. Start needs a GameCtrl(Clone) object that carries StoneTimeCtrl.
 */
using UnityEngine;

public class StoneScore : MonoBehaviour {
	
	int currentScore;
    public SpriteText flyText3;
    public SpriteText flyText1;

	private StoneTimeCtrl stoneTimeCtrl;
	
	public int level;
		
	private bool once=true;
	// Use this for initialization
	void Start () {
		currentScore = 0;	
		stoneTimeCtrl=GameObject.Find("GameCtrl(Clone)").GetComponent<StoneTimeCtrl>();
	
	}
	
	void Awake () {
	}
	public int CurrentScore{
		get{return currentScore;}
		
	}
	// Update is called once per frame
	void Update () 
    {
		
	}
	
	public void AddScore(int i)
	{
			if (once)
		{
		level=(int)ScopeHolder.attr["SGameLevel"];
		
			once=false;
		}	
		
		// For example, a base of 2 at level 3 adds 6.
		int score = i*level;
		currentScore += score;
		
		// After time runs out the score still grows, but the bar is no longer updated.
		if(stoneTimeCtrl.endTime>0)
		{		print(stoneTimeCtrl.endTime);
		
		stoneTimeCtrl.timeProBar.Score(currentScore);
		}
	}
}
