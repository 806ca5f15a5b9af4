using UnityEngine;

/// <summary>
/// The game's own state toggle. Unlike EZ GUI's state toggle a press does not move it to the next
/// state: the press only reaches the value-changed delegate, and the handler sets the state with
/// SetToggleState. Setting a state shows that state's sprite and, unless ignoreEvent is true,
/// fires the value-changed delegate as a press would.
/// </summary>
public class CustomUIToggle : AutoSpriteControlBase {
	/// <summary>
	/// The state names in index order, as set in the editor. A state index wraps around their
	/// count, so StateNum + 1 from the last state gives state 0.
	/// </summary>
	public string[] stateNames;

	private int curStateIndex;

	public int StateNum {
		get {
			return curStateIndex;
		}
	}

	public string StateName {
		get {
			return curStateIndex < stateNames.Length ? stateNames[curStateIndex] : string.Empty;
		}
	}

	public void SetToggleState(int stateNum, bool ignoreEvent) {
		int count = stateNames.Length;
		curStateIndex = count > 0 ? ((stateNum % count) + count) % count : stateNum;
		SetState(curStateIndex);
		if (!ignoreEvent && changeDelegate != null) {
			changeDelegate(this);
		}
	}

	/// <summary>
	/// A name that is not among stateNames leaves the state as it is.
	/// </summary>
	public void SetToggleState(string stateName, bool ignoreEvent) {
		int index = System.Array.IndexOf(stateNames, stateName);
		if (index < 0) {
			Debug.LogWarning("CustomUIToggle " + name + " has no state " + stateName);
			return;
		}
		SetToggleState(index, ignoreEvent);
	}
}
