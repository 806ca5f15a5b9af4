/*
 * Plays the drop-item sound through SoundManager once, on the first frame that EndTime reads zero.
 */
using UnityEngine;

public class ThreeStartsSoundWood : MonoBehaviour 
{
	GameObjectCtrl gameObjectCtrl ;
	bool once = true;
	void Awake()
	{
		gameObjectCtrl = FindObjectOfType(typeof(GameObjectCtrl)) as GameObjectCtrl;
	}
	// Update is called once per frame
	void Update () 
	{

		if(gameObjectCtrl.EndTime == 0 && once)
		{
			SoundManager.Instance.PlayDropItemAppear(audio);
			once = false;
		}
	}
}
