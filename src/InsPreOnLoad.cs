/*
 * Pools two kinds of death objects. Start pre-creates count (8) of each, parked at y = -10 and
 * turned 180° about Y. Callers take objects with GetObjBB/GetObjQB and hand them back with
 * PutBB/PutQB.
 */
using UnityEngine;
using System.Collections.Generic;

public class InsPreOnLoad: MonoBehaviour {
	public GameObject qbDiePre;
	public GameObject bbDiePre;
	public List<GameObject> bbPreList;
	public List<GameObject> qbPreList;
	public List<GameObject> bbGroupList;
	public List<GameObject> qbGroupList;
	public List<GameObject> bbDizzyList;
	private int count=8;
	// Use this for initialization
	void Start () {
		// Each pass fills both pools, so both lists start with 8 entries.
		for(int i=0;i<count;i++)
		{
			GameObject qbObj=Instantiate(qbDiePre,new Vector3(0,-10,0),Quaternion.Euler(0,180,0))as GameObject;
			qbPreList.Add(qbObj);
			GameObject bbObj=Instantiate(bbDiePre,new Vector3(0,-10,0),Quaternion.Euler(0,180,0))as GameObject;
			bbPreList.Add(bbObj);

		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public GameObject GetObjBB()
	{
		// An empty pool never blocks. A fresh instance is made and returned without going into the
		// list, and it joins the pool only when it is Put back. Objects are taken from the front
		// and returned to the end.
		if(bbPreList.Count==0)
		{
			GameObject obj=Instantiate(bbDiePre,new Vector3(0,-10,0),Quaternion.Euler(0,180,0))as GameObject;
			return obj;
		}
		GameObject obj2=bbPreList[0];
		bbPreList.RemoveAt(0);
		return obj2;
	}
	public GameObject GetObjQB()
	{
		if(qbPreList.Count==0)
		{
			GameObject obj=Instantiate(qbDiePre,new Vector3(0,-10,0),Quaternion.Euler(0,180,0))as GameObject;
			return obj;
		}
		GameObject obj2=qbPreList[0];
		qbPreList.RemoveAt(0);
		return obj2;
	}
	public void PutBB(GameObject obj)
	{
		bbPreList.Add(obj);
	}
	public void PutQB(GameObject obj)
	{
		qbPreList.Add(obj);
	}
}
