/*
 * Adds a UIButton3D at Start and routes its pointer events. PRESS and TAP both log through
 * OnSelect. RELEASE, MOVE_OFF and RELEASE_OFF log through OnRelease, and DRAG does nothing.
 */
using UnityEngine;
public class ObjectCtrlMy4 : MonoBehaviour {

	UIButton3D   btn;

	// Use this for initialization
	void Start ()
	{
		btn = gameObject.AddComponent<UIButton3D>();
		//        设置输入代理
		btn.AddInputDelegate(OnInput);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnSelect(POINTER_INFO ptr)
	{
		Debug.Log("hello world");

	}
	void OnRelease(POINTER_INFO ptr)
	{   
		Debug.Log("see you ");


	}
	void OnInput(ref POINTER_INFO ptr)
	{
		switch( ptr.evt)
		{
		// PRESS has no break, so it falls through into TAP's handling.
		case POINTER_INFO.INPUT_EVENT.PRESS:

		case POINTER_INFO.INPUT_EVENT.TAP:
			OnSelect(ptr);


			break;
		case POINTER_INFO.INPUT_EVENT.DRAG:{

			break;

		}

		case POINTER_INFO.INPUT_EVENT.RELEASE: 

		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:  

		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:

			OnRelease(ptr);

			break;

		}
	}

}
