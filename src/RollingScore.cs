/*
 * A singleton score counter that moves currentScore towards a target in shrinking steps on each
 * score call. It also pauses its AudioSource on Awake and plays it one second after the first
 * Update.
 */
using UnityEngine;
using System.Collections;

public class RollingScore : MonoBehaviour {

	public int currentScore;
	public int max;
	public int addValue;
	public float value1;
	public float value2;
	/// <summary>
	/// Set in Awake, so the most recently awoken instance is the one Instance returns.
	/// </summary>
	private static RollingScore mInstance;
	private bool playSound;


	public static RollingScore Instance
	{
		get
		{
			return mInstance;
		}
	}

	/// <summary>
	/// Start overwrites any inspector values for both rates and the score.
	/// </summary>
	void Start () {
		value1 = 0.05f;
		value2 = 0.005f;
		currentScore = 0;
	}

	void Awake()
	{
		GetComponent<AudioSource>().Pause();
		mInstance = this;	
	}

	// Update is called once per frame
	void Update () {
		// playSound makes the first Update start the delayed play only once.
		if (!playSound) {
			playSound = true;
			StartCoroutine(PlaySound());
		}
	}

	public void score(int i)
	{
		max = i;
		// The step is 5% of the remaining gap, but never less than ceil(0.5% of max)+1. For
		// example, with max 1000 and current 0, the step is 50; at 950, 2.5 is below 5, so the
		// step is 6.
		if ((max-currentScore)*value1 >= max*value2) {
			addValue = Mathf.CeilToInt((max-currentScore)*value1);
		} else {
			addValue = Mathf.CeilToInt(max*value2)+1;
		}

		// The step is added while current is below max, so it can overshoot, for example
		// 998+6=1004. The next call then sets it back to max.
		if (currentScore < max) {
			currentScore += addValue;
		}	else {
			currentScore = max;
		}
	}
	private IEnumerator PlaySound ()
	{
		yield return new WaitForSeconds (1f);
		GetComponent<AudioSource> ().Play ();
	}
}
