/*
 * Drives the tab where generals are put into or taken out of function posts. UpdateContent
 * dispatches replies by args.Id. 516 rebuilds the post list and then requests the free generals.
 * 511 stores that general list and either disables the selector (no generals, or more than 10
 * posts filled) or shows the first general and requests its full info. 503 displays that info and
 * wires the page buttons. Pressing a post sends the selected general to an empty post or removes
 * its occupant. 517 opens a bubble whose confirm, like 518, reloads the post list. gensList.PageNo
 * serves as the selected general's index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralFunctionTabCtrl : AbstractTabPanelCtrl {

    public SpriteText mailPanelTitle;
    public GenSelectGenCompCtrl genSelectGenCompCtrl;
    public CustomUIScrollList scrollListFunction;
    public GameObject functionPrefab;

    /// <summary>
    /// Set by case 511 and nulled on release. Its PageNo is used as the selected general's index
    /// into ItemList.
    /// </summary>
    private PageList<GeneralAttributeData> gensList;
    private GeneralManagerPanelCtrl generalManagerPanelCtrl;
    /// <summary>
    /// The list index to scroll back to after the next rebuild, or -1 to scroll near the top. It is
    /// set when a bubble opens and reset when the tab closes.
    /// </summary>
    private int lastFunctionSelectIndex = -1;
    
    protected override void Awake() {
        base.Awake();
        // Cached from the base panel here and assigned again in case 511.
        generalManagerPanelCtrl = ManagerPanelCtrl as GeneralManagerPanelCtrl;
    }

    public override void Init() {
        base.Init();
        genSelectGenCompCtrl.SetTitleText(I18NManager.Instance.GetProp("gen.search.select.dispacthgen"));
        mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.5.title");
    }

    #region panel method override and right buttons pressed
    protected override void LoadContent(object sender, ChangeUIEventArgs args) {
        
    }
    
    protected override void UpdateContent(object sender, ChangeUIEventArgs args) {
        switch (args.Id) {
            case 503: //load gen info
                // sid 6 is the value this tab passes to SendLoadFullGeneralInfo; replies with any
                // other sid are ignored.
                if ((int)args.Attachment["sid"] != 6) {
                    return;
                }
                GeneralInfo genInfo = args.Data as GeneralInfo;
                genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(genInfo.AttData));
                if (genSelectGenCompCtrl.attCompCtrl != null) {
                    genSelectGenCompCtrl.attCompCtrl.FlushContent(this, new ChangeUIEventArgs(genInfo.AttData));
                }
                // The page handler is registered on every info reply, so the page buttons have a
                // handler only after the first general's info has been shown.
                genSelectGenCompCtrl.SetBtnPressedHander(new Util.UIEventHandler(this.SelectGenPressedHander));
                
                if (!managerPanelCtrl.IsShowing) {
                    managerPanelCtrl.ShowPanel();
                }
                break;
            case 511: //load function list
                // Only free-general lists tagged sid 3 are handled here.
                if ((int)args.Attachment["sid"] != 3) {
                    return;
                }
                gensList = args.Data as PageList<GeneralAttributeData>;
                generalManagerPanelCtrl = managerPanelCtrl as GeneralManagerPanelCtrl;
                if (gensList.ItemList.Count != 0) {
                    // GetFunctionGenCount reads the post items built by case 516, so that list
                    // must already be current. With more than 10 filled posts, paging is disabled
                    // and the full message replaces the selection. For example, 11 filled gives 11
                    // - 10 = 1 > 0.
                    if (GetFunctionGenCount() - 10 > 0) {
                        genSelectGenCompCtrl.SetBtnLeftControl(false);
                        genSelectGenCompCtrl.SetBtnRightControl(false);
                        genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
                        if (genSelectGenCompCtrl.attCompCtrl != null) {
                            genSelectGenCompCtrl.attCompCtrl.FlushContent(this, null);
                        }
                        genSelectGenCompCtrl.SetNoGenShowText(I18NManager.Instance.GetProp("general.func.select.fullfunc"));
                        
                        if (!managerPanelCtrl.IsShowing) {
                            managerPanelCtrl.ShowPanel();
                        }
                    } else {
                        genSelectGenCompCtrl.SetBtnLeftControl(true);
                        genSelectGenCompCtrl.SetBtnRightControl(true);
                        genSelectGenCompCtrl.ClearNoGenShowText();
                        // The first general's icon shows at once, and its full info is requested
                        // with tag 6, which case 503 accepts.
                        genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(gensList.ItemList[0]));
                        generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[0].Id, 6);
                    }
                } else {
                    genSelectGenCompCtrl.SetBtnLeftControl(false);
                    genSelectGenCompCtrl.SetBtnRightControl(false);
                    genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
                    if (genSelectGenCompCtrl.attCompCtrl != null) {
                        genSelectGenCompCtrl.attCompCtrl.FlushContent(this, null);
                    }
                    genSelectGenCompCtrl.SetNoGenShowText(I18NManager.Instance.GetProp("general.func.select.nogen"));
                    
                    if (!managerPanelCtrl.IsShowing) {
                        managerPanelCtrl.ShowPanel();
                    }
                }
                break;
            case 516: //load function 
                PageList<GenFunctionData> genFunList = args.Data as PageList<GenFunctionData>;
                List<GenFunctionData> funList = genFunList.ItemList;
                
                // The list is cleared and rebuilt in the order received, and each item's index
                // goes into its object name.
                scrollListFunction.ClearList(true);
                for (int j = 0; j < funList.Count; j++) {
                    GameObject item = CreateFunctionItem(funList[j], j);
                    scrollListFunction.AddItem(item);
                }
                
                // After a bubble has opened, the list scrolls back to the post last acted on;
                // otherwise it is set near the top one frame later.
                if (lastFunctionSelectIndex != -1) {
                    scrollListFunction.ScrollToItem(scrollListFunction.GetItem(lastFunctionSelectIndex), 0.3f);
                } else {
                    StartCoroutine(BugFixedScroll());
                }
                // Case 511's full check counts the items built just above, so this request comes
                // after the rebuild.
                generalManagerPanelCtrl.SendLoadFreeGenList((int)Util.GeneralFreeState.Normal, UserManager.Instance.playerInfo.CityId, true);
                break;
            case 518: //reload functionlist
                generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId, (int)Util.GeneralRoleType.LieUtenant);
                break;
            case 517: // show bubble panel
                GeneralAttributeData genData = args.Data as GeneralAttributeData;
                int functionType = (int)args.Attachment["function"];
                
                BubblePanelCtrl bubbleP = BubblePanelCtrl.Instance();
                // The avatar is loaded from Resources under general/icon by the general's Avata
                // name. Resources.Load returns null when no such asset exists.
                Texture2D avataTexture = Resources.Load("general/icon/" + genData.Avata) as Texture2D;

                ChangeUIEventArgs _args = BubblePanelCtrl.CreateArgs(
                    I18NManager.Instance.GetProp("bubble.tip.function.text." + functionType), 
                    I18NManager.Instance.GetProp("bubble.tip.function.btn"), avataTexture, genData.Name);
                bubbleP.OpenSelf(this, BubblePanelCallback, null, _args);
                // Maps function type to list position by subtracting one; for example, type 3
                // scrolls to item 2 on the next rebuild.
                lastFunctionSelectIndex = functionType - 1;
                break;
            default: 
                break;
        }
    }
    
    
    public override void OnTabPanelClosed() {
        base.OnTabPanelClosed();
        lastFunctionSelectIndex = -1;
    }
    
    #endregion
    
    public void BubblePanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args,
                                 out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
        // Both outs must be assigned on every path; any command other than confirm leaves both
        // false.
        destoryCallBack = closePanel = false;
        
        switch (callBackCMD) {
            case BubblePanelCtrl.CALL_CONFIRM:
                // On confirm, both outs become true and the post list is requested again for the
                // LieUtenant role.
                destoryCallBack = closePanel = true;
                generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId, (int)Util.GeneralRoleType.LieUtenant);
                break;
        }
    }
    
    //create function
    public GameObject CreateFunctionItem(GenFunctionData info, int itemCount) {
        GameObject tempObj = Instantiate(functionPrefab) as GameObject;
        tempObj.name = "func-" + itemCount + "-" + info.Ciaid;
        GenFunctionItemCtrl itemCtrl = tempObj.GetComponent<GenFunctionItemCtrl>();
        
        ChangeUIEventArgs tempArge = new ChangeUIEventArgs();
        // Each item reports presses to this tab's OnFuncBtnPressed and carries the function data
        // it displays.
        tempArge.SendDelegate = OnFuncBtnPressed;
        tempArge.Data = info;
        
        itemCtrl.InitItem(this, tempArge);
        
        return tempObj;
    }
    
    /// <summary>
    /// Counts post items whose slot holds a general. Every list item must carry a
    /// GenFunctionItemCtrl.
    /// </summary>
    public int GetFunctionGenCount() {
        int result = 0;
        for (int i = 0; i < scrollListFunction.Count; i++) {
            IUIObject uiObj = scrollListFunction.GetItem(i);
            GenFunctionItemCtrl funItem = uiObj.gameObject.GetComponent<GenFunctionItemCtrl>();
            if (!funItem.IsNoneFuntion()) {
                result++;
            }
        }
        return result;
    }
    
    //click select,to set the function
    private void OnFuncBtnPressed(IUIObject uiObj) {
        // The pressed control's Data carries the item controller, reached through the drag-drop
        // interface.
        GenFunctionItemCtrl funItem = ((IEZDragDrop)uiObj).Data as GenFunctionItemCtrl;
        if (funItem.IsNoneFuntion()) {
            // An empty post takes the currently selected general. Nothing is sent when there are
            // no free generals or PageNo falls outside the list.
            if (gensList.ItemList.Count == 0) {
                return;
            }
            int genIndex = gensList.PageNo;
            List<GeneralAttributeData> genList = gensList.ItemList;
            if (genIndex < 0 || genIndex > genList.Count - 1) {
                return;
            }
            GeneralAttributeData genData = genList[genIndex];
            generalManagerPanelCtrl.SendLoadApplyFunction(funItem.FunData.Ciaid, genData.Id);
        } else {
            // A filled post is sent with its occupant's Id so that general is removed.
            generalManagerPanelCtrl.SendLoadDecapitationFunction(funItem.FunData.Ciaid, funItem.FunData.AttData.Id);
        }
    }
    
    //click PageUp or PageDown
    private void SelectGenPressedHander(object sender, ChangeUIEventArgs args) {
        int argi = args.Id;
        // args.Id is the step handed to MoveSelectIndex along with the list size. The resulting
        // PageNo selects the general whose full info is then requested with tag 6.
        gensList.PageNo = Util.MoveSelectIndex(gensList.PageNo, argi, gensList.Count(), true);
        generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[gensList.PageNo].Id, 6);
    }
    
    protected override void ReleaseTabResource() {
        base.ReleaseTabResource();
        gensList = null;
        if (genSelectGenCompCtrl.attCompCtrl != null) {
            genSelectGenCompCtrl.attCompCtrl.FlushContent(this, null);
        }
        // Clears the selector's displayed general along with the cached list.
        genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
    }
    
    /// <summary>
    /// Waits one frame, forces the list's LateUpdate, then sets the scroll position to 0.01, just
    /// past the start.
    /// </summary>
    private IEnumerator BugFixedScroll() {
        yield return null;
        scrollListFunction.LateUpdate();
        scrollListFunction.ScrollListTo(0.01f);
    }
    
}
