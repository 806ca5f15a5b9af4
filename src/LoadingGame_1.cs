/*
 * Handles the choice of one of three mini-games. The first button pressed locks the choice by
 * disabling the other two buttons' colliders, and Update spins that button toward 180° about Y.
 * After 2 s its coroutine instantiates the chosen prefab and dismisses the entrance panel. It then
 * moves this object's transform into that game's view, and for Game1 also changes the Camera
 * settings.
 */
using UnityEngine;
using System.Collections;

public class LoadingGame_1 : MonoBehaviour {
	public  GameObject gameManager;  
	public  GameObject gameCtrl;
	public  GameObject gameCtrl_2;
	public  UIButton[]  selectBtn;
	public  bool[]   rotation;
	private float  rotY; 
	private bool   gameStarted;
	public  UIPanel  littleGameEntrancepanel;
	public bool hide=true;
	// Use this for initialization
	void Start () 
	{
		// selectBtn and rotation must each hold at least three entries, because these indices are
		// used directly.
		selectBtn[0].AddValueChangedDelegate(SelectBtn1);
		selectBtn[1].AddValueChangedDelegate(SelectBtn2);
		selectBtn[2].AddValueChangedDelegate(SelectBtn3);
	}
	void Update()
	{
		if(rotation[0])
		{
			RotateY(selectBtn[0]);
		}
		if(rotation[1])
		{
			RotateY(selectBtn[1]);
		}
		if(rotation[2])
		{
			RotateY(selectBtn[2]);
		}
	}
	void SelectBtn1(IUIObject obj)
	{
		// gameStarted makes any later press a no-op, so only one game can start.
		if(gameStarted){return;}
		gameStarted=true;
		selectBtn[1].transform.collider.enabled=false;
		selectBtn[2].transform.collider.enabled=false;
		rotation[0]=true;
		StartCoroutine(Game1());
	}
	void SelectBtn2(IUIObject obj)
	{         
		if(gameStarted){return;}
		gameStarted=true;
		selectBtn[0].transform.collider.enabled=false;
		selectBtn[2].transform.collider.enabled=false;
		rotation[1]=true;
		StartCoroutine(Game2());

	}
	void SelectBtn3(IUIObject obj)
	{       
		if(gameStarted){return;}
		gameStarted=true;
		selectBtn[0].transform.collider.enabled=false;
		selectBtn[1].transform.collider.enabled=false;
		rotation[2]=true;
		StartCoroutine(Game3());
	}
	void RotateY(UIButton UIbtn)
	{
		// rotY is shared and turns at 120° per second, capped at 180. The flip takes 1.5 s, which
		// finishes before the 2 s wait in the coroutine ends.
		rotY+=Time.deltaTime*120;//打开按钮旋转
		if(rotY>180){rotY=180;}
		UIbtn.transform.rotation=Quaternion.Euler(0,rotY,0);
	}
	IEnumerator Game1()
	{
		// The wait lets the button flip finish before the game object is created and the panel is
		// dismissed.
		yield return new WaitForSeconds(2f);
		Instantiate(gameCtrl_2);
		littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        transform.position=new Vector3(0,20,20.71f);
		transform.rotation=Quaternion.Euler(45.96f,180,6.479f);
        // This requires a Camera component on this same GameObject.
        GetComponent<Camera>().fieldOfView=30;
        GetComponent<Camera>().near=0.3f;
		GetComponent<Camera>().far=100;
	}
	IEnumerator Game2()
	{
		yield return new WaitForSeconds(2f);
		Instantiate(gameManager);
		littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
		transform.position=new Vector3(0,6.176f,-19.5f);
		transform.rotation=Quaternion.Euler(26.663f,0,0);
	}
	IEnumerator Game3()
	{
		yield return new WaitForSeconds(2f);
		Instantiate(gameCtrl);
		littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
		transform.position=new Vector3(-1.0f,9f,38f);
		transform.rotation=Quaternion.Euler(22.19f,180f,0);
	}
}
