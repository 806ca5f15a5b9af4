/*
 * Contract for a level step configured from a UJObject and ticked by a LevelActionGroup, returning
 * Success, Running or Failure.
 */
using UnityEngine;

public interface LevelAction
{
    void Init(SelveLix.Data.UJObject param);

    ActionState TickAction(LevelActionGroup sender);
}
