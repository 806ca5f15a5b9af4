using UnityEngine;

public class TextCtrl : MonoBehaviour {

    public SpriteText textCtrl;
    float speed = 80;

	// Update is called once per frame
	void Update () {
        // Rises at 80 units per second and is destroyed one second after the first frame.
        this.transform.Translate(Vector3.up * speed * Time.deltaTime);
        Destroy(gameObject, 1f);
	}
}
