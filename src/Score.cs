/*
 * Counts ground-layer objects entering this trigger in currentScore. On a frame whose fixedTime is
 * exactly 30, it types the label's text followed by that count, one character every 0.05 seconds.
 */
using UnityEngine;
using System.Collections;

public class Score : MonoBehaviour
{

    public int currentScore;
    string score;
    bool scoreTyped;

    public SpriteText chestScore;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // scoreTyped limits this to one run even if several frames match.
        if (Time.fixedTime == 30 && !scoreTyped)
        {
            scoreTyped = true;
            // A label reading "Chests: " with a count of 7 becomes "Chests: 7".
            score = chestScore.text + currentScore;
            chestScore.Text = string.Empty;
            StartCoroutine(TypeText());
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == BattleLayer.GroundLayer)
        {
            currentScore++;
        }
    }

    void Awake()
    {
    }

    IEnumerator TypeText()
    {
        chestScore.Text = string.Empty;
        for (int i = 0; i < score.Length; )
        {
            chestScore.Text += score[i++];
            yield return new WaitForSeconds(0.05f);
        }
    }
}
