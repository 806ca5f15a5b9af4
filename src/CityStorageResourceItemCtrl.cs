/*
 * Renders one resource row from the values in its init args: a localized name and icon chosen by
 * prototype, a held-amount bar and a protected-amount bar. UpdateItem does nothing, so a row
 * changes only by being rebuilt.
 */
using UnityEngine;

/// <summary>
/// 仓库_我的存储 每个item的控制器
/// </summary>
public class CityStorageResourceItemCtrl : AbstractCommonListItemCtrl
{
	
	//资源icon
	public SimpleSprite icon;
	
	public SpriteText iconText;
	
	//占有资源进度条
	public UIProgressBar holdBar;
	//最大资源保护进度条
	public UIProgressBar protectBar;
	
	public SpriteText barText;
	
	private int prototype;
	private int currentNum;
	private int maxNum;
	private float protectPer;
	
	/// <summary>
	/// 更新显示
	/// </summary>
	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{

	}
	
	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		// The casts need the exact boxed types that CreateItem stores: three ints and one float.
		prototype = (int)args.Attachment["prototype"];
		currentNum = (int)args.Attachment["currentNum"];
		maxNum = (int)args.Attachment["maxNum"];
		protectPer = ((float)args.Attachment["protectPer"]);
		
		// A prototype not listed here leaves the name text unchanged.
		switch(prototype)
		{
		case 2:
			iconText.Text = I18NManager.Instance.GetProp("storage.my.gold.name");
			break;
		case 3:
			iconText.Text = I18NManager.Instance.GetProp("storage.my.food.name");
			break;
		case 6:
			iconText.Text = I18NManager.Instance.GetProp("storage.my.wood.name");
			break;
		case 4:
			iconText.Text = I18NManager.Instance.GetProp("storage.my.stone.name");
			break;
		case 5:
			iconText.Text = I18NManager.Instance.GetProp("storage.my.iron.name");
			break;
		}
		
		// Icon textures load from Resources at citycrop/ followed by the prototype.
		icon.renderer.materials[0].mainTexture = GetResPic(prototype);
		icon.SetUVs(new Rect(0f,0f,1f,1f));
		
		holdBar.Text = string.Format(I18NManager.Instance.GetProp("storage.my.res.format"),currentNum,maxNum);
		// Example: 300 of 1000 gives a hold bar of 0.3. With maxNum 0, float division gives
		// infinity or NaN, not an exception.
		holdBar.Value = ((float)currentNum / (float)maxNum);
		// Held amount scaled by the protect percent, over capacity. Example: 300 held, 50 percent
		// and 1000 max give 150 / 1000 = 0.15.
		protectBar.Value = ((float)currentNum * protectPer / 100) / maxNum;
	}

	private Texture2D GetResPic(int type)
	{
		return  Resources.Load("citycrop/"+ type) as Texture2D;
	}

}
