using UnityEngine;

public class ThreeStartsSound_stone : MonoBehaviour {
	
	StoneTimeCtrl stoneTimeCtrl;
	bool once=true;
	// Use this for initialization
	void Start () {
	
		stoneTimeCtrl=FindObjectOfType(typeof(StoneTimeCtrl)) as StoneTimeCtrl;
	}
	
	// Update is called once per frame
	void Update () {
		// Plays the sound once, on the first frame the stone timer reaches zero.
		if(stoneTimeCtrl.EndTime==0 && once)
		{
			SoundManager.Instance.PlayDropItemAppear(audio);
			once=false;
		}
	
	}
}
