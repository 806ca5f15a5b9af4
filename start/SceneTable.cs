// The start's scene table: for each scene index that the game loads, the root objects and the game's
// controllers on them, in the plainest form (the scenes themselves are engine data and not written).
using System;
using UnityEngine;

public static partial class SceneTable {
	public static void Build(int index) {
		switch (index) {
		case 0:
			Root("SelveLixManager", typeof(SelveLixManager));
			break;
		}
	}

	/// <summary>A root object holding the given controllers.</summary>
	static GameObject Root(string name, params Type[] controllers) {
		GameObject go = new GameObject(name);
		foreach (Type type in controllers) {
			go.AddComponent(type);
		}
		return go;
	}
}
