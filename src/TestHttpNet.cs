/*
 * MonoBehaviour that logs network debug messages with a "NET: " prefix.
 */
using LitJson;


using UnityEngine;

public class TestHttpNet : MonoBehaviour{

	private void OnDebugMessage(string message){

		Debug.Log ("NET: " + message);

	}
}
