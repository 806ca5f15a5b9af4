/*
 * Controls one stage entry in the search list. UpdateItem takes the stage data, index, selection
 * delegate and 'timeEnd' handler from args, loads the icon, and shows the name, a searching
 * countdown or a lock. The radio button holds the item itself as Data and reports selection
 * through the supplied delegate; the mask and lock buttons only select the item. While StageState
 * is 2, Update counts down; when time runs out it sets the state to 3 and calls the time-end
 * handler once.
 */
using UnityEngine;


/// <summary>
/// 探索关卡项控制器。
/// </summary>
public class GeneralStageItemCtrl : AbstractCommonListItemCtrl
{
    public UIRadioBtn btn; 
    public SimpleSprite stageIcon;
    public SpriteText stageName;
    public Transform stateTransform;
    public UIButton maskBtn;
    public SpriteText searchingText;
    public SpriteText searchTime;
    public UIButton lockBtn;

    /// <summary>
    /// Supplied by the list owner and kept so SetSelect can detach it and attach it again.
    /// </summary>
    private EZValueChangedDelegate OnSelectChangedFunction;

    /// <summary>
    /// Cleared after its first call, so the end of a search is reported only once.
    /// </summary>
    private Util.UIEventHandler OnTimeEndHandler;

    int itemIndex;
    protected GenStageItemData data;
    long searchingTime;
    public int ItemIndex
    {
        get
        {   return itemIndex;        }
    }

    public GenStageItemData Data
    {
        get
        {
            return data;
        }
    }

    /// <summary>
    /// 遮罩按钮点击委托。
    /// </summary>
    /// <param name='uiObj'>
    /// Current UI Object.
    /// </param>
    private void OnMaskBtnPressed(IUIObject uiObj)
    {
        // An item that is already selected ignores the press. Otherwise it is selected without
        // force, so the owner's change delegate runs.
        if (CheckSelected())
        {
            return;
        }
        SetSelect(true, false);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
     
    }

    private void HideLockBtn(bool hide)
    {
        HideTransform(lockBtn.transform, hide);
    }

    private bool IsHideLockBtn()
    {
        return IsHideTransform(lockBtn.transform);
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        data = args.Data as GenStageItemData;
        itemIndex = args.Id;
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        maskBtn.SetValueChangedDelegate(OnMaskBtnPressed);
        lockBtn.SetValueChangedDelegate(OnMaskBtnPressed);
        btn.SetValueChangedDelegate(OnSelectChangedFunction);
        // The owner's delegate receives the button, so Data must hold this item for the owner to
        // cast back to it.
        btn.Data = this;
        OnTimeEndHandler = args.Attachment["timeEnd"] as Util.UIEventHandler;

            Texture2D hero = Resources.Load("general/search icon/" + data.DisplayId) as Texture2D;
        stageIcon.renderer.material.mainTexture = hero;
        stageIcon.SetUVs(new Rect(0, 0, 1, 1));
 

      // Enabled stages: state 1 shows only the name, state 2 shows the searching text and a
      // countdown, and other states change no text. Disabled stages show the lock button.
      if (data.IsEnableStage)
        {
            switch (data.StageState)
            {
                case 1:
                    stageName.Text = data.StageName;
                    HideTransform(stateTransform, true);
                    HideLockBtn(true);
                    searchingText.Text = searchTime.Text = string.Empty;
                    break;
                case 2:
                    stageName.Text = string.Empty;
                    HideTransform(stateTransform, false);
                    HideLockBtn(true);
                    searchingText.Text = I18NManager.Instance.GetProp("gen.search.stage.item.searching");
                    // A past end time becomes now plus 1, so the search still finishes through
                    // Update and the time-end handler still fires.
                    if (data.SearchingTime < UserManager.GetCurTime())
                    {
                        searchingTime = UserManager.GetCurTime()+1;
                    }
                    else
                    {
                        searchingTime = data.SearchingTime;
                    }
                    // Remaining time for the first display. Negative values are shown as 0.
                    long endTime = searchingTime - (long)UserManager.curTime; 
                    searchTime.Text = DateTimeUtil.GetTimeStr(endTime<0?0:endTime,
                                                              DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
                    break;
            }
        }
        else
        {
            HideTransform(stateTransform, false);
            stageName.Text = string.Empty;
            HideLockBtn(false);
            searchTime.Text = string.Empty;
            searchingText.Text = string.Empty;

        }
        // Rescans the container's children after the visibility changes above.
        GetCustomUIListItemContainer().ScanChildren();
    }


    void Update()
    {
        // Reads data every frame, so UpdateItem must have run before the first Update.
        switch (data.StageState)
        {
            case 2:
                long endTime;
                bool timeIsLeft = Util.QuickJudgeTimeState( searchingTime,out endTime);
                searchTime.Text = DateTimeUtil.GetTimeStr(endTime<0?0: endTime,
                                                          DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
                if (!timeIsLeft)
                {
                    // Setting StageState to 3 stops further ticks for this item.
                    data.StageState = 3;
                    if (OnTimeEndHandler != null)
                    {
                        OnTimeEndHandler(this,null);
                        OnTimeEndHandler = null;
                    }
                }
                break;
            case 3:
                break;
        }
    }

    public bool CheckSelected()
    {
        return btn.Value;
    }

    public void SetSelect(bool isSelect, bool force)
    {
        // With force, the change delegate is detached while Value is set, so the owner is not
        // notified. Without force, the delegate stays attached.
        if (force)
        {
            btn.RemoveValueChangedDelegate(OnSelectChangedFunction);
            btn.Value = isSelect;
            btn.SetValueChangedDelegate(OnSelectChangedFunction);
        }
        else
        {
            btn.Value = isSelect;
        }
    }
}
