/*
 * Shows one plan entry whose look follows a three-state toggle. args.Id picks the toggle state,
 * whether the background shows and the text colour tag. The mask button forwards presses to the
 * caller's delegate with this component as its data. CreateSelfArgs builds the args that
 * UpdateContent expects.
 */
using UnityEngine;

public class PlanGroupCompCtrl : AbstractCompCtrl
{
    public const int TOGGLE_STATE_UNSELECT = 0;
    public const int TOGGLE_STATE_CANSELECT = 1;
    public const int TOGGLE_STATE_SELECT = 2;

    public UIButton background;
    public SpriteText planText;
    public UIButton maskBtn;
    public CustomUIToggle stateToggle;
    private EZValueChangedDelegate maskBtnPressedHandler;
    private int selectIndex;

    public int SelectIndex
    {
        get { return this.selectIndex; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        // Id 0 hides the background and uses one colour tag; ids 1 and 2 show it and share another
        // tag. Any other id leaves the text and background as they were, but the toggle is still
        // set to it.
        selectIndex = args.Id;
        switch (selectIndex)
        {
            case 0: HideTransform(background.transform, true); planText.Text = "[#515050]" + args.Name; break;
            case 1: HideTransform(background.transform, false); planText.Text = "[#541b00]" + args.Name; break;
            case 2: HideTransform(background.transform,false); planText.Text = "[#541b00]" + args.Name; break;
        }
        
        // The mask button carries this component, so the handler can read its SelectIndex.
        maskBtn.Data = this;
        stateToggle.SetToggleState(selectIndex, true);
        maskBtnPressedHandler = args.SendDelegate as EZValueChangedDelegate;
        maskBtn.SetValueChangedDelegate(maskBtnPressedHandler);
    }

    public static ChangeUIEventArgs CreateSelfArgs(
        int selectIndex, 
        int argsNameIndex,
        EZValueChangedDelegate pressedDelegate, object ownData)
    {
        // The name comes from the key garrison.gen.plan.<argsNameIndex>. The handler is wrapped in
        // a new delegate bound to pressedDelegate's Invoke, so pressedDelegate must not be null.
        return new ChangeUIEventArgs() {
            Name = I18NManager.Instance.GetProp("garrison.gen.plan." + argsNameIndex),
            Id = selectIndex,
            SendDelegate = new EZValueChangedDelegate(pressedDelegate.Invoke),
            Data = ownData
        };
    }

    public bool GetSelect()
    {
        // True only for state 2, TOGGLE_STATE_SELECT.
        return selectIndex == TOGGLE_STATE_SELECT;
    }


}
