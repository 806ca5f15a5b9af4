/*
 * Running score for the gold game. Pickups call AddScore with a base value that is multiplied by
 * the game level. Update keeps a string copy of the total.
 */
using UnityEngine;

public class GoldScore : MonoBehaviour {
	public int currentScore;
    public SpriteText flyText3;
    public SpriteText flyText1;
	int level;
	string score;
	
	bool once=true;
	// Use this for initialization
	void Start () {
		currentScore = 0;	
	}
	
	// Update is called once per frame
	void Update () 
    {
		score="" + currentScore;
	}
	
	public void AddScore(int i)
	{
		// The level is read on the first call only. The fly texts are set to match the 3 and 1
		// base values the pickups pass.
		if (once)
		{
		level=(int)ScopeHolder.attr["SGameLevel"];
		
		flyText3.Text=""+3*level;
		
		flyText1.Text=""+level;
		print("city level i s======"+level);
		
		
			once=false;
		}	
		
		// For example, level 2 and a large piece give 3 * 2 = 6.
		int score = i*level;
		currentScore += score;
	}
}
