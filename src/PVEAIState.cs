using UnityEngine;

/// <summary>
/// Explicit values 0 to 7; keep existing numbers fixed when adding states.
/// </summary>
public enum PVEAIState
{
    RunAway = 0,//逃跑状态
    PriorityTarget = 1, //优先目标状态
    Hate = 2,//仇恨状态
    Inspection = 3, //盘查状态
    Follow = 4, //跟随状态
    Patrol = 5, //主动状态
    PatrolPath = 6, //路径移动状态
    Idle = 7, //警戒状态
}
