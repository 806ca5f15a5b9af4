/*
 * One radio-button row in the owned-generals list. Init binds the row's GeneralAttributeData,
 * labels the button with the general's name and shows its state sign. SetSelect lets the panel
 * change the selection with or without passing through the change handler.
 */
using UnityEngine;

/// <summary>
/// 
///  FileName：GeneralMyListItemCtrl.cs
///  Description：整个必包括选项的样式
///  
/// </summary>
public class GeneralMyListItemCtrl : AbstractCommonListItemCtrl {
	

	public UIRadioBtn btn;
	
	private GeneralAttributeData genData;
	
	public SimpleSprite genState;
	
	/// <summary>
	/// Holds the handler received through args.SendDelegate in Init. It is kept so SetSelect can
	/// detach it and reattach it.
	/// </summary>
	private EZValueChangedDelegate OnSelectChangedFunction;
	

	public GeneralAttributeData GenData		//作为属性提供给外界访问
	{
		get
		{
			return this.genData;
		}
		set
		{
			this.genData = value;
		}
	}
	
	


	protected override void Init (object sender, ChangeUIEventArgs args)
	{
		genData = args.Data as GeneralAttributeData;
			
		// The button carries this row, so a change handler can cast the button's Data back to
		// GeneralMyListItemCtrl and read GenData.
		btn.Data = this;
		OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
        btn.SetValueChangedDelegate(OnSelectChangedFunction);
        btn.Text = "[#000000]" + genData.Name;
        
        SetGeneralStateIcon(genData.GetGenShowStateIcon(), genState);
	}
		
	
	



	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	
	/// <summary>
	/// Same mapping as in GeneralMyIconCtrl: states 1 to 4 load a grey-tinted "general/state/"
	/// texture, and every other value hides the sign with alpha 0 and no texture.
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
	
	
	
	public bool CheckSelected()
	{
	  return this.btn.Value;
	}
	
	
	/// <summary>
	/// With force true, the handler is removed while Value is assigned and then restored, so the
	/// assignment cannot reach it. SetDefaultSelectItem uses this and sends its own load request.
	/// </summary>
	public void SetSelect(bool isSelect, bool force)
	{
		if(force)
		{
			btn.RemoveValueChangedDelegate(OnSelectChangedFunction);
			this.btn.Value = isSelect;
			btn.SetValueChangedDelegate(OnSelectChangedFunction);
		}
		else
		{
			this.btn.Value = isSelect;
		}
	}
	
	

}
