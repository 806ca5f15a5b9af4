/*
 * Shows one owned general's portrait, name and level from GeneralAttributeData passed as args.Data
 * to UpdateContent. When the args are null or hold another type, it falls back to ClearContent
 * instead. Both paths reset the sprite UVs to the full 0..1 texture rect. When a state sign sprite
 * is wired, both also pass a state to SetGeneralStateIcon.
 */
using UnityEngine;

/// <summary>
/// 
///  FileName：GeneralMyIconCtrl.cs
///  Description：已拥有的武将头像和威望等级，武将形象
///  
/// </summary>
public class GeneralMyIconCtrl : AbstractCompCtrl {
	
	public SimpleSprite icon;
	public SimpleSprite stateSign;
	public SpriteText levelText;
	public SpriteText nameText;
	
	public SimpleSprite levelPic;
	
	/// <summary>
	/// Holds the last data taken in UpdateContent. It becomes null when args.Data is not
	/// GeneralAttributeData, but stays unchanged when args itself is null.
	/// </summary>
	private GeneralAttributeData genInfo;
	
	
 	public GeneralAttributeData GenInfo
    {
        get
        {
            return this.genInfo;
        }
    }
	

	protected override void Awake ()
	{
			base.Awake();
	}
	
	

	
	protected override void Init ()
	{
			base.Init();
	}
		
	
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{}
		

	
	private void ClearContent ()
	{
		levelPic.SetUVs (Rect.MinMaxRect (0f, 0f, 1f, 1f));
		levelText.Text = nameText.Text = string.Empty;
		
		// Uses the portrait at resource path "general/icon/0" as the empty placeholder, matching
		// the "general/icon/" plus Avata path used for real data.
		Texture2D tex2d = Resources.Load("general/icon/" + 0) as Texture2D;
		icon.renderer.materials[0].mainTexture = tex2d;
		icon.SetUVs(Rect.MinMaxRect (0f, 0f, 1f, 1f));
				
		if(stateSign != null)
		{
			SetGeneralStateIcon(0, stateSign);
		}
		
		return;
	}
	
	
	protected override void	UpdateContent (object sender, ChangeUIEventArgs args)
	{
		if (args == null) 
		{
			ClearContent ();
			return;
		}
		
		genInfo = args.Data as GeneralAttributeData;
		if(genInfo == null)
		{
			ClearContent ();
			return;
		}
		
		levelPic.SetUVs (Rect.MinMaxRect (0f, 0f, 1f, 1f));
		
		levelText.Text = System.Convert.ToString (genInfo.Level);
		nameText.Text = genInfo.Name;
		
		Texture2D tex2d = Resources.Load("general/icon/" + genInfo.Avata) as Texture2D;
		icon.renderer.materials[0].mainTexture = tex2d;
		icon.SetUVs(Rect.MinMaxRect (0f, 0f, 1f, 1f));
		
		if(stateSign != null)
		{
			int state = genInfo.GetGenShowStateIcon();
			SetGeneralStateIcon(state, stateSign);
		}
	}
	
	/// <summary>
	/// States 1 to 4 get a grey tint and the texture at "general/state/" plus the number, so state
	/// 3 loads "general/state/3". Any other value, including the 0 sent by ClearContent, sets alpha
	/// to 0 and removes the texture, so the sign is invisible.
	/// </summary>
	private void SetGeneralStateIcon(int state, SimpleSprite genState)
	{
		switch(state)
		{
			//1 训练 2 巡游 3 协防 4 守城
			case 1:
			case 2:
			case 3:
			case 4:
				genState.renderer.material.SetColor ("_Color", new Color(0.5f,0.5f,0.5f, 1f));
				Texture2D tex2d = Resources.Load ("general/state/" + state) as Texture2D;
				genState.renderer.materials[0].mainTexture = tex2d;
				genState.SetUVs(Rect.MinMaxRect (0f, 0f, 1f, 1f));
				break;
			default:
				genState.renderer.material.SetColor ("_Color", new Color(1f, 1f, 1f, 0f));
				genState.renderer.materials[0].mainTexture = null;
				genState.SetUVs(Rect.MinMaxRect (0f, 0f, 1f, 1f));
				break;
		}
	}
	
}
