/*
 * One option row with three toggle states. UpdateContent takes the state from args.Id, hides the
 * background only in state 0, colours the label from args.Name, sets the toggle to the state, and
 * wires the mask button to the supplied delegate with this row as Data. CreateSelfArgs builds
 * those args from a state, a text key index and a press handler. GetSelect reports whether the
 * state is 2.
 */
using UnityEngine;
using System;

public class SoundItemCompCtrl : AbstractCompCtrl
{
    public const int TOGGLE_STATE_UNSELECT = 0;
    public const int TOGGLE_STATE_CANSELECT = 1;
    public const int TOGGLE_STATE_SELECT = 2;

    public UIButton background;
    public SpriteText planText;
    public UIButton maskBtn;
    public CustomUIToggle stateToggle;

    EZValueChangedDelegate maskBtnPressedHandler;
    int selectIndex;
    public int SelectIndex
    {
        get
        {
            return selectIndex;
        }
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
        selectIndex = args.Id;
        switch (selectIndex)
        {
            // State 0 hides the background and greys the label. States 1 and 2 look the same here
            // and differ only in the toggle state. Any other Id changes neither.
            case TOGGLE_STATE_UNSELECT:
                HideTransform(background.transform, true);
                planText.Text = "[#515050]" + args.Name;
                break;
            case TOGGLE_STATE_CANSELECT:
                HideTransform(background.transform, false);
                planText.Text = "[#541b00]" + args.Name;
                break;
            case TOGGLE_STATE_SELECT:
                HideTransform(background.transform, false);
                planText.Text = "[#541b00]" + args.Name;
                break;
        }

        maskBtn.Data = this;
        // The state value is used directly as the toggle state index, so the toggle's states must
        // follow the same 0, 1, 2 order as the constants.
        stateToggle.SetToggleState(selectIndex, true);
        maskBtnPressedHandler = args.SendDelegate as EZValueChangedDelegate;
        maskBtn.SetValueChangedDelegate(maskBtnPressedHandler);
    }

    public static ChangeUIEventArgs CreateSelfArgs(int selectIndex, int argsNameIndex, EZValueChangedDelegate pressedDelegate, System.Object ownData)
    {
        ChangeUIEventArgs itemArgs = new ChangeUIEventArgs();
        // The label key ends in argsNameIndex; for example, 3 reads "gov.info.sound.3".
        itemArgs.Name = I18NManager.Instance.GetProp("gov.info.sound." + argsNameIndex);
        itemArgs.Id = selectIndex;
        // Wraps pressedDelegate.Invoke in a new delegate, which requires pressedDelegate to be
        // non-null.
        itemArgs.SendDelegate = new EZValueChangedDelegate(pressedDelegate.Invoke);
        itemArgs.Data = ownData;

        return itemArgs;
    }

    public bool GetSelect()
    {
        return this.selectIndex == TOGGLE_STATE_SELECT ? true : false;
    }
}
