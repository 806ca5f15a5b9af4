/*
 * While the A key is held, fades a tint on fadeObject's material from opaque to clear over one
 * second by lowering the alpha of _TintColor.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {

    public GameObject fadeObject;
    private float lastTime;
    private Material fadeMat;
    private float duriton = 1f;
	// Use this for initialization
	void Start () 
    {
        // Reading renderer.material gives this renderer its own material instance, so the fade
        // does not change other objects that share the material.
        fadeMat = fadeObject.transform.renderer.material; 
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKey(KeyCode.A))
        {
            // lastTime only grows while A is held and is never reset, so releasing A pauses the
            // fade at its current alpha.
            lastTime += Time.deltaTime;
            if(lastTime < duriton)
            {
                Debug.Log (lastTime);
                // For example, at 0.25 s the alpha is 0.75. Once lastTime reaches the one-second
                // duration, no more writes happen, so the alpha stays at its last value just above
                // zero.
                float alpha = Mathf.Lerp(1.0f,0f,lastTime/duriton);
                fadeMat.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,alpha));
            } 
        }
	}
}
