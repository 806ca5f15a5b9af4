// Stand-in for the EZ GUI widget kit: the controls. They hold their state and fire their delegates when
// tapped (EZTouch), when their value is set, or when their text is committed.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ControlBase : AutoSpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool isDraggable;

	private bool m_controlIsEnabled = true;
	private object data;
	private GameObject dropTarget;
	private bool dropHandled;
	protected bool m_started;
	protected EZValueChangedDelegate changeDelegate;
	protected EZInputDelegate inputDelegate;
	protected EZDragDropDelegate dragDropDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public GameObject DropTarget
	{
		get { return dropTarget; }
		set { dropTarget = value; }
	}

	public bool DropHandled
	{
		get { return dropHandled; }
		set { dropHandled = value; }
	}

	public virtual void Start()
	{
		m_started = true;
	}

	public virtual void OnDestroy()
	{
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate -= del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public void SetDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate = del;
	}

	// One event of a touch that presses on this control and moves on: the screen point and its ray.
	internal void Touch(POINTER_INFO.INPUT_EVENT evt, Ray ray, Vector3 devicePos)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.active = true;
		ptr.targetObj = this;
		ptr.evt = evt;
		ptr.ray = ray;
		ptr.devicePos = devicePos;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}

	// A touch that presses and releases on this control: PRESS then TAP to the input delegates, then
	// the control's own response, then the list item holding it (if any) is selected in its list.
	internal void Tap()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.active = true;
		ptr.targetObj = this;
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		OnTapped();
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIListItemContainer item = t.GetComponent<UIListItemContainer>();
			if (item != null)
			{
				if (item.GetScrollList() != null)
					item.GetScrollList().DidSelect(item);
				break;
			}
		}
	}

	// A drag of this control that drops it on target: DRAG_BEGIN, then DROP with target as the drop target.
	internal void Drag(GameObject target)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.active = true;
		ptr.targetObj = this;
		DropTarget = target;
		DropHandled = false;
		if (dragDropDelegate == null)
			return;
		dragDropDelegate(new EZDragDropParams(EZDragDropEvent.DRAG_BEGIN, this, ptr));
		dragDropDelegate(new EZDragDropParams(EZDragDropEvent.DROP, this, ptr));
	}

	protected virtual void OnTapped()
	{
		FireValueChanged();
		InvokeMethod();
	}

	protected void FireValueChanged()
	{
		if (changeDelegate != null)
			changeDelegate(this);
	}

	// The kit's Invoke(methodToInvoke) on the chosen script: a method of that name without parameters.
	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		for (Type t = scriptWithMethodToInvoke.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(scriptWithMethodToInvoke, null);
				return;
			}
		}
	}
}

public class AutoSpriteControlBase : ControlBase
{
	public string text = "";
	public SpriteText spriteText;

	public virtual string Text
	{
		get { return text; }
		set
		{
			text = value == null ? "" : value;
			if (spriteText != null)
				spriteText.Text = text;
		}
	}

	public override void Hide(bool tf)
	{
		base.Hide(tf);
		if (spriteText != null)
			spriteText.Hide(tf);
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	private CONTROL_STATE m_ctrlState;

	public CONTROL_STATE controlState { get { return m_ctrlState; } }

	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
	}
}

public class UIButton3D : ControlBase
{
}

public class UIRadioBtn : AutoSpriteControlBase
{
	private static List<UIRadioBtn> radios = new List<UIRadioBtn>();

	public int radioGroup;
	private bool groupSet;
	private bool radioValue;

	public virtual bool Value
	{
		get { return radioValue; }
		set
		{
			bool prev = radioValue;
			radioValue = value;
			Register();
			if (value)
				PopOtherButtonsInGroup();
			// As the kit: the change fires only when the stored value still differs once the others
			// were popped (their handlers may have set this one back).
			if (prev != radioValue)
			{
				OnValueChanged(radioValue);
				FireValueChanged();
			}
		}
	}

	public override void Start()
	{
		base.Start();
		Register();
	}

	public override void OnDestroy()
	{
		radios.Remove(this);
		base.OnDestroy();
	}

	public void SetGroup(int groupID)
	{
		radioGroup = groupID;
		groupSet = true;
		Register();
	}

	protected virtual void OnValueChanged(bool value)
	{
	}

	protected override void OnTapped()
	{
		Value = true;
		InvokeMethod();
	}

	// Buttons share a group when SetGroup or the saved control gave them the same id (not 0), or else
	// when they have the same parent.
	private object GroupKey()
	{
		if (groupSet || radioGroup != 0)
			return radioGroup;
		Transform p = transform.parent;
		return p == null ? null : p.gameObject;
	}

	private void Register()
	{
		if (!radios.Contains(this))
			radios.Add(this);
	}

	private void PopOtherButtonsInGroup()
	{
		object key = GroupKey();
		if (key == null)
			return;
		foreach (UIRadioBtn r in radios.ToArray())
		{
			if (r == this || r == null || !r.radioValue)
				continue;
			if (key.Equals(r.GroupKey()))
				r.Value = false;
		}
	}
}

public class UIPanelTab : UIRadioBtn
{
	public UIPanelManager panelManager;
	public UIPanelBase panel;

	// A tab that is off when it starts hides its panel: a panel shows only while its tab is on.
	public override void Start()
	{
		bool first = !m_started;
		base.Start();
		if (first && !Value && panel != null && panelManager == null)
			panel.gameObject.SetActive(false);
	}

	// The tab shows its panel (through its manager when it has one) as it turns on, and without a
	// manager dismisses it as it turns off.
	protected override void OnValueChanged(bool value)
	{
		if (panel == null)
			return;
		if (panelManager != null)
		{
			if (value)
				panelManager.BringIn(panel);
		}
		else if (value)
		{
			panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
		else
		{
			panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// State names come with the saved control; a state asked for that the saved data lacks here is
	// added, as the real control carries it.
	private List<string> states = new List<string>();
	private int curStateIndex;

	public int StateNum { get { return curStateIndex; } }

	public string StateName { get { return curStateIndex < states.Count ? states[curStateIndex] : ""; } }

	public void SetToggleState(int s, bool suppressTransition)
	{
		if (s < 0)
			return;
		while (states.Count <= s)
			states.Add("");
		curStateIndex = s;
	}

	public void SetToggleState(int s)
	{
		SetToggleState(s, false);
	}

	public void SetToggleState(string stateName, bool suppressTransition)
	{
		int i = states.IndexOf(stateName);
		if (i < 0)
		{
			states.Add(stateName);
			i = states.Count - 1;
		}
		SetToggleState(i, suppressTransition);
	}

	public void SetToggleState(string stateName)
	{
		SetToggleState(stateName, false);
	}

	public new void SetState(int s)
	{
		SetToggleState(s, true);
	}

	public void ToggleState()
	{
		SetToggleState((curStateIndex + 1) % Math.Max(states.Count, 2), false);
	}

	protected override void OnTapped()
	{
		ToggleState();
		FireValueChanged();
		InvokeMethod();
	}
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate void FocusDelegate(UITextField field);

	public int maxLength;

	private EZKeyboardCommitDelegate commitDelegate;
	private FocusDelegate focusDelegate;

	public string Content
	{
		get { return Text; }
		set { Text = value; }
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	public void SetFocusDelegate(FocusDelegate del)
	{
		focusDelegate = del;
	}

	// Keyboard input: the text (cut to maxLength) replaces the content and the caret goes to its end.
	public string SetInputText(string inputText, ref int insert)
	{
		string s = inputText == null ? "" : inputText;
		if (maxLength > 0 && s.Length > maxLength)
			s = s.Substring(0, maxLength);
		bool changed = s != text;
		Text = s;
		insert = s.Length;
		if (changed)
			FireValueChanged();
		return s;
	}

	public void Commit()
	{
		if (commitDelegate != null)
			commitDelegate(this);
	}

	// A tap gives the field the keyboard focus.
	protected override void OnTapped()
	{
		if (focusDelegate != null)
			focusDelegate(this);
	}

	internal void TypeAndCommit(string input)
	{
		OnTapped();
		int insert = 0;
		SetInputText(input, ref insert);
		Commit();
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	private float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}

	protected override void OnTapped()
	{
	}
}

public class UISlider : AutoSpriteControlBase
{
	private float m_value;

	// As the kit's slider, a new value (dragged or set) reaches the value-changed delegate.
	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); FireValueChanged(); }
	}
}
