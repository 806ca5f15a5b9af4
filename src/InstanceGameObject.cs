/*
 * Spawns objects on three independent timers driven each frame by Update. Every 3 s an arms object
 * appears at insPos, but only while objCount is 5 or less. Every 2 s an armyPrefab appears at a
 * random x, and every 12 s a groupArmy appears while insGroup is false. ObjCount lowers the live
 * count so that arms spawning can resume.
 */
using UnityEngine;
using System;

public class InstanceGameObject : MonoBehaviour 
{
	private float coolTime=3f;
	private float lastTime;
	private float coolTime2=2f;
	private float coolTime3=12f;
	private float lastTime2;
	private float lastTime3;
	GameObject insGameObject;
	GameObject insArms;
	float randomX;
	int objIndex;
	public GameObject insPos;
	public GameObject[] groupArmy;
	public GameObject[] armyPrefab;
	public GameObject[] arms;
	int objCount;
	bool insGroup;
	GameObjectCtrl goc;
	void Start()
	{
		lastTime=0f;
		// This needs scene objects named exactly "GameManager(Clone)" and "background(Clone)" with
		// an "inspos" child. Finding inspos replaces any insPos set in the Inspector.
		goc= GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
		insPos= GameObject.Find("background(Clone)").transform.FindChild("inspos").gameObject;
	}
	void Update()
	{
		InsObject();
	}
	void ObjIndex()
	{ 
		// The integer Range gives 0–9. Values 5–9 pick index 0 and 0–4 pick index 1, so each has
		// an even chance.
		float r=UnityEngine.Random.Range(0,10);
		if(r>4)
		{
			objIndex=0;
		}else{
			objIndex=1;
		}
	}
	public void ObjCount()
	{
		objCount--;
	}
	void InsObject()
	{
		bool b;
		if(objCount>5)
		{
			b=false;
		}else{
			b=true;
		}
		// Clamping to coolTime makes the equality test exact. If lastTime is 2.99 and 0.02 is
		// added, it becomes 3.01, is clamped to 3, and the spawn fires. While the cap blocks
		// spawning, the timer waits at 3 and fires on the first frame the count drops.
		if(lastTime<coolTime)
		{
			lastTime+=Time.deltaTime;
		}
		if(lastTime>coolTime)
		{
			lastTime=coolTime;
		}
		if(lastTime==coolTime&&b)
		{
			int index;
			// r is 0–19. 0–3 picks index 1 (20%), 15–19 picks index 2 (25%), and 4–14 picks index
			// 0 (55%).
			int r=Mathf.FloorToInt(UnityEngine.Random.Range(0,20));
			if(r<4f)
			{
				index=1;
			}else if(r>14f){
				index=2;
			}else{
				index=0;
			}
			insArms=Instantiate(arms[index],insPos.transform.position,Quaternion.Euler(new Vector3(90,-180,0)))as GameObject;
			objCount++;
			lastTime=0;
		}
		if(lastTime2<coolTime2)
		{
			lastTime2+=Time.deltaTime;
		}
		if(lastTime2>coolTime2)
		{
			lastTime2=coolTime2;
		}
		if(lastTime2==coolTime2)
		{
			ObjIndex();
			// The integer Range gives whole x values from -5 to 4.
			randomX=UnityEngine.Random.Range(-5,5);
			insGameObject=Instantiate(armyPrefab[objIndex],new Vector3(randomX,0f,30f),Quaternion.Euler(new Vector3(0f,180f,0))) as GameObject;
			Destroy(insGameObject,60);
			lastTime2=0;
		}
		if(lastTime3<coolTime3)
		{
			lastTime3+=Time.deltaTime;
		}
		if(lastTime3>coolTime3)
		{
			lastTime3=coolTime3;
		}
		if(lastTime3==coolTime3)
		{
			if(!insGroup){
				ObjIndex();
				Instantiate(groupArmy[objIndex],new Vector3(UnityEngine.Random.Range(-5,5),0f,30f),Quaternion.Euler(new Vector3(0,0f,0f)));
			}
			lastTime3=0;
		}

	}
}
