/*
 * Fills a skill widget from the GeneralSkill in args.Data and exposes that skill through GenSkill.
 * Learnable skills load the icon general/skill/<DisplayId> and show their level. Other skills load
 * the same path with an 'a' suffix, leave the level blank and use the unopened label. Both cases
 * show the current level description in black.
 */
using System;
using UnityEngine;

/// <summary>
/// 门客技能通用组件控制器。
/// </summary>
public class GeneralSkillCompCtrl : MonoBehaviour
{
    public SimpleSprite skillIcon;
    public SpriteText skillLevel;
    public SpriteText skillCondtion;
    public SpriteText skillInfo;
    public SpriteText effect;

    private GeneralSkill genSkill;

    public GeneralSkill GenSkill
    {
        get
        {
            return genSkill;
        }
    }

    public void LoadContent(object sender, ChangeUIEventArgs args)
    {
      genSkill = args.Data as GeneralSkill;
        Texture2D  texture;
      if (genSkill.IsSkillCanLearn())
      {
            texture = Resources.Load("general/skill/" + genSkill.DisplayId) as Texture2D;
            skillLevel.Text = Convert.ToString(genSkill.Level);
          // The name format receives the skill name and the level followed by the right-hand
          // label.
          skillInfo.Text = string.Format(I18NManager.Instance.GetProp("general.recruit.content.skillname.left"), genSkill.Name,
                                         (genSkill.Level +
                                          I18NManager.Instance.GetProp("general.recruit.content.skillname.right")));
          effect.Text = "[#000000]" + genSkill.CurrentLevelDesc;
      }
      else
      {
            texture = Resources.Load("general/skill/" + genSkill.DisplayId+"a") as Texture2D;
            skillLevel.Text = string.Empty;
            skillInfo.Text = string.Format(I18NManager.Instance.GetProp("general.recruit.content.skillname.left"), genSkill.Name,
                              I18NManager.Instance.GetProp("general.recruit.content.skillname.right.unopen"));
            effect.Text = "[#000000]" + genSkill.CurrentLevelDesc;
      }
        // Replaces the texture on the sprite's first material and sets the UVs to cover the whole
        // image.
        skillIcon.renderer.materials[0].mainTexture = texture;
        skillIcon.SetUVs(new Rect(0,0,1,1));
    }

    public void ClearContent()
    {

    }
}
