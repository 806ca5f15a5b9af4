/*
 * A component made of an icon and a label. UpdateContent sets the label from args.Name and, when
 * an Attachment is present, sizes and positions the icon from the Attachment's wh and pos entries.
 * ClearContent blanks both the label and the icon.
 */
using UnityEngine;

public class IconAndContentCompCtrl : AbstractCompCtrl
{
	public SimpleSprite icon;
	
	public SpriteText labelText;
	
	protected override void Awake ()
	{
		base.Awake ();
		// Fields left unassigned fall back to the first matching component among this object's
		// children.
		if(labelText == null)
		{
			labelText = this.transform.GetComponentInChildren<SpriteText>();
		}
		if(icon == null)
		{
			icon = this.transform.GetComponentInChildren<SimpleSprite>();
		}
	}
	
	protected override void Init ()
	{
		base.Init ();
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		//do nothing
	}
	
	/// <summary>
	/// 如果是更新uv，就要提供uv坐标和wh大小
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		string name = args.Name;
		
		// An empty or null Name keeps the current label text.
		if(!string.IsNullOrEmpty(name))
		{
			this.labelText.Text = name;
		}
		
		if(args.Attachment == null)
		{ 
			return;
		}
		
		// Both keys must be present and must hold Vector2 values; otherwise the lookup or the
		// unboxing cast throws.
		Vector2 wh = (Vector2)args.Attachment["wh"];
		
		Vector2 uv =(Vector2)args.Attachment["pos"];
		
		this.icon.Setup(wh.x,wh.y,uv,wh);
		
		icon.InitUVs();
		
		this.icon.Unclip();
	}
	
	public void SetRightText(string text)
	{
		if(text == null)return;
		this.labelText.Text = text;
	}
	
	public void ClearContent()
	{
		this.labelText.Text = string.Empty;
		
		// Setting the icon up with zero width, height and size leaves it with nothing to show.
		this.icon.Setup(0,0,Vector2.zero,Vector2.zero);
	}

}
