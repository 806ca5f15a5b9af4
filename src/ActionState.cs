/*
 * Two enumerations: result codes for an update check, and the three results that a LevelAction's
 * TickAction returns each tick.
 */
#region Using Namespace

using UnityEngine;
#endregion

public enum DkErrorCode
{
    UPDATESTATUS_NONE = 0,
    UPDATESTATUS_CHECK_FAILURE = 1,
    UPDATESTATUS_CANCEL_RECOMMEND_UPDATE = 2,
    UPDATESTATUS_CANCEL_FORCES_UPDATE = 3,
    UPDATESTATUS_APP_RECOMMAND_UPDATE = 4,
    UPDATESTATUS_APP_FORCES_UPDATE = 5,
    UPDATESTATUS_NET_ERROR = 6,
}

public enum ActionState
{
    Success = 0,
    Running = 1,
    Failure = 2
}
