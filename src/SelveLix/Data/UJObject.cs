/*
 * Holds a protocol JSON object as a dictionary from key to UJData, each value tagged with its
 * UJDataType, and converts it to and from JSON text through LitJson. NewFromJsonString parses the
 * text with JsonMapper, and FromJson wraps every node recursively, nesting UJObject and UJArray
 * values. ToJson does the reverse through Write, which walks the same tree into a JsonWriter. The
 * Get methods go through the internal To conversions, which UJArray also uses, so an absent key
 * and a NULL value both read as 0, false or null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

namespace SelveLix.Data {
	/// <summary>
	/// A JSON object of the protocol: named values, each kept as a UJData with its type tag.
	/// Getters of an absent key give 0, false or null; numbers convert between the numeric getters.
	/// </summary>
	public class UJObject {
		private Dictionary<string, UJData> data = new Dictionary<string, UJData>();

		public static UJObject NewInstance(){
			return new UJObject();
		}

		/// <summary>
		/// Reads JSON text whose top level is an object.
		/// </summary>
		public static UJObject NewFromJsonString(string json){
			JsonData j = JsonMapper.ToObject(json);
			if (j == null || !j.IsObject) {
				// Rejecting anything but an object here keeps the cast below valid, since FromJson
				// would otherwise hand back an array or a scalar; NetClient.Finish catches this
				// exception and reports the reply as failed.
				throw new JsonException("JSON text is not an object");
			}
			return (UJObject)FromJson(j).GetObject();
		}

		public int Size(){
			return data.Count;
		}

		public void PutBool(string key, bool value){
			// Assigning through the indexer replaces any earlier value of the key, and its type
			// tag with it.
			data[key] = new UJData(UJDataType.BOOL, value);
		}

		public void PutInt(string key, int value){
			data[key] = new UJData(UJDataType.INT, value);
		}

		public void PutLong(string key, long value){
			data[key] = new UJData(UJDataType.LONG, value);
		}

		public void PutFloat(string key, float value){
			data[key] = new UJData(UJDataType.FLOAT, value);
		}

		public void PutUtfString(string key, string value){
			// A null string is tagged NULL, so GetUtfString gives null back and Write emits JSON
			// null.
			data[key] = new UJData(value == null ? UJDataType.NULL : UJDataType.UTF_STRING, value);
		}

		public void PutUJObject(string key, UJObject value){
			data[key] = new UJData(value == null ? UJDataType.NULL : UJDataType.UJOBJECT, value);
		}

		public void PutUJArray(string key, UJArray value){
			data[key] = new UJData(value == null ? UJDataType.NULL : UJDataType.UJARRAY, value);
		}

		public bool GetBool(string key){
			return ToBool(Get(key));
		}

		public int GetInt(string key){
			return ToInt(Get(key));
		}

		public long GetLong(string key){
			return ToLong(Get(key));
		}

		public float GetFloat(string key){
			return ToFloat(Get(key));
		}

		public string GetUtfString(string key){
			return ToUtfString(Get(key));
		}

		public UJObject GetUJObject(string key){
			// An absent key gives null through the null-conditional, and a value of another type
			// gives null through the as cast.
			return Get(key)?.GetObject() as UJObject;
		}

		public UJArray GetUJArray(string key){
			return Get(key)?.GetObject() as UJArray;
		}

		/// <summary>
		/// The object as JSON text, for logs.
		/// </summary>
		public string Print(){
			return ToJson();
		}

		public string ToJson(){
			JsonWriter writer = new JsonWriter();
			Write(writer, new UJData(UJDataType.UJOBJECT, this));
			return writer.ToString();
		}

		private UJData Get(string key){
			UJData d;
			// On a miss TryGetValue leaves d null, which every To conversion turns into the type's
			// default.
			data.TryGetValue(key, out d);
			return d;
		}

		// Conversions shared with UJArray. A null or NULL-tagged value gives the type's default.

		internal static bool ToBool(UJData d){
			object o = d?.GetObject();
			// Convert.ToBoolean makes any nonzero number true and parses the strings "True" and
			// "False" in any case; other text throws FormatException.
			return o != null && Convert.ToBoolean(o, CultureInfo.InvariantCulture);
		}

		internal static int ToInt(UJData d){
			object o = d?.GetObject();
			// A DOUBLE converts with rounding to even, so 2.5 gives 2 and 3.5 gives 4, and a LONG
			// outside int range, such as 3000000000, throws OverflowException.
			return o == null ? 0 : Convert.ToInt32(o, CultureInfo.InvariantCulture);
		}

		internal static long ToLong(UJData d){
			object o = d?.GetObject();
			return o == null ? 0L : Convert.ToInt64(o, CultureInfo.InvariantCulture);
		}

		internal static float ToFloat(UJData d){
			object o = d?.GetObject();
			return o == null ? 0f : Convert.ToSingle(o, CultureInfo.InvariantCulture);
		}

		internal static string ToUtfString(UJData d){
			object o = d?.GetObject();
			return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Wraps a LitJson value, objects and arrays included, in a UJData.
		/// </summary>
		internal static UJData FromJson(JsonData j){
			if (j == null) {
				return new UJData(UJDataType.NULL, null);
			}
			if (j.IsObject) {
				UJObject o = new UJObject();
				foreach (KeyValuePair<string, JsonData> e in j) {
					o.data[e.Key] = FromJson(e.Value);
				}
				return new UJData(UJDataType.UJOBJECT, o);
			}
			if (j.IsArray) {
				UJArray a = UJArray.NewInstance();
				for (int i = 0; i < j.Count; i++) {
					a.Add(FromJson(j[i]));
				}
				return new UJData(UJDataType.UJARRAY, a);
			}
			if (j.IsString) {
				return new UJData(UJDataType.UTF_STRING, (string)j);
			}
			if (j.IsBoolean) {
				return new UJData(UJDataType.BOOL, (bool)j);
			}
			// Each number keeps the kind LitJson read it as; the numeric getters convert between
			// kinds, so GetLong reads an INT value.
			if (j.IsInt) {
				return new UJData(UJDataType.INT, (int)j);
			}
			if (j.IsLong) {
				return new UJData(UJDataType.LONG, (long)j);
			}
			if (j.IsDouble) {
				return new UJData(UJDataType.DOUBLE, (double)j);
			}
			return new UJData(UJDataType.NULL, null);
		}

		internal static void Write(JsonWriter w, UJData d){
			object o = d?.GetObject();
			if (o == null) {
				// Both a missing value and a NULL-tagged one are written as JSON null.
				w.Write(null);
				return;
			}
			switch (d.GetUJType()) {
			case UJDataType.BOOL:
				w.Write(Convert.ToBoolean(o, CultureInfo.InvariantCulture));
				break;
			case UJDataType.INT:
				w.Write(Convert.ToInt32(o, CultureInfo.InvariantCulture));
				break;
			case UJDataType.LONG:
				w.Write(Convert.ToInt64(o, CultureInfo.InvariantCulture));
				break;
			case UJDataType.FLOAT:
				// Through the float's own shortest text, so 0.1f is written as 0.1.
				w.Write(double.Parse(Convert.ToSingle(o, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
				break;
			case UJDataType.DOUBLE:
				w.Write(Convert.ToDouble(o, CultureInfo.InvariantCulture));
				break;
			case UJDataType.UJOBJECT:
				w.WriteObjectStart();
				foreach (KeyValuePair<string, UJData> e in ((UJObject)o).data) {
					w.WritePropertyName(e.Key);
					Write(w, e.Value);
				}
				w.WriteObjectEnd();
				break;
			case UJDataType.UJARRAY:
				UJArray a = (UJArray)o;
				w.WriteArrayStart();
				for (int i = 0; i < a.Size(); i++) {
					Write(w, a.Get(i));
				}
				w.WriteArrayEnd();
				break;
			default:
				// UTF_STRING values take this branch and are written as JSON strings.
				w.Write(Convert.ToString(o, CultureInfo.InvariantCulture));
				break;
			}
		}
	}
}
