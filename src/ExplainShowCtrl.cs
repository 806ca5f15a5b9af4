/*
 * Singleton holding three counters that other code reads and sets. Instance stays null until Awake
 * runs.
 */
using UnityEngine;

public class ExplainShowCtrl : MonoBehaviour {
	private static ExplainShowCtrl mInstance;
	public static ExplainShowCtrl Instance{get{return mInstance;}}

	int rollWood;
	int fallStone;
	int pickGold;
	
	public int RollWood{get{return rollWood;}set{rollWood=value;}}
	public int FallStone{get{return fallStone;}set{fallStone=value;}}
	
	public int PickGold{get{return pickGold;}set{pickGold=value;}}
	
	public void AddRollWood(int i)
	{
		// Adds to the roll-wood counter. A negative i lowers it.
		rollWood+=i;		
	}
	
	void Awake()
	{
		mInstance=this;
	}
}
