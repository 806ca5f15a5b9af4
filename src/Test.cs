/*
 * Holding S fills number with a random order of the values 0 to 4 and logs it. Each slot after the
 * first is drawn again by recursion until it differs from every earlier slot. RandomTest copies
 * the transform of each object in test into TransformList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Test : MonoBehaviour {
	public GameObject[] test;
	public List<Transform> TransformList;
	public int[] number = new int[5];

	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKey(KeyCode.S)) {
			RandomPos ();
		}
	}
	
	private void RandomPos () {
		// Random.Range with int arguments returns 0 to number.Length - 1, so with the default five
		// slots each value is 0 to 4.
		number [0] = Mathf.CeilToInt (UnityEngine.Random.Range (0, number.Length));
		TwoPos ();
		ThreePos ();
		FourPos ();
		FivePos ();
		// Slots 0 to 4 are written and logged whatever number.Length is, so the array needs at
		// least five slots.
		for (int i = 0; i < 5; i ++) {
			Debug.Log ("hello " + number [i]);
		}
	}
	
	private void TwoPos () {
		int a = Mathf.CeilToInt (UnityEngine.Random.Range (0, number.Length));
		if (a != number [0]) {
			number [1] = a;
		} else {
			TwoPos ();
		}
	}

	private void ThreePos () {
		int a = Mathf.CeilToInt (UnityEngine.Random.Range (0, number.Length));
		if (a != number [0] && a != number [1]) {
			number [2] = a;
		} else {
			ThreePos ();
		}
	}
	
	private void FourPos () {
		int a = Mathf.CeilToInt (UnityEngine.Random.Range (0, number.Length));
		if (a != number [0] && a != number [1] && a != number [2]) {
			number [3] = a;
		} else {
			FourPos ();
		}
	}
	
	/// <summary>
	/// Only one of the five values is still free here, so each try succeeds one time in five and
	/// the method recurses until it does.
	/// </summary>
	private void FivePos () {
		int a = Mathf.CeilToInt (UnityEngine.Random.Range (0, number.Length));
		if (a != number [0] && a != number [1] && a != number [2] && a != number [3]) {
			number [4] = a;
		} else {
			FivePos ();
		}
	}
	
	private void RandomTest () {
		for (int i = 0; i < test.Length; i ++) {
			TransformList.Add (test [i].transform);
		}
	}
}
