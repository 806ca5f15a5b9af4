// Stand-in for the EZ GUI widget kit: the host's touch screen. The start's console and the tests press
// controls, type into text fields and read shown text through it.
using UnityEngine;

public static class EZTouch
{
	// Presses the control on target as a touch would, with one finger down while the control answers;
	// false when there is no enabled, shown control on an active object not scaled to zero, or input is locked.
	public static bool Tap(GameObject target)
	{
		ControlBase control = Control(target);
		if (control == null)
			return false;
		Player.Touch(Vector2.zero);
		try { control.Tap(); }
		finally { Player.ReleaseTouches(); }
		return true;
	}

	// Focuses the text field on target, fills it with text and commits it; a slider is dragged to the value text.
	public static bool Type(GameObject target, string text)
	{
		UISlider slider = Control(target) as UISlider;
		if (slider != null)
		{
			slider.Value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}
		UITextField field = Control(target) as UITextField;
		if (field == null)
			return false;
		field.TypeAndCommit(text);
		return true;
	}

	// Drags the control on target and drops it on dropTarget; false when there is no enabled, shown control.
	public static bool Drag(GameObject target, GameObject dropTarget)
	{
		ControlBase control = Control(target);
		if (control == null || dropTarget == null)
			return false;
		control.Drag(dropTarget);
		return true;
	}

	// A finger pressed on the control on target (or on an object with a collider, such as a map's ground)
	// and drawn over the ground to a point (x, z), then lifted: PRESS, a DRAG every half unit along the
	// line, RELEASE, each with the ray from above and the point where the main camera shows it on the
	// screen, to the control and to the kit's pointer listeners.
	public static bool Draw(GameObject target, Vector3 to)
	{
		ControlBase control = Control(target);
		if (control == null && (!Shown(target) || UIManager.instance.IsInputLocked || target.GetComponents<Collider>().Length == 0))
			return false;
		Vector3 from = target.transform.position;
		int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(from, to) / 0.5f));
		Stroke(control, POINTER_INFO.INPUT_EVENT.PRESS, from, from);
		for (int i = 1; i <= steps; i++)
			Stroke(control, POINTER_INFO.INPUT_EVENT.DRAG, Vector3.Lerp(from, to, (float)i / steps), from);
		Stroke(control, POINTER_INFO.INPUT_EVENT.RELEASE, to, from);
		return true;
	}

	private static void Stroke(ControlBase control, POINTER_INFO.INPUT_EVENT evt, Vector3 p, Vector3 from)
	{
		if (control != null)
			control.Touch(evt, Down(p), OnScreen(p));
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.active = true;
		ptr.targetObj = control;
		ptr.evt = evt;
		ptr.ray = Down(p);
		ptr.devicePos = OnScreen(p);
		ptr.origPos = OnScreen(from);
		UIManager.instance.Pointer(ptr);
	}

	// Active and not scaled to zero on an axis: such an object has no area, so it is neither shown nor touched.
	public static bool Shown(GameObject target)
	{
		if (target == null || !target.activeInHierarchy)
			return false;
		Vector3 scale = target.transform.lossyScale;
		return scale.x != 0f && scale.y != 0f && scale.z != 0f;
	}

	private static Vector3 OnScreen(Vector3 p)
	{
		Vector3 screen = Camera.main != null ? Camera.main.WorldToScreenPoint(p) : Vector3.zero;
		return new Vector3(screen.x, screen.y, 0f);
	}

	private static Ray Down(Vector3 p)
	{
		return new Ray(new Vector3(p.x, 50f, p.z), Vector3.down);
	}

	// The text shown by the control or SpriteText on target, or null.
	public static string TextOf(GameObject target)
	{
		if (target == null)
			return null;
		// GetComponents, as a placeholder would add the component that GetComponent asks for.
		AutoSpriteControlBase[] controls = target.GetComponents<AutoSpriteControlBase>();
		if (controls.Length > 0)
			return controls[0].Text;
		SpriteText[] spriteTexts = target.GetComponents<SpriteText>();
		if (spriteTexts.Length > 0)
			return spriteTexts[0].Text;
		return null;
	}

	private static ControlBase Control(GameObject target)
	{
		if (!Shown(target) || UIManager.instance.IsInputLocked)
			return null;
		ControlBase control = target.GetComponent<ControlBase>();
		if (control == null || !control.controlIsEnabled || control.IsHidden())
			return null;
		return control;
	}
}
