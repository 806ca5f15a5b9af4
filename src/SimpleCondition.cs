/*
 * Level action that logs its name and reports Success on every tick; Init ignores its parameter.
 */
using UnityEngine;
using SelveLix.Data;

public class SimpleCondition : MonoBehaviour, LevelAction {

    public void Init(UJObject param)
    {

    }

    public ActionState TickAction(LevelActionGroup sender)
    {
        Debug.Log("tick " + this.name);
        return ActionState.Success;
    }
}
