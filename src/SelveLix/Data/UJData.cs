/*
 * Pairs an arbitrary value with a UJDataType tag; either part can be replaced later through its
 * setter.
 */
using System;



namespace SelveLix.Data {
	public class UJData {
		private UJDataType ujType;

		private Object obj;

		public UJData(UJDataType type, Object obj){
			this.ujType = type;
			this.obj = obj;
		}

		public Object GetObject(){
			return obj;
		}

		public void SetObject(Object obj){
			this.obj = obj;
		}

		public UJDataType GetUJType(){
			return ujType;
		}

		public void SetUJType(UJDataType type){
			this.ujType = type;
		}
	}
}
