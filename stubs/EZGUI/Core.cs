// Stand-in for the EZ GUI widget kit: the interfaces, delegates, pointer and drag-drop data, and the input lock.
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public interface IEZDragDrop
{
	object Data { get; set; }
	GameObject DropTarget { get; set; }
	bool DropHandled { get; set; }
	GameObject gameObject { get; }
	Transform transform { get; }
	void SetDragDropDelegate(EZDragDropDelegate del);
}

public interface IUIObject : IEZDragDrop
{
	bool controlIsEnabled { get; set; }
	string name { get; }
	void SetValueChangedDelegate(EZValueChangedDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void RemoveValueChangedDelegate(EZValueChangedDelegate del);
	void SetInputDelegate(EZInputDelegate del);
	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
}

public interface IUIListObject : IUIObject
{
	bool selected { get; set; }
	int Index { get; set; }
	void SetList(UIScrollList c);
}

public interface IKeyFocusable
{
	string Content { get; set; }
	string SetInputText(string text, ref int insert);
	void Commit();
}

public enum EZDragDropEvent
{
	DRAG_BEGIN,
	DRAG_UPDATE,
	DROP,
	DRAG_CANCEL
}

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
	public POINTER_INFO ptr;

	public EZDragDropParams(EZDragDropEvent e, IUIObject obj, POINTER_INFO p)
	{
		evt = e;
		dragObj = obj;
		ptr = p;
	}
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		PRESS_UP,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		MOVE_OFF_TARGET,
		RELEASE_OFF,
		DRAG
	}

	public INPUT_EVENT evt;
	public bool active;
	public Vector3 devicePos;
	public Vector3 origPos;
	public Ray ray;
	public IUIObject targetObj;
}

// The kit's input manager; here it holds the input lock that EZTouch honours and the listeners that get
// every pointer event, whatever the finger is over.
public class UIManager
{
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);

	private static UIManager s_instance;
	private int lockCount;
	private PointerInfoDelegate mouseTouchListeners;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new UIManager();
			return s_instance;
		}
	}

	public bool IsInputLocked { get { return lockCount > 0; } }

	public void LockInput()
	{
		lockCount++;
	}

	public void UnlockInput()
	{
		if (lockCount > 0)
			lockCount--;
	}

	public void AddMouseTouchPtrListener(PointerInfoDelegate del)
	{
		mouseTouchListeners += del;
	}

	// One pointer event to the listeners; a destroyed object's listener is called no more.
	internal void Pointer(POINTER_INFO ptr)
	{
		if (mouseTouchListeners == null)
			return;
		foreach (PointerInfoDelegate del in mouseTouchListeners.GetInvocationList())
		{
			if (del.Target is Object owner && owner == null)
				mouseTouchListeners -= del;
			else
				del(ptr);
		}
	}
}
