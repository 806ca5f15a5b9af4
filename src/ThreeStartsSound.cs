using UnityEngine;

public class ThreeStartsSound : MonoBehaviour {

	GoldTimeCtrl goldTimeCtrl;
	bool once = true;

	// Use this for initialization
	void Start () {
		goldTimeCtrl = FindObjectOfType(typeof(GoldTimeCtrl)) as GoldTimeCtrl;
	}
	
	// Update is called once per frame
	void Update () {
		// Plays once when the gold round's time reaches zero.
		if(goldTimeCtrl.EndTime == 0 && once){
			SoundManager.Instance.PlayDropItemAppear(audio);
			once =false;
		}
	}
}
