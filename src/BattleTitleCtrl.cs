/*
 * Fills a battle title bar. Both side names come from localized offense and defense formats. For
 * each side with a non-null GeneralInfo, the general's level and name are shown and its avatar
 * texture is loaded from "general/icon/".
 */
using UnityEngine;

public class BattleTitleCtrl : MonoBehaviour {
	
	public SpriteText leftText;
	
	public SpriteText rightText;
	
	public SimpleSprite leftIcon;
	
	public SpriteText leftLevelText;
	
	public SpriteText leftNameText;
	
	public SimpleSprite leftLevelPic;
	
	public SimpleSprite rightIcon;
	
	public SpriteText rightLevelText;
	
	public SpriteText rightNameText;
	
	public SimpleSprite rightLevelPic;
	
	public void FlushContent(GeneralInfo leftInfo, GeneralInfo rightInfo, string leftName, string rightName) {
		leftText.Text = string.Format(
		              I18NManager.Instance.GetProp("battle.offense.name"),
		              leftName);
		rightText.Text = string.Format(
		              I18NManager.Instance.GetProp("battle.defense.name"),
		              rightName);
		
		Texture2D t = null;
		// The left level picture's UVs are reset even without left info, while the right one is
		// reset only when right info is present.
		leftLevelPic.SetUVs(new Rect(0,0,1,1));
		// A null info leaves that side's level, name and icon from the previous call.
		if (leftInfo != null) {
		    leftLevelText.Text = System.Convert.ToString(leftInfo.AttData.Level);
			leftNameText.Text = leftInfo.AttData.Name;
			t = Resources.Load("general/icon/" + leftInfo.AttData.Avata) as Texture2D;
			leftIcon.renderer.materials[0].mainTexture = t;
			leftIcon.SetUVs(new Rect(0,0,1,1));
		}
		if (rightInfo != null) {
			rightLevelPic.SetUVs(new Rect(0,0,1,1));
		    rightLevelText.Text = System.Convert.ToString(rightInfo.AttData.Level);
			rightNameText.Text = rightInfo.AttData.Name;
			t = Resources.Load("general/icon/" + rightInfo.AttData.Avata) as Texture2D;
			rightIcon.renderer.materials[0].mainTexture = t;
			rightIcon.SetUVs(new Rect(0,0,1,1));
		}
	}
	
}
