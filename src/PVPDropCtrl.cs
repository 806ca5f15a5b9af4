#region Using Namespace

using UnityEngine;


#endregion

/// <summary>
/// PVP掉落接口
/// 
/// 触发条件：某个单位，碰撞了这个物体。
/// </summary>
public interface PVPDropCtrl
{
    //-----------------------------------
    // 初始化掉落
    //-----------------------------------
    void Init(PVPDropItem item);

    //-----------------------------------
    // 触发
    //-----------------------------------
    void TriggerItem(object trigger);

    //-----------------------------------
    // 消失
    //-----------------------------------
    void Disappear();
}
