/*
 * One unlock requirement with a state and a text, read from 'state' and 'desc'; CBCropUnopenData
 * builds a list of these.
 */
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 条件数据，用于造田或拆除升级的解锁条件
/// </summary>
public class CityRequireConditonData {

    public const int OPEN = 1; // 已经完成
    public const int LOCK = 2;

    // atrribute
    private int state;
    private string desc;

    // method
    public CityRequireConditonData() { }
        
    public void LoadFromUJObject(UJObject param){
        state = param.GetInt("state");
        desc = param.GetUtfString("desc");
    }

    public string Desc {get{ return desc;}}
    public int State { get { return state; } }
    /// <summary>
    /// True only for state 1; LOCK, 0 and any other value all count as not open.
    /// </summary>
    public bool IsOpen() { return state == OPEN; }
}
