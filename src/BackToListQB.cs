/*
 * Runs the same pooling cycle for the QB pool. When the body is moved away from (0,-10,0) it plays
 * the horse-death sound once per cycle. Eight seconds later it returns to that point and goes back
 * through PutQB.
 */
using UnityEngine;

public class BackToListQB : MonoBehaviour {
	private bool back = false;
	private InsPreOnLoad insPreOnLoad;
	private bool once = true;
	private bool one = true;
	void Start () {
		insPreOnLoad = GameObject.Find("GameManager(Clone)").GetComponent<InsPreOnLoad>();
	}
	
	void Awake(){
	}
	
	void Update () {
		BackToStartPos();
	}
	
	private void BackToStartPos(){
		//返回到地面并播放完动画，然后把自身放到起始池中
		if(transform.position != new Vector3(0,-10,0)){
			back = true;
			once = true;
		}
		if(back && one){
			SoundManager.Instance.PlayHorseDie(Vector3.zero);
			Invoke ("BackToStartList", 8f);
			one = false;
		}
	}
	
	//返回
	private void BackToStartList(){
		transform.position = new Vector3(0,-10,0);
		if(once){
			one = true;
			back = false;
			insPreOnLoad.PutQB(gameObject);
			once = false;
		}
	}
}
