/*
 * Copies a target's position each frame, and its forward direction when faceForward is set, once
 * inited is true.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {

	//设置跟随目标
    public Transform target;
    public bool faceForward;
	
	public bool inited;
    /// <summary>
    /// Following starts only when inited is true; Init sets the target and the flag together.
    /// </summary>
    public void Init(Transform target)
    {
        this.target = target;
        inited = true; 
    }

	// 每桢更新
	void Update () {
        if (!inited)
            return;
        transform.position = target.position;
        if (faceForward)
        {
            transform.forward = target.forward;
        } 
	}
}
