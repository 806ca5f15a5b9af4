using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text table: "key = value" lines of the text asset Resources/i18n/message, read once
/// on first use. A key missing from the table comes back as itself.
/// </summary>
public class I18NManager {
	public const string MESSAGE_PATH = "i18n/message";

	private static I18NManager instance;
	private Dictionary<string, string> props = new Dictionary<string, string>();

	public static I18NManager Instance {
		get {
			if (instance == null) {
				instance = new I18NManager();
				instance.Load();
			}
			return instance;
		}
	}

	private void Load() {
		TextAsset text = Resources.Load(MESSAGE_PATH) as TextAsset;
		Util.ReadDictionary(text.text, props);
	}

	public string GetProp(string key) {
		string value;
		if (props.TryGetValue(key, out value)) {
			return value;
		}
		Debug.LogWarning("no i18n key " + key);
		return key;
	}
}
