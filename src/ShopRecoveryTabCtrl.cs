/*
 * Shows the recovery list on the shop's recovery tab. The manager's ReloadContent passes the
 * CMD_RECOVERY_LIST reply to UpdateContent. UpdateContent clears the scroll list and adds one
 * instantiated row per RecoveryItemData, or shows a no-content text when the list is empty. After
 * rows are added, a coroutine waits two frames and then scrolls and repositions the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShopRecoveryTabCtrl : AbstractTabPanelCtrl {
	
	public SpriteText mainPanelTitle;
	
	private ShopManagerPanelCtrl shopManagerPanelCtrl;
	
	public CustomUIScrollList recoveryBoxScroll;
	
	public SpriteText picLineName;
	
	public SpriteText noContentShowName;
	
	#region prefab
	
	public GameObject shopReconverItemPrefab;
	
	#endregion
	
	
	protected override void  Awake ()
	{
		base.Awake();
		// The cast gives null if the owning manager is not a ShopManagerPanelCtrl.
		shopManagerPanelCtrl = ManagerPanelCtrl as ShopManagerPanelCtrl; 
	}
	
	public override void Init ()
	{
		base.Init();
		mainPanelTitle.Text = I18NManager.Instance.GetProp("shop.panel.2.title");
		picLineName.text = I18NManager.Instance.GetProp("reconvey.pic.line");
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		// Only the recovery-list command is handled. Any other id leaves the list untouched.
		int cmd = args.Id;
		switch(cmd)
		{
			case ShopManagerPanelCtrl.CMD_RECOVERY_LIST:
			{
				List<RecoveryItemData> serversSendList = args.Data as List<RecoveryItemData>;
				List<RecoveryItemData> recoverySithLists = args.Data as List<RecoveryItemData>;
				// The list is cleared before rebuilding so repeated loads do not stack rows.
				recoveryBoxScroll.ClearList(true);
				if(serversSendList.Count!=0)
				{
					noContentShowName.Text = string.Empty;
					for(int i=0; i<serversSendList.Count; i++)
					{
						GameObject reconveyItem = CreateRecoveryItem(serversSendList[i],i);
						recoveryBoxScroll.AddItem(reconveyItem);
					}
					// Starts BugScrollInit only when rows were added.
					StartCoroutine(BugScrollInit());
				}else{
					noContentShowName.Text = I18NManager.Instance.GetProp("reconvey.content.nocontentshow");	
				}	
			}break;
		}
		  
	}
	
	/// <summary>
	/// Scrolling and repositioning run two frames after the rows were added.
	/// </summary>
	public System.Collections.IEnumerator BugScrollInit(){
		yield return null;
		yield return null;
		recoveryBoxScroll.ScrollListTo(0.001f);
		recoveryBoxScroll.RepositionItems();	
	}
	
	/// <summary>
	/// Linear search that returns the first index whose Prid matches, or -1 when none does.
	/// </summary>
	private int GetPridExistClientListIndex(long proid,List<RecoveryItemData> serverLists)
	{
		for(int i=0;i<serverLists.Count ;i++){
			if(serverLists[i].Prid == proid){
				return i;
			}
		}
		return -1;
	}
		
	/// <summary>
	/// The prefab must carry a RecoveyListItemCtrl. The index names the object, for example
	/// redata-2, and is also passed as both the constructor argument and Id.
	/// </summary>
	public GameObject CreateRecoveryItem (RecoveryItemData data, int index)
	{
		GameObject item;
		item = Instantiate(shopReconverItemPrefab) as GameObject;
	
		item.name                              = "redata-" + index;
		RecoveyListItemCtrl recoveryController = item.GetComponent<RecoveyListItemCtrl>();
		
		ChangeUIEventArgs args = new ChangeUIEventArgs(index);
		args.SendDelegate = OnBtnPressed;
		args.Data = data;                           
		args.Id =index;
		recoveryController.InitItem(this,args);
				
		return item;
    }

	private  void OnBtnPressed(IUIObject uiObj){
		
	}
}
