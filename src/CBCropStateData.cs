/*
 * Holds one building's crop record, filled from a message object by LoadFromUJObject and kept
 * current by UpdateCropState, which copies another instance's six fields into this one.
 * CityBuilding owns one of these and compares CropState with its CST_ codes.
 */
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 造田状态数据
/// </summary>

public class CBCropStateData {

	// attribute
	private long cropId;
	private long cbid;
	private int cpid;
	private int level;
	private int cropState;
	private long cropFinishTime;
	
	// method
	public CBCropStateData() { }
	
	public void LoadFromUJObject(UJObject param) {
		this.cropId = param.GetLong("cbcid"); 
		this.cbid = param.GetLong("cbid"); 
		this.cpid = param.GetInt("cpid"); 
		this.level = param.GetInt("clevel"); 
		this.cropState = param.GetInt("cstate"); 
		this.cropFinishTime = param.GetLong("cftime");
	}
	
	/// <summary>
	/// Overwrites the fields in place instead of swapping the object, so every holder of this
	/// instance sees the new values.
	/// </summary>
	public void UpdateCropState(CBCropStateData other)
	{
		this.cropId = other.cropId;
		this.cbid = other.cbid;
		this.cpid = other.cpid;
		this.level = other.level;
		this.cropState = other.cropState;
		this.cropFinishTime = other.cropFinishTime;
	}

	public long Cbid { get { return cbid; }}
	public int Cpid { get { return cpid; }}
	public long CropFinishTime { get { return cropFinishTime;}}
	public long CropId { get { return cropId;}}
	public int Level { get { return level;}}
	
	public int CropState { get { return cropState;} set {cropState = value ;}}

}
