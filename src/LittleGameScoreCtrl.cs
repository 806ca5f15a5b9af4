/*
 * Counts a displayed score up towards myScore and lights up to three star renderers as thresholds
 * are passed, writing the rounded-down value into scoreText each frame.
 */
using UnityEngine;

public class LittleGameScoreCtrl : MonoBehaviour {

    public float myScore = 12345f;
    public UIButton[] starts;
    public SpriteText scoreText;
    private float displayScore;
	// Use this for initialization
	void Start () {


    }
    
    // Update is called once per frame
	void Update () {
        
        DisplayScore();
        ShowStarts();
        scoreText.Text = ":" + Mathf.FloorToInt(displayScore);
	}

    void DisplayScore()
    {    
        // Rises by 5000 per second and is clamped at myScore. With the default 12345, it reaches
        // the cap after about 2.5 s.
        displayScore += Time.deltaTime * 5000;
        if(displayScore > myScore)
        {
            displayScore = myScore;
        }  
    }  


    void ShowStarts()
    {
        // Stars switch on above 4000, 8000 and 12000, reached at about 0.8, 1.6 and 2.4 s. They
        // are only ever enabled here, never turned off.
        if(displayScore > 4000)
        {
            starts[0].transform.renderer.enabled = true;
        }
        if(displayScore > 8000) {
            starts[1].transform.renderer.enabled = true;
        }
        if(displayScore > 12000) {
            starts[2].transform.renderer.enabled = true; 
        } 
    }

}
