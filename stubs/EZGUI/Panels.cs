// Stand-in for the EZ GUI widget kit: panels, the panel manager, transitions and the position animation
// (which runs by the frame clock).
// Every transition completes at once: the panel's GameObject is activated and the transition-complete
// delegates fire before StartTransition returns. A dismissed panel goes inactive two frames later, as the
// real dismiss takes a moment, so what the game starts on it as it dismisses it (a scene load) still runs;
// at once if its parent goes inactive first.
using System.Collections;
using UnityEngine;

public class EZTransition
{
	public string name;

	public EZTransition(string name)
	{
		this.name = name;
	}
}

public class UIPanelBase : ControlBase
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	private TransitionCompleteDelegate tempTransCompleteDel;
	private TransitionCompleteDelegate transCompleteDel;

	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		tempTransCompleteDel += del;
	}

	public void AddTransitionCompleteDelegate(TransitionCompleteDelegate del)
	{
		transCompleteDel += del;
	}

	public void RemoveTransitionCompleteDelegate(TransitionCompleteDelegate del)
	{
		transCompleteDel -= del;
	}

	private int transitionCount;
	private bool dismissing;

	public virtual void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		transitionCount++;
		dismissing = false;
		if (UIPanelManager.IsBringIn(mode))
			gameObject.SetActive(true);
		else if (gameObject.activeInHierarchy)
		{
			dismissing = true;
			StartCoroutine(DeactivateAfterDismiss(transitionCount));
		}
		else
			gameObject.SetActive(false);
		EZTransition transition = new EZTransition(UIPanelManager.TransitionName(mode));
		// Temporary delegates are used up by this transition; one may register again while it runs.
		TransitionCompleteDelegate temp = tempTransCompleteDel;
		tempTransCompleteDel = null;
		if (temp != null)
			temp(this, transition);
		if (transCompleteDel != null)
			transCompleteDel(this, transition);
	}

	private IEnumerator DeactivateAfterDismiss(int transition)
	{
		yield return null;
		yield return null;
		if (transition == transitionCount)
		{
			dismissing = false;
			gameObject.SetActive(false);
		}
	}

	// A panel that goes inactive with its parent while it is dismissed ends its dismiss at once.
	private void OnDisable()
	{
		if (!dismissing)
			return;
		dismissing = false;
		gameObject.SetActive(false);
	}

	public void BringIn()
	{
		StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void Dismiss()
	{
		StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	protected override void OnTapped()
	{
	}
}

public class UIPanel : UIPanelBase
{
}

public class UIPanelManager : UIPanelBase
{
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack,
		RIGHT_TO_LEFT,
		LEFT_TO_RIGHT,
		SHOW_IMMEDIATE,
		HIDE_IMMEDIATE
	}

	public enum MENU_DIRECTION
	{
		Right,
		Left
	}

	private UIPanelBase curPanel;

	public UIPanelBase CurrentPanel { get { return curPanel; } }

	internal static bool IsBringIn(SHOW_MODE mode)
	{
		return mode == SHOW_MODE.BringInForward || mode == SHOW_MODE.BringInBack
			|| mode == SHOW_MODE.RIGHT_TO_LEFT || mode == SHOW_MODE.SHOW_IMMEDIATE;
	}

	internal static string TransitionName(SHOW_MODE mode)
	{
		switch (mode)
		{
			case SHOW_MODE.BringInForward: return "Bring In Forward";
			case SHOW_MODE.BringInBack: return "Bring In Back";
			case SHOW_MODE.DismissForward: return "Dismiss Forward";
			case SHOW_MODE.DismissBack: return "Dismiss Back";
			case SHOW_MODE.RIGHT_TO_LEFT: return "Right To Left";
			case SHOW_MODE.LEFT_TO_RIGHT: return "Left To Right";
			case SHOW_MODE.SHOW_IMMEDIATE: return "Show Immediate";
			default: return "Hide Immediate";
		}
	}

	// The current panel goes out and the given one comes in; Right moves forward, Left back.
	public void BringIn(UIPanelBase panel, MENU_DIRECTION dir)
	{
		if (panel == null || panel == curPanel)
			return;
		if (curPanel != null)
			curPanel.StartTransition(dir == MENU_DIRECTION.Left ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
		curPanel = panel;
		panel.StartTransition(dir == MENU_DIRECTION.Left ? SHOW_MODE.BringInBack : SHOW_MODE.BringInForward);
	}

	public void BringIn(UIPanelBase panel)
	{
		BringIn(panel, MENU_DIRECTION.Right);
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		if (curPanel == null)
			return;
		UIPanelBase panel = curPanel;
		curPanel = null;
		panel.StartTransition(dir == MENU_DIRECTION.Left ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
	}

	public new void Dismiss()
	{
		Dismiss(MENU_DIRECTION.Right);
	}
}

public class EZAnimation
{
	public enum ANIM_MODE
	{
		To,
		By,
		FromTo
	}

	public enum EASING_TYPE
	{
		Linear,
		ExponentialInOut
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public GameObject subject;

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		if (type == EASING_TYPE.ExponentialInOut)
			return ExponentialInOut;
		return Linear;
	}

	private static float Linear(float time, float start, float delta, float duration)
	{
		return start + delta * (time / duration);
	}

	private static float ExponentialInOut(float time, float start, float delta, float duration)
	{
		if (time <= 0f)
			return start;
		if (time >= duration)
			return start + delta;
		time /= duration / 2f;
		if (time < 1f)
			return delta / 2f * Mathf.Pow(2f, 10f * (time - 1f)) + start;
		return delta / 2f * (2f - Mathf.Pow(2f, -10f * (time - 1f))) + start;
	}
}

public class AnimatePosition : EZAnimation
{
	// Moves the object's local position to (To) or by (By) dest along the interpolator, over dur seconds
	// of game time after delay, then calls finishDel.
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.subject = sub;
		if (startDel != null)
			startDel(anim);
		EZAnimator runner = sub.AddComponent<EZAnimator>();
		runner.anim = anim;
		runner.start = sub.transform.localPosition;
		runner.delta = mode == ANIM_MODE.By ? dest : dest - runner.start;
		runner.interp = interp;
		runner.duration = dur;
		runner.delay = delay;
		runner.finish = finishDel;
		return anim;
	}
}

// Runs one position animation on its subject, a step each frame; gone when it ends.
public class EZAnimator : MonoBehaviour
{
	internal EZAnimation anim;
	internal Vector3 start, delta;
	internal EZAnimation.Interpolator interp;
	internal float duration, delay, time;
	internal EZAnimation.CompletionDelegate finish;

	void Update()
	{
		time += Time.deltaTime;
		float t = Mathf.Clamp(time - delay, 0f, duration);
		transform.localPosition = new Vector3(interp(t, start.x, delta.x, duration), interp(t, start.y, delta.y, duration), interp(t, start.z, delta.z, duration));
		if (time < delay + duration)
			return;
		Destroy(this);
		if (finish != null)
			finish(anim);
	}
}
