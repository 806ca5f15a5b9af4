/*
 * Sample level action: the first tick records the time. Each later tick moves the object forward
 * 10 units per second and reports Running until more than 3 seconds have passed, then reports
 * Success. inited is never reset, so later ticks report Success at once.
 */
using UnityEngine;
using SelveLix.Data;

public class SimpleAction : MonoBehaviour, LevelAction {
    bool inited;
    float startTime;

    public void Init(UJObject param)
    {
    }

    public ActionState TickAction(LevelActionGroup sender)
    {
        if (!inited)
        {
            inited = true;
            startTime = Time.time;
        }
        if (Time.time > startTime + 3f)
        {
            Debug.Log("action success " + this.name);
            return ActionState.Success;
        }
        transform.Translate(Vector3.forward * Time.deltaTime * 10);
        Debug.Log("action running " + this.name);
        return ActionState.Running;
    }
}
