// Stand-in for the MiniJSON plug-in's MiniJsonExtensions (JSON text to ArrayList / Hashtable, and a
// string dictionary to JSON text, as the channel SDK wrappers use them), written on System.Text.Json.
// Numbers come out as double, as MiniJSON gives them; invalid JSON gives null.
using System.Collections;
using System.Text.Json;

public static class MiniJsonExtensions {
	public static string toJson(this System.Collections.Generic.Dictionary<string, string> obj){
		return JsonSerializer.Serialize(obj);
	}

	public static ArrayList arrayListFromJson(this string json){
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				return ToObject(doc.RootElement) as ArrayList;
			}
		} catch (JsonException) {
			return null;
		}
	}

	private static object ToObject(JsonElement e){
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			Hashtable h = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject()) {
				h[p.Name] = ToObject(p.Value);
			}
			return h;
		case JsonValueKind.Array:
			ArrayList a = new ArrayList();
			foreach (JsonElement i in e.EnumerateArray()) {
				a.Add(ToObject(i));
			}
			return a;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
