/*
 * Spawns gold prefabs at random ground spots on a timer that speeds up the longer the level runs.
 * Each frame Update picks the cooldown from the level time. Drop then advances the timer and
 * raises a one-frame drop flag, and GoldIndex picks which prefab to use. GoldAppear spawns only
 * while GoldTimeCtrl still reports time left.
 */
using UnityEngine;

public class GoldDrop : MonoBehaviour {
	
    GameObject gd1;
	GameObject gd2;

	float currentTime;
	
	bool drop;
	Vector3 dropPos;
	Vector3 dropPos_2;
	int goldIndex;
	
	float  coolTime=1.0f;

	public GameObject[] gold=new GameObject[2];
	
	float loadTime;
	
	GoldTimeCtrl goldTimeCtrl;
	
	// Use this for initialization
	void Start () {
		goldTimeCtrl=FindObjectOfType(typeof(GoldTimeCtrl)) as GoldTimeCtrl;
	}
	
	// Update is called once per frame
	void Update () {
	
		loadTime=Time.timeSinceLevelLoad;
		CoolTime();		
		Drop();
		GoldIndex();
		if(goldTimeCtrl.EndTime>0)
		{	
			GoldAppear();
		}
	}
	
	
	void CoolTime()
	{

		// The interval shrinks from 0.6 to 0.2 seconds. At exactly 30, 60 or 90 seconds no branch
		// matches, so the previous value stays.
		if(loadTime <30)
		{
			coolTime=0.6f;	
							
		}
		
		if (loadTime<60 && loadTime>30)
		{
			coolTime=0.4f;
		}
		
		if (loadTime < 90 && loadTime >60)
		{
			coolTime=0.3f;
		}
		
		if( loadTime >90)
		{
			coolTime=0.2f;
		}

		
	}
	
	void GoldAppear()
	{
		if(drop)
		{
			
		
			gd1=Instantiate(gold[goldIndex], dropPos, Quaternion.identity) as GameObject;
		
			// If the spawned Gold child already starts below height 1, the copy is removed after
			// one second.
			if(gd1.transform.FindChild("Gold").transform.position.y<1f)
			{
				Destroy(gd1,1f);
			}
		}

	}
	
	void GoldIndex()
	{
		// The integer Random.Range gives 1 to 9, so only 9 picks prefab 0. That is a 1 in 9
		// chance; otherwise prefab 1 is used.
		if(Random.Range(1,10)>8f)
		{
			goldIndex=0;
		}
		
		else
		{
			goldIndex=1;
		}
		
	}
	
	void Drop()
	{
		
		
		// Integer Random.Range, so x and z are whole numbers from -10 to 9.
		dropPos =new Vector3(Random.Range(-10,10),0,Random.Range(-10,10));
		
			if(currentTime<coolTime)
				{
				
					currentTime+=Time.deltaTime;
					
					drop=false;
			}		
			
			// Clamping makes the equality test below succeed on the frame the time passes
			// coolTime. drop is then true for that one frame and the timer restarts at 0.
			if(currentTime>coolTime)
				{
					currentTime=coolTime;
					
				}
			if(currentTime==coolTime)
				{
					
					
					drop=true;
					currentTime=0;
				}
	}
}
