/*
 * Drives the tab for JiangJunFu posts with the same reply flow as the function tab. 516 rebuilds
 * the post list and requests free generals, 511 handles those generals, 503 shows the selected
 * general, 517 opens a confirm bubble, and 518 or a confirm reloads the list for the JiangJun
 * role. The differences are that posts are sorted by GetIndexByFunctionType, which is also the
 * mapping used to remember the post to scroll back to, and that the full check compares filled
 * posts with the total number of posts rather than a fixed limit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralJiangJunFuTabCtrl : AbstractTabPanelCtrl {

    public SpriteText mailPanelTitle;
    public GenSelectGenCompCtrl genSelectGenCompCtrl;
    public CustomUIScrollList scrollListFunction;
    public GameObject functionPrefab;

    /// <summary>
    /// Set by case 511 and nulled on release. Its PageNo doubles as the selected general's index
    /// into ItemList.
    /// </summary>
    private PageList<GeneralAttributeData> gensList;
    private GeneralManagerPanelCtrl generalManagerPanelCtrl;
    /// <summary>
    /// The sorted list index to scroll back to after the next rebuild, or -1 to scroll near the
    /// top; it is reset when the tab closes.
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
        mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.6.title");
    }

    #region panel method override and right buttons pressed
    protected override void LoadContent(object sender, ChangeUIEventArgs args) {
        
    }
    
    protected override void UpdateContent(object sender, ChangeUIEventArgs args) {
        switch (args.Id) {
            case 503: //load gen info
                // Only general info tagged sid 6, the value this tab sends with
                // SendLoadFullGeneralInfo, is handled.
                if ((int)args.Attachment["sid"] != 6) {
                    return;
                }
                GeneralInfo genInfo = args.Data as GeneralInfo;
                genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(genInfo.AttData));
                if (genSelectGenCompCtrl.attCompCtrl != null) {
                    genSelectGenCompCtrl.attCompCtrl.FlushContent(this, new ChangeUIEventArgs(genInfo.AttData));
                }
                // The page handler is registered on every info reply, so paging needs a first
                // general's info to have been shown.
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
                // For example, with 4 posts and 4 filled, the selector is disabled; with 3 filled,
                // the first free general is selected. An empty post list never counts as full.
                if (gensList.ItemList.Count != 0) {
                    // Once every post is filled, paging is disabled and a "full" message is shown.
                    if (scrollListFunction.Count > 0 && GetFunctionGenCount() >= scrollListFunction.Count) {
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
                scrollListFunction.ClearList(true);
                // Posts are sorted so JiangJun, Yitong, Qingyi and Ckkb types come in that order.
                // Unknown types share key 0 with JiangJun, and List.Sort is not stable, so their
                // relative order may change. Items are named after this sorted position.
                funList.Sort((a, b) => GetIndexByFunctionType(a.FuncType).CompareTo(GetIndexByFunctionType(b.FuncType)));
                for (int j = 0; j < funList.Count; j++) {
                    GameObject item = CreateFunctionItem(funList[j], j);
                    scrollListFunction.AddItem(item);
                }
                
                // After a bubble has opened, the list scrolls back to that post; otherwise it is
                // set near the top one frame later.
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
                generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId, (int)Util.GeneralRoleType.JiangJun);
                break;
            case 517: // show bubble panel
                GeneralAttributeData genData = args.Data as GeneralAttributeData;
                int functionType = (int)args.Attachment["function"];
                
                BubblePanelCtrl bubbleP = BubblePanelCtrl.Instance();
                // The avatar is loaded from Resources under general/icon by Avata name;
                // Resources.Load gives null for a missing asset.
                Texture2D avataTexture = Resources.Load("general/icon/" + genData.Avata) as Texture2D;

                ChangeUIEventArgs _args = BubblePanelCtrl.CreateArgs(
                    I18NManager.Instance.GetProp("bubble.tip.function.text." + functionType), 
                    I18NManager.Instance.GetProp("bubble.tip.function.btn"), avataTexture, genData.Name);
                bubbleP.OpenSelf(this, BubblePanelCallback, null, _args);
                // Uses the same mapping as the sort in case 516, so the reload scrolls to this
                // type's sorted position; for example, Qingyi maps to item 2.
                int index1 = GetIndexByFunctionType(functionType);
                lastFunctionSelectIndex = index1;
                break;
            default: 
                break;
        }
    }
    
    /// <summary>
    /// Compares FuncType values with CaseInsensitiveComparer, which falls back to the default
    /// comparer for non-string values, so ints compare numerically.
    /// </summary>
    private int CompareGenFun(GenFunctionData gen1, GenFunctionData gen2) {
        int retVal;
        System.Collections.CaseInsensitiveComparer caseInsensitiveComparer = new System.Collections.CaseInsensitiveComparer();
        retVal = caseInsensitiveComparer.Compare(gen1.FuncType, gen2.FuncType);
        return retVal;
    }
    
    /// <summary>
    /// Gives each known post type its display position, used both as the sort key and as the scroll
    /// target.
    /// </summary>
    private int GetIndexByFunctionType(int functionType) {
        switch (functionType) {
            case (int)Util.GenFunctionTaskType.JiangJun:
                return 0;
            case (int)Util.GenFunctionTaskType.Yitong:
                return 1;
            case (int)Util.GenFunctionTaskType.Qingyi:
                return 2;
            case (int)Util.GenFunctionTaskType.Ckkb:
                return 3;
            // Unlisted types map to 0, the same as JiangJun.
            default:
                return 0;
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
                // JiangJun role.
                destoryCallBack = closePanel = true;
                generalManagerPanelCtrl.SendLoadFunctionList(UserManager.Instance.playerInfo.CityId, (int)Util.GeneralRoleType.JiangJun);
                break;
        }
    }
    
    //create function
    public GameObject CreateFunctionItem(GenFunctionData info, int itemCount) {
        GameObject tempObj = Instantiate(functionPrefab) as GameObject;
        tempObj.name = "func-" + itemCount + "-" + info.Ciaid;
        GenJiangJunFuItemCtrl itemCtrl = tempObj.GetComponent<GenJiangJunFuItemCtrl>();
        
        ChangeUIEventArgs tempArge = new ChangeUIEventArgs();
        // Each item reports presses to this tab's OnFuncBtnPressed and carries the function data
        // it displays.
        tempArge.SendDelegate = OnFuncBtnPressed;
        tempArge.Data = info;
        
        itemCtrl.InitItem(this, tempArge);
        
        return tempObj;
    }
    
    /// <summary>
    /// Counts post items whose slot holds a general; every list item must carry a
    /// GenJiangJunFuItemCtrl.
    /// </summary>
    public int GetFunctionGenCount() {
        int result = 0;
        for (int i = 0; i < scrollListFunction.Count; i++) {
            IUIObject uiObj = scrollListFunction.GetItem(i);
            GenJiangJunFuItemCtrl funItem = uiObj.gameObject.GetComponent<GenJiangJunFuItemCtrl>();
            if (!funItem.IsNoneFuntion()) {
                result++;
            }
        }
        return result;
    }
    
    //click select,to set the function
    private void OnFuncBtnPressed(IUIObject uiObj) {
        GenJiangJunFuItemCtrl funItem = ((IEZDragDrop)uiObj).Data as GenJiangJunFuItemCtrl;
        // An empty post takes the selected general. Nothing is sent when there are no free
        // generals or PageNo is outside the list.
        if (funItem.IsNoneFuntion()) {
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
        // args.Id is the step handed to MoveSelectIndex with the list size; the new PageNo picks
        // the general whose full info is then requested with tag 6.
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
