using System.Collections.Generic;

namespace SelveLix.Data {
	/// <summary>
	/// A JSON array of the protocol; values keep their type tags as in UJObject.
	/// </summary>
	public class UJArray {
		private List<UJData> data = new List<UJData>();

		public static UJArray NewInstance(){
			return new UJArray();
		}

		public int Size(){
			return data.Count;
		}

		public void AddLong(long value){
			data.Add(new UJData(UJDataType.LONG, value));
		}

		public void AddUJObject(UJObject value){
			data.Add(new UJData(value == null ? UJDataType.NULL : UJDataType.UJOBJECT, value));
		}

		public int GetInt(int index){
			return UJObject.ToInt(data[index]);
		}

		public UJObject GetUJObject(int index){
			return data[index].GetObject() as UJObject;
		}

		internal void Add(UJData d){
			data.Add(d);
		}

		internal UJData Get(int index){
			return data[index];
		}
	}
}
