using System;
using System.Collections.Generic;

/// <summary>Original event structure</summary>
public class ChangeUIEventArgs : EventArgs
{
	/// <summary>change ui data</summary>
	private object data;
	
	/// <summary>change ui id</summary>
	private int id;
	
	private string name;
	
	/// <summary>change ui enum type</summary>
	private Enum enumST;
	
	/// <summary>some exparsion data</summary>
	private Dictionary<string, object> attachment;
	
	/// <summary>
	/// Used as a general flag, for example a speaker's visibility or the camera completion signal.
	/// </summary>
	private bool boolean;
	
	private Delegate sendDelegate;
	
	public ChangeUIEventArgs(int id, object data, string name)
	{
		this.id = id;
		this.data = data;
		this.name = name;
	}
	
	public ChangeUIEventArgs(int id)
	{
		this.id = id;	
	}
	
	public ChangeUIEventArgs(object data)
	{
		this.data = data;
	}
	
	public ChangeUIEventArgs()
	{	
	}
	
	public ChangeUIEventArgs (int id, object data)
	{
		this.id = id;
		this.data = data;
	}
	
	/// <summary>
	/// A shared instance whose setters are public, so changing it affects every user of Empty.
	/// </summary>
	public static readonly ChangeUIEventArgs Empty = new ChangeUIEventArgs();
	
	public object Data {
		get {
			return this.data;
		}
		set {
			data = value;
		}
	}
	public int Id {
		get {
			return this.id;
		}
		set {
			id = value;
		}
	}
	
	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}
	
	public Enum EnumST {
		get {
			return enumST;
		}
		set {
			enumST = value;
		}
	}
	
	public Dictionary<string, object> Attachment {
		get {
			return attachment;
		}
		set {
			attachment = value;
		}
	}
	
	public bool Boolean {
		get {
			return boolean;
		}
		set {
			boolean = value;
		}
	}
	
	public Delegate SendDelegate {
		get {
			return sendDelegate;
		}
		set {
			// A method set here without a cast comes as Action<IUIObject> or Action<object, ChangeUIEventArgs>;
			// its readers take it as an EZValueChangedDelegate or a Util.UIEventHandler.
			Action<IUIObject> action = value as Action<IUIObject>;
			Action<object, ChangeUIEventArgs> handler = value as Action<object, ChangeUIEventArgs>;
			sendDelegate = action != null ? new EZValueChangedDelegate(action) : handler != null ? new Util.UIEventHandler(handler) : value;
		}
	}
}
