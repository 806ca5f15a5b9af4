/*
 * Drives the tab where generals are appointed to or removed from the council posts of the player's
 * city, with a post list on one side and a candidate browser on the other. A function-list
 * notification rebuilds the post rows and then requests the free-general list. The free-general
 * reply is kept in gensList, and its PageNo marks the candidate being shown. Pressing a post row
 * sends either an appoint request using that candidate or a removal request, depending on whether
 * the post is empty. A successful removal shows a bubble, and confirming the bubble reloads the
 * post list, which then scrolls back to the row that was affected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 将领界面中军机处选中的将领详细类.
/// </summary>
public class GeneralJunJiChuTabCtrl : AbstractTabPanelCtrl
{
	#region 成员
    public SpriteText mailPanelTitle;

	public GenSelectGenCompCtrl genSelectGenCompCtrl;

	public CustomUIScrollList scrollListFunction;
	
	public GameObject functionPrefab;
	
	/// <summary>
	/// Free generals from the last UPDATE_FREE_GENLIST. Its PageNo doubles as the index of the
	/// candidate on display, and it is null until that reply arrives and again after
	/// ReleaseTabResource.
	/// </summary>
	private PageList<GeneralAttributeData> gensList;
	
	private GeneralManagerPanelCtrl generalManagerPanelCtrl;
	
	/// <summary>
	/// Row to scroll to after the next post-list rebuild, or -1 for none. It is set on removal
	/// success and reset when the tab closes.
	/// </summary>
	private int lastFunctionSelectIndex = -1;
	
	#endregion
	
	#region 初始化
	
	protected override void Awake ()
	{
		base.Awake ();
		generalManagerPanelCtrl = ManagerPanelCtrl as GeneralManagerPanelCtrl;
	}
	
	public override void Init ()
	{
		base.Init ();
		genSelectGenCompCtrl.SetTitleText(I18NManager.Instance.GetProp("gen.search.select.dispacthgen"));
        mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.7.title");
	}
	
	#endregion
	
	#region IUpdateUI impl
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}
	
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id)
		{
		case GeneralNotificationName.UPDATE_APPOINT_LEADER_CHANGE:
			// Only replies tagged with the sid this class passes to SendLoadFullGeneralInfo are
			// handled, so other tabs' detail loads are ignored.
			if ((int)args.Attachment["sid"] != GeneralIndex.GENERAL_FUNCTION)
			{
				break;
			}
			
			GeneralInfo info = args.Data as GeneralInfo;
			genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(info.AttData));
			
			if (genSelectGenCompCtrl.attCompCtrl != null)
			{
				genSelectGenCompCtrl.attCompCtrl.FlushContent(this, new ChangeUIEventArgs(info.AttData));
			}
			
			// The arrow handler is registered again on each detail reply, so browsing always
			// routes to SelectGenPressedHander.
			genSelectGenCompCtrl.SetBtnPressedHander(SelectGenPressedHander);
			
			if (!managerPanelCtrl.IsShowing)
			{
				managerPanelCtrl.ShowPanel();
			}
			break;
		case GeneralNotificationName.UPDATE_FREE_GENLIST:
			if ((int)args.Attachment["sid"] != GeneralIndex.GEN_RESOURCE_INTEND)
			{
				break;
			}
			
			gensList = args.Data as PageList<GeneralAttributeData>;
			
			generalManagerPanelCtrl = managerPanelCtrl as GeneralManagerPanelCtrl;

            // An empty candidate list disables browsing and shows the no-general text. Otherwise
            // the first candidate is shown and its full details are requested.
            if (gensList.ItemList.Count != 0)
            {
				// When every post is filled, browsing is switched off and the
				// full-council text is shown instead of a candidate.
				if (scrollListFunction.Count > 0 && GetFunctionGenCount() >= scrollListFunction.Count)
                {
					genSelectGenCompCtrl.SetBtnLeftControl(false);
					
					genSelectGenCompCtrl.SetBtnRightControl(false);
					
					genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
					
					if (genSelectGenCompCtrl.attCompCtrl != null)
					{
						genSelectGenCompCtrl.attCompCtrl.FlushContent(this,null);
					}
					
					genSelectGenCompCtrl.SetNoGenShowText(I18NManager.Instance.GetProp("general.func.select.fullfunc"));
					
					if (!managerPanelCtrl.IsShowing)
					{
						managerPanelCtrl.ShowPanel();
					}
                    
                }
				else
				{
					genSelectGenCompCtrl.SetBtnLeftControl(true);
					
					genSelectGenCompCtrl.SetBtnRightControl(true);
					
					genSelectGenCompCtrl.ClearNoGenShowText();
					
					genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(gensList.ItemList[0]));
					
					generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[0].Id, GeneralIndex.GENERAL_FUNCTION);
				}

            }
			else
            {

				genSelectGenCompCtrl.SetBtnLeftControl(false);
				
				genSelectGenCompCtrl.SetBtnRightControl(false);
				
				genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
				
				
				if (genSelectGenCompCtrl.attCompCtrl != null)
				{
					genSelectGenCompCtrl.attCompCtrl.FlushContent(this,null);
				}
				
				genSelectGenCompCtrl.SetNoGenShowText(I18NManager.Instance.GetProp("general.func.select.nogen"));
				
				if (!managerPanelCtrl.IsShowing)
				{
					managerPanelCtrl.ShowPanel();
				}
			}
            break;
		case GeneralNotificationName.UPDATE_FUNCLIST_CHANGE:
            PageList<GenFunctionData> tempFunctionData = args.Data as PageList<GenFunctionData>;
			List<GenFunctionData> functionList = tempFunctionData.ItemList;
			
			// Rows are rebuilt from scratch. Each row's index is its position in the reply, which
			// is the index that GetIndexByFunctionType returns.
			scrollListFunction.ClearList(true);
			for (int i=0; i < functionList.Count; i++)
			{
				GameObject item = CreateFunctionItem(functionList[i],i);
				scrollListFunction.AddItem(item);
			}

			if (lastFunctionSelectIndex != -1)
			{
				scrollListFunction.ScrollToItem(scrollListFunction.GetItem(lastFunctionSelectIndex),GeneralIndex.GENERALFUNCTION_SCROLLTARTGET_TIME);
			}
			else
			{
				StartCoroutine(BugFixedScroll());
			}
			
			// The free-general list is requested only after the posts exist, because the
			// full-council check in UPDATE_FREE_GENLIST counts these rows.
			generalManagerPanelCtrl.SendLoadFreeGenList(GeneralIndex.GEN_RESOURCE_INTEND,
												UserManager.Instance.playerInfo.CityId,
												true);
			break;
		case GeneralNotificationName.UPDATE_FUNCLIST_ADD_GEN_SUCCESS:
			generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId,
													GeneralIndex.GEN_RESOURCE_INTEND);
			break;
        case GeneralNotificationName.UPDATE_UNSET_APPOINT_SUCCESS:
            GeneralAttributeData info2 = args.Data as GeneralAttributeData;
            // "function" holds the post type that was vacated. It picks the bubble text key and,
            // through GetIndexByFunctionType, the row to return to.
            int function = (int)args.Attachment["function"];
            BubblePanelCtrl bubblePanelCtrl = BubblePanelCtrl.Instance();
            Texture2D avatarIcon = Resources.Load("general/icon/" + info2.Avata) as Texture2D;
            ChangeUIEventArgs args2 = BubblePanelCtrl.CreateArgs(I18NManager.Instance.GetProp("bubble.tip.function.text." + function), I18NManager.Instance.GetProp("bubble.tip.function.btn"), avatarIcon, info2.Name);
            bubblePanelCtrl.OpenSelf(this, BubblePanelCallback, null, args2);
            int index = GetIndexByFunctionType(function);
            // The index is consumed by the next UPDATE_FUNCLIST_CHANGE, which the bubble's confirm
            // button triggers.
            lastFunctionSelectIndex = index;
            break;
		}
	}
    /// <summary>
    /// Maps each JUNJI post type to its fixed row position, for example JUNJI_63 to row 3. Any
    /// unlisted type falls back to row 0.
    /// </summary>
    private int GetIndexByFunctionType(int functionType)
    {
        switch (functionType)
        {
            case GeneralIndex.JUNJI_6:
                return 0;
            case GeneralIndex.JUNJI_61:
                return 1;
            case GeneralIndex.JUNJI_62:
                return 2;
            case GeneralIndex.JUNJI_63:
                return 3;
            case GeneralIndex.JUNJI_64:
                return 4;
            case GeneralIndex.JUNJI_65:
                return 5;
            case GeneralIndex.JUNJI_66:
                return 6;
            default:
                return 0;
        }
    }
	#endregion
    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        // Clearing the remembered row makes the next opening use the default scroll instead of
        // jumping to an old post.
        lastFunctionSelectIndex = -1;
    }

    public void BubblePanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        bool destroy2;
        // Both outputs default to false, so unknown commands keep the bubble open and its callback
        // registered.
        destoryCallBack = destroy2 = false;
        closePanel = destroy2;
        switch (callBackCMD)
        {
            case GeneralIndex.TIPS_BUBBLE_UNSET_APPOINT:
                destoryCallBack = destroy2 = true;
                closePanel = destroy2;
                // Confirming the removal bubble closes it and reloads the city's post list.
                generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId, 3);
                break;
            default:
                break;
        }
    }

    #region 创建不同类型的武将列表

	/// <summary>
	/// The name combines the row index and the post's Ciaid, so index 0 with Ciaid 12 gives
	/// "func-0-12". The press delegate and the post data travel to the row through args.
	/// </summary>
	public GameObject CreateFunctionItem(GenFunctionData info,int itemCount)
	{
		GameObject itemObj = Instantiate(functionPrefab) as GameObject;
		
		itemObj.name = "func-"+ itemCount + "-" + info.Ciaid;
		
		GenJunJiChuItemCtrl genItemCtrl = itemObj.GetComponent<GenJunJiChuItemCtrl>();
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.SendDelegate = OnFuncBtnPressed;
		args.Data = info;
		
		genItemCtrl.InitItem(this, args);
		
		return itemObj;
	}

	/// <summary>
	/// Counts rows whose post already has a general. When this count reaches the row count, the
	/// council is treated as full.
	/// </summary>
	public int GetFunctionGenCount()
	{
		int count = 0;
		for (int i=0;i < scrollListFunction.Count; i++)
		{
			GameObject itemObj = ((IUIObject)scrollListFunction.GetItem(i)).gameObject;
			
			GenJunJiChuItemCtrl genItemCtrl = itemObj.GetComponent<GenJunJiChuItemCtrl>();
			
			if (!genItemCtrl.IsNoneFuntion())
			{
				count++;
			}
		}
		
		return count;
	}
    #endregion

    #region 按钮响应
	
	private void OnFuncBtnPressed(IUIObject uiObj)
	{
		// The row controller comes from the drag-drop Data of the pressed object, not from its
		// GameObject.
		GenJunJiChuItemCtrl genItemCtrl = ((IEZDragDrop)uiObj).Data as GenJunJiChuItemCtrl;

		
		if (genItemCtrl.IsNoneFuntion()) //申请对应职位.
		{
            if (gensList.ItemList.Count == 0)
            {//没有可以任命的将领时
                return;
            }
            // PageNo is the candidate currently shown. For example, with 3 candidates, PageNo 2
            // appoints itemList[2], while PageNo 3 or -1 does nothing.
            int pageIndex = gensList.PageNo;

            List<GeneralAttributeData> itemList = gensList.ItemList;
            if (pageIndex < 0 || pageIndex > (itemList.Count - 1))
            {
                return;
            }

            GeneralAttributeData data = itemList[pageIndex];
			generalManagerPanelCtrl.SendLoadApplyFunction(genItemCtrl.FunData.Ciaid, data.Id);
		}
		else  //撤销将领的任命
		{
			// Removal sends the post's Ciaid together with the id of the general now holding it.
			generalManagerPanelCtrl.SendLoadDecapitationFunction(
										genItemCtrl.FunData.Ciaid,
										genItemCtrl.FunData.AttData.Id);
		}
	}
	
	
	private void SelectGenPressedHander(object sender,ChangeUIEventArgs args)
	{
		// args.Id carries the arrow step. Util.MoveSelectIndex turns it into the new PageNo within
		// gensList.Count(), and that candidate's details are then requested.
		int selectIndex = args.Id;
		
		gensList.PageNo = Util.MoveSelectIndex(gensList.PageNo, selectIndex, gensList.Count(), true);
		generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[gensList.PageNo].Id,
														GeneralIndex.GENERAL_FUNCTION);
	}

    #endregion	

	protected override void ReleaseTabResource()
	{
		base.ReleaseTabResource();
		// Clearing the cached list and both displays keeps stale candidates from showing when the
		// tab is reopened.
		gensList = null;
		
		if (genSelectGenCompCtrl.attCompCtrl != null)
		{
			genSelectGenCompCtrl.attCompCtrl.FlushContent(this,null);
		}
		
		genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this,null);
	}
	
	private IEnumerator BugFixedScroll()
    {
        // Waits one frame so the newly added rows exist. It then forces a layout pass before
        // moving the list near its start at position 0.01.
        yield return null;
		
		scrollListFunction.LateUpdate();
		
		scrollListFunction.ScrollListTo(0.01f);
    }
}
