/*
 * Fills the my-storage tab when the manager forwards command 309. It clears the scroll list and
 * then builds one row each for gold, food and wood from CityStorageMyData. Each row is an
 * instantiated itemPrefab, set up through its CityStorageResourceItemCtrl in CreateItem. After the
 * rows exist, the storage manager panel is shown if it is not already showing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 仓库_我的存储的控制器
/// </summary>
[RequireComponent(typeof(TablePanelClipOverlay))]
public class CityStorageMyTabCtrl : AbstractTabPanelCtrl
{
	
	#region UIControl
	public SpriteText title;
	public SpriteText holdInfo;
	public SpriteText protectInfo;
	
	//这个是实际holder
	public CustomUIScrollList contentScrollList;
	
	public GameObject itemPrefab;
	#endregion
	
	/// <summary>
	/// Each entry becomes a row's prototype, which selects the row's name and icon.
	/// </summary>
	private readonly int[] ALL_RES_PID = 
	{2,
		3,6,
		5,4};
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// 初始化当前tab页面
	/// </summary>
	public override void Init()
	{
		//初始化父类的通用属性
		base.Init();
		
		//设置文字
		holdInfo.Text = I18NManager.Instance.GetProp("storage.my.info.hold");
		protectInfo.Text = I18NManager.Instance.GetProp("storage.my.info.protect");
	}
	
	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{

	}
	
	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		CityStorageManagerCtrl cityStorageManagerCtrl = ResourceLoader.Instance.GetObjectOf <CityStorageManagerCtrl>();

		int CMD = args.Id;
		
		//显示内容
		switch(CMD)
		{
			case CityStorageManagerCtrl.CMD_LOAD_MY_STORAGE :
			
				// Clearing first keeps rows from piling up when the same command arrives again.
				contentScrollList.ClearList(true);

				CityStorageMyData data = args.Data as CityStorageMyData;
				title.Text = "[#000000]" + data.Desc;
				
				GameObject staItem;
				
				//银两
				staItem = CreateItem(ALL_RES_PID[0],data.CurrentGold,data.CapacityGold,data.ProtectResourcePer);
				contentScrollList.AddItem(staItem);
				//粮食
				staItem = CreateItem(ALL_RES_PID[1],data.CurrentFood,data.CapacityFood,data.ProtectResourcePer);
				contentScrollList.AddItem(staItem);
				//木头	
				staItem = CreateItem(ALL_RES_PID[2],data.CurrentWood,data.CapacityWood,data.ProtectResourcePer);
				contentScrollList.AddItem(staItem);
				
				//显示MainPanel的资源CityResouceInfo
				if(!cityStorageManagerCtrl.IsShowing)
				{
					cityStorageManagerCtrl.ShowPanel();
				}
				
				break;
		}
	}
	
	/// <summary>
	/// 创建资源存储单项
	/// </summary>
	public GameObject CreateItem(int prototype, int currentNum, int maxNum,float protectPer)
	{
		// Each call creates a new GameObject, and the prefab must carry a
		// CityStorageResourceItemCtrl.
		GameObject go = Instantiate(itemPrefab) as GameObject;
		
		CityStorageResourceItemCtrl itemCtrl = go.GetComponent<CityStorageResourceItemCtrl>();
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Attachment = new Dictionary<string, object>();
		args.Attachment["prototype"] = prototype;
		args.Attachment["currentNum"] = currentNum;
		args.Attachment["maxNum"] = maxNum;
		// Every row gets the same protect percentage from the data.
		args.Attachment["protectPer"] = protectPer;
		
		itemCtrl.InitItem(this,args);
		return go;
	}
}
