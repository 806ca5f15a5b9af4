/*
 * Holds one lottery reward read from a UJObject by LoadFromUJObject and exposes the values through
 * public fields and read-only properties.
 */
using UnityEngine;
using SelveLix.Data;

public class LotteryItemInfo {
	public int id;
	public int icon;
	public int count;
	public int iteLevel;
	public int quali;
	public int mainClass;
	public int subClass;
	private int durability;
	private string name;
	
	/// <summary>
	/// Copies each value by key; the keys differ from the field names for iteLevel (itelevel),
	/// durability (curdurabi) and mainClass (class). durability and name are stored but have no
	/// getter here.
	/// </summary>
	public void LoadFromUJObject (UJObject param) {
		id = param.GetInt ("id");
		icon = param.GetInt ("icon");
		count = param.GetInt ("count");
		iteLevel = param.GetInt ("itelevel");
		durability = param.GetInt ("curdurabi");
		quali = param.GetInt ("quali");
		name = param.GetUtfString ("name");
		mainClass = param.GetInt ("class");
		subClass = param.GetInt ("subclass");
	}
	
	public int Count {
		get {
			return count;
		}
	}

	public int Icon {
		get {
			return icon;
		}
	}

	public int Id {
		get {
			return id;
		}
	}

	public int IteLevel {
		get {
			return iteLevel;
		}
	}

	public int MainClass {
		get {
			return mainClass;
		}
	}

	public int Quali {
		get {
			return quali;
		}
	}

	public int SubClass {
		get {
			return subClass;
		}
	}

}
