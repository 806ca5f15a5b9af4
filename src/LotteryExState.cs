#region Using Namespace

using UnityEngine;

#endregion

/// <summary>
/// 抽奖扩展状态：搜浦流域，商城
/// </summary>
public enum LotteryExState
{
    STATE_OPENNED = 0, // 已经开奖
    STATE_OPENABLE = 1,// 可以开奖
    STATE_DISABLED = 2 // 未完成开奖条件
}
