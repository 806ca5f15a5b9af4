/*
 * Lists the tutorial guide steps in order. PVE_ steps cover the world map and battlefield; CITY_
 * steps cover the inner city, grouped by gov, food, army, general and wall; GUIDE_END closes the
 * list.
 */
#region Using Namespace

using UnityEngine;

#endregion

/// <summary>
/// 引导步骤
/// 
/// Name Rule  CU_DO_DESC    LEVEL_DO_DESC    LEVEL_DESC
///            CITY          GUIDE_DO         GUIDE_DO_DESC
/// 
/// </summary>
public enum GuideStep
{
    /// <summary>
    /// Values are consecutive integers starting at 0, so each step's number is also its position in
    /// the sequence.
    /// </summary>
    PVE_MAP_INTRO       						= 0,            //场景一引导：世界地图

    PVE_MAP_EXP              					= 1,
    PVE_ENV_INIT             					= 2,            //场景一引导：战场初始化

    PVE_LINE_ARMY                               = 3,            //场景一引导：战线部队
    PVE_LINE_ARMY_INTRO_A                       = 4,            //场景一引导：战线部队1star介绍
    PVE_LINE_ARMY_INTRO_B                       = 5,            //场景一引导：战线部队2star介绍
    PVE_LINE_ARMY_INTRO_C                       = 6,
    PVE_LINE_WALL           					= 7,            //场景一引导：战线城墙
    
    /// <summary>
    /// City steps start at 8, directly after the last PVE step, PVE_LINE_WALL at 7.
    /// </summary>
    CITY_INIT               					= 8,            //场景二引导：内城初始化
    CITY_SHOW_GOV_INTR      					= 9,            //场景二引导：政厅相机定位
    CITY_GOV_A              					= 10,            //场景二引导：政厅界面1star
    CITY_GOV_B              					= 11,
    CITY_GOV_C                                  = 12,
    CITY_SHOW_FOOD_INTR     					= 13,            //场景二引导：粮仓相机定位
    CITY_FOOD_A             					= 14,            //场景二引导：粮场界面1star
    CITY_FOOD_B                                 = 15,
    /// <summary>
    /// CITY_FOOD_B1 sits between B and C as 16, so every later step is numbered one higher than its
    /// letter position would suggest.
    /// </summary>
    CITY_FOOD_B1                                = 16,
    CITY_FOOD_C             					= 17,            
    CITY_FOOD_D             					= 18,            
    CITY_SHOW_ARMY_INTR     					= 19,            //场景二引导：军队相机定位
    CITY_ARMY_A             					= 20,            //场景二引导：军队界面1star
    CITY_ARMY_B             					= 21,
    CITY_ARMY_C                                 = 22,
    CITY_ARMY_D         	                    = 23,
    /// <summary>
    /// The general group, 24 to 26, comes between the army and wall groups and has no comments of
    /// its own.
    /// </summary>
    CITY_SHOW_GENERAL_INTR                      = 24,
    CITY_GENERAL_A                              = 25,
    CITY_GENERAL_B                              = 26,
    
    CITY_SHOW_WALL_INTR     					= 27,            //场景二引导：城墙相机定位
    CITY_WALL_A             					= 28,            //场景二引导：城墙界面1star
    CITY_WALL_B             					= 29,
    CITY_WALL_C                                 = 30,
    
    /// <summary>
    /// GUIDE_END is the highest value, 31, one past CITY_WALL_C.
    /// </summary>
    GUIDE_END               					= 31
}
