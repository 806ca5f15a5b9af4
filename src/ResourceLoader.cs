using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the single instance of a panel controller: the one already in the scene, or else a
/// copy of its prefab from Resources/prefab/panel/{type name}, made on first request. A scene load
/// destroys it like any scene object, and the next request makes a new one.
/// </summary>
public class ResourceLoader {
	public const string PANEL_PREFAB_PATH = "prefab/panel/";

	private static ResourceLoader instance;
	private Dictionary<Type, Component> objects = new Dictionary<Type, Component>();

	public static ResourceLoader Instance {
		get {
			if (instance == null) {
				instance = new ResourceLoader();
			}
			return instance;
		}
	}

	public T GetObjectOf<T>() where T : Component {
		Component cached;
		if (objects.TryGetValue(typeof(T), out cached) && cached != null) {
			return (T)cached;
		}
		T obj = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		if (obj == null) {
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load(PANEL_PREFAB_PATH + typeof(T).Name)) as GameObject;
			go.name = typeof(T).Name;
			obj = go.GetComponent<T>();
		}
		objects[typeof(T)] = obj;
		return obj;
	}
}
