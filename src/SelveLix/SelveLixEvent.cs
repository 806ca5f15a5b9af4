using System.Collections;

namespace SelveLix {
	/// <summary>
	/// An event that NetClient dispatches to its listeners: a type name and its parameters
	/// ("OnResponse" carries cmd and dataObj).
	/// </summary>
	public class SelveLixEvent {
		public string Type { get; private set; }

		public Hashtable Params { get; private set; }

		public SelveLixEvent(string type, Hashtable param){
			Type = type;
			Params = param;
		}
	}
}
