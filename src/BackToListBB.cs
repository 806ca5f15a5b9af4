/*
 * Sends a pooled body back to its pool. Once the body is seen away from (0,-10,0), one
 * BackToStartList call is scheduled 10 seconds later, which moves it back to that point and hands
 * it to InsPreOnLoad.PutBB.
 */
using UnityEngine;

public class BackToListBB : MonoBehaviour {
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
	
	private void BackToStartPos(){	//返回到起始位置，并把自身放到起始池中
		if(transform.position != new Vector3(0,-10,0)){
			back = true;
			once = true;
		}
		if(back && one){
			one = false;	//程序不会进入If，避免了自身释放时，进入transform.position != new Vector3(0,-10,0)会再次循环一次。
			Invoke ("BackToStartList", 10f);
		}
	}
	
	//返回
	private void BackToStartList(){
		transform.position = new Vector3(0,-10,0);	//返回到原位
		if(once){
			one = true;
			back = false;
			insPreOnLoad.PutBB(gameObject);	//返回到原池中
			once = false;
		}
	}
}
