/*
 * Base for campaign battle units. Awake gathers the child ArmyPivotCtrl pivots. The class keeps
 * the unit state and notifies subscribers through a multicast delegate whenever that state
 * changes, and it plays a timed, rotating highlight. Subclasses supply Init, OnHit and OnDie.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public abstract class PVEUnitCtrlBase : MonoBehaviour, IPVEUnitCtrl {	
	protected PVEUnitStateChangedDelegate onStateChangedDel;
	
	protected PVEArmy armyInfo;

	protected UnitState curState;
	
	protected ArmyPivotCtrl[] armyPivots;
	
	protected ArmyPivotCtrl centerPivot;
	
	protected int deltaNum;
	
	private Transform lightPivot;
	
	public virtual void Awake() {
		lightPivot = transform.FindChild("lightPivot");
		armyPivots = GetComponentsInChildren<ArmyPivotCtrl>();
		// If several pivots are flagged center, the last one found wins; if none is, centerPivot
		// stays null.
		foreach (var p in armyPivots) {
			if (p.center) {
				centerPivot = p; 
			}
		}
	}
	
	private void DidBattleStart() {
		curState = UnitState.Run;
		if (onStateChangedDel != null) {
			onStateChangedDel(this);
		}
	}
	
	private void DidBattleFinish() {
		curState = UnitState.Stop;
		if (onStateChangedDel != null) {
			onStateChangedDel(this);
		}
	}
	
	/// <summary>
	/// 初始化武将信息
	/// </summary>
	/// <param name='army'>
	/// 武将数据对象
	/// </param>
	public abstract void Init(PVEArmy army);
	
	public abstract System.Collections.IEnumerator OnHit(long killer);
	
	public abstract System.Collections.IEnumerator OnDie(long killer);
	
	/// <summary>
	/// 获取战斗单元中Pivot数组
	/// </summary>
	public ArmyPivotCtrl[] ArmyPivots {
		get { 
			return armyPivots; 
		}
	}
	
	/// <summary>
	/// 获取战斗单元中心点Pivot
	/// </summary>
	public ArmyPivotCtrl CenterPivot { 
		get { 
			return centerPivot; 
		} 
	}
	
	/// <summary>
	/// 获取战斗单元的兵力信息
	/// </summary>
	public PVEArmy ArmyInfo { 
		get { 
			return armyInfo; 
		} 
	}
	
	public int DeltaNum {
		get { 
			return deltaNum; 
		} 
		set {
			deltaNum = value;
		}
	}
	
	/// <summary>
	/// 战斗单元状态
	/// </summary>
	public UnitState State {
		get { return curState; }
		// Every assignment notifies subscribers, even when the value is unchanged.
		set { 
			curState = value;
			if (onStateChangedDel != null) {
				onStateChangedDel(this);
			}
		}
	}
	
	private float lastLightTime = -1;
	
	/// <summary>
	/// A call while a highlight is running resets its timer, so it lasts one more second instead of
	/// starting a second coroutine. The light argument does not change this.
	/// </summary>
	public void Hightlight(bool light) {
		if (lastLightTime == -1) {
			StartCoroutine(DidHighLight());
		} else {
			lastLightTime = 0;
		}
	}
	
	public void PlayAnim(string ani) {
		foreach (var p in armyPivots) {
			// Stops at the first pivot without an Animation and skips the rest.
			if (p.animation == null) break;
			p.animation.CrossFade(ani);
		}
	}
	
	private IEnumerator DidHighLight() {
		while (true) {
			// Once the timer passes 1 second, the highlight ends and the timer resets to -1, the
			// idle marker that Hightlight checks.
			if (lastLightTime > 1) {
				lastLightTime = -1;
				lightPivot.renderer.enabled = false;
				break;
			}
			lastLightTime += Time.deltaTime;
			lightPivot.renderer.enabled = true;
			// Spins the light at 50 degrees per second around the up axis.
			lightPivot.Rotate(Vector3.up, Time.deltaTime * 50);
			yield return null;
		}
	}
	
	public void AddStateChangedDelegate(PVEUnitStateChangedDelegate del) {
		onStateChangedDel += del;
	}
	
	public void RemoveStateChangedDelegate(PVEUnitStateChangedDelegate del) {
		onStateChangedDel -= del;
	}
	
	#region IPVEUnitCtrl implementation
	GameObject IPVEUnitCtrl.gameObject {
		get {
			return gameObject;
		}
	}

		
	Transform IPVEUnitCtrl.transform {
		get {
			return transform;
		}
	}
	#endregion
}
