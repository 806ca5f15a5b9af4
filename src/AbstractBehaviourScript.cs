/*
 * Tracks which Unity lifecycle callbacks have run, as flags that callers read; overrides must call
 * the base method or the flags stay false.
 */
using UnityEngine;

public class AbstractBehaviourScript : MonoBehaviour {
	private bool isAwake;
	private bool isStart;
	private bool isUpdate;
	private bool isDestory;
	
	protected virtual void Awake() {
		isAwake = true;
	}
	
	protected virtual void Start() {
		isStart = true;
	}
	
	protected virtual void Update() {
		// isUpdate starts false and changes only through the IsUpdate setter.
		if(isDestory) return;
		if(!isUpdate) return;
		
		
	}
	
	public bool IsAwake {
		get {
			return isAwake;
		}
	}
	
	public bool IsStart {
		get {
			return isStart;
		}
	}
	
	public bool IsUpdate {
		get {
			return isUpdate;
		}
		set {
			isUpdate = value;
		}
	}
	
	protected virtual void OnDestroy() {
		isDestory = true;
	}
	
	public bool IsDestory {
		get {
			return isDestory;
		}
	}
}
