/*
 * Animates a wait icon by stepping each sprite through eight UV frames roughly every tenth of a
 * second, with the sprites offset from one another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class WaitIconCtrl : MonoBehaviour {
	public SimpleSprite[] iconPivots;
	float lastUpdateTime=0f;
    Dictionary<SimpleSprite, int> pivotIndexMap;

	// Use this for initialization
	void Start () {
        pivotIndexMap=new Dictionary<SimpleSprite, int>();
        for (int i = 0; i < iconPivots.Length; i++) {
            iconPivots[i].name = Convert.ToString(i);
            var pivot=iconPivots[i];
            // Sprite i starts at frame 7 - i, so sprite 0 starts at 7 and sprite 1 at 6.
            pivotIndexMap[pivot] = 7 - i;
        }
        StartCoroutine(LoopIcon());
    }

    IEnumerator LoopIcon() {
        while (true) {
            lastUpdateTime += Time.deltaTime;
            if (lastUpdateTime > 0.1f) {
                foreach (var pivot in iconPivots) {
                    // Mathf.Repeat wraps the index into 0 to 7, so frame 7 advances to 0.
                    pivotIndexMap[pivot]=(int)Mathf.Repeat(pivotIndexMap[pivot] + 1, 8);
                    pivot.SetLowerLeftPixel(Util.GetWaitUVByIndex(pivotIndexMap[pivot]));
                }
                // Resetting to zero drops any time past 0.1 seconds rather than carrying it over.
                lastUpdateTime = 0f;
            }
            yield return 0;
        }
    }
}
