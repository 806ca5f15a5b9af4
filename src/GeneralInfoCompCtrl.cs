/*
 * Shows or hides a general's detail card from event args. When args.Boolean is true, it fills the
 * captions, name, level, nested new-attribute component, HP bar, optional experience bar and one
 * icon per skill slot. When it is false, it hides the whole card. The card and each skill icon are
 * hidden by scaling their transform to zero, so the objects stay active. Awake must run first
 * because it caches the icon transforms the skill methods use.
 */
using System;
using UnityEngine;

/// <summary>
/// 玩家或者将领 
/// </summary>
public class GeneralInfoCompCtrl : MonoBehaviour {
    public SpriteText picGenInfo;
    public SpriteText genName;
    public SpriteText genLevel;
    
    //hp
    public UIProgressBar lifeBar;
    public AttributeCompCtrl lifeBarLabel;
    
    //exp
    public UIProgressBar expBar;
    public AttributeCompCtrl expBarLabel;
    
    public GeneralNewAttCompCtrl generalNewAttCompCtrl;
    
    //技能信息
    public SpriteText skillMsg;
    public SimpleSprite[] skillIcons;
    /// <summary>
    /// Cached transforms of skillIcons, index for index, filled in Awake.
    /// </summary>
    private Transform[] skillPos;
    
    private void Awake() {
        skillPos = new Transform[skillIcons.Length];
        for (int i = 0; i < skillPos.Length; i++) {
            skillPos[i] = skillIcons[i].transform;
        }
    }
    
    public void LoadContent(object sender, ChangeUIEventArgs args) {
        // args.Boolean selects show or hide; args.Data is read only when showing.
        bool isShow = (bool) args.Boolean;
        
        if (isShow) {
            HideSelf(false);
            GeneralInfo info = args.Data as GeneralInfo;
            picGenInfo.Text = I18NManager.Instance.GetProp("general.info.comp.msg");
            skillMsg.Text = I18NManager.Instance.GetProp("general.info.comp.skl");
            genName.Text = "[#000000]" + info.AttData.Name;
            genLevel.Text = "[#000000]lv" + info.AttData.Level;
            // Unlike the attribute panel, the new-attribute component receives fresh args wrapping
            // only the AttData.
            generalNewAttCompCtrl.FlushContent(sender, new ChangeUIEventArgs(info.AttData));
            
            lifeBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.life"), 
                string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), info.AttData.HpNow, info.AttData.HpMax));
            lifeBar.Value = Convert.ToSingle(info.AttData.HpNow) / Convert.ToSingle(info.AttData.HpMax);
            // Only expBar is null-checked; the experience section is skipped when no bar is
            // assigned.
            if (expBar != null) {
                expBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.exp"), 
                    string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), info.AttData.ExpNow, info.AttData.ExpMax));
                expBar.Value = Convert.ToSingle(info.AttData.ExpNow) / Convert.ToSingle(info.AttData.ExpMax);
            }
            
            if (info.HaveSkills()) {
                GeneralSkill[] genSkills = info.GenSkills;
                // With more than 8 skills, a warning is logged and each icon slot takes the skill
                // at its own index, so skills beyond the slot count are not shown.
                if (genSkills.Length > 8) {
                    Debug.LogWarning("there are too many skills with all skill is " + genSkills.Length + "!");
                    for (int i = 0; i < skillIcons.Length; i++) {
                        ChangSkillIconTexture(genSkills[i], i);
                        HideSkillIcon(false, i);
                    }
                } else {
                    // Otherwise, slots beyond the skill count are cleared and hidden. For example,
                    // with six slots and three skills, slots 0–2 show and slots 3–5 are hidden.
                    for (int i = 0; i < skillIcons.Length; i++) {
                        if (i < genSkills.Length) {
                            ChangSkillIconTexture(genSkills[i], i);
                            HideSkillIcon(false, i);
                        } else {
                            ChangSkillIconTexture(null, i);
                            HideSkillIcon(true, i);
                        }
                    }
                }
            } else {
                for (int i = 0; i < skillIcons.Length; i++) {
                        ChangSkillIconTexture(null, i);
                        HideSkillIcon(true, i);
                }
            }
        } else {
            HideSelf(true);
        }
    }
    
    private void ChangSkillIconTexture(GeneralSkill skill, int index) {
        if (index < 0 && index >= 8) {
            throw new ArgumentOutOfRangeException(); 
        }
        if (skill != null) {
            // Small skill textures load from Resources under general/skill/small by DisplayId; a
            // missing asset gives null and a blank icon. The UVs are reset to cover the whole
            // texture.
            Texture2D texture = Resources.Load("general/skill/small/" + skill.DisplayId) as Texture2D;
            skillIcons[index].renderer.materials[0].mainTexture = texture;
            skillIcons[index].SetUVs(new Rect(0, 0, 1, 1));
        } else {
            skillIcons[index].renderer.materials[0].mainTexture = null;
        }
    }
    
    private bool IsHideSkillIcon(int index) {
        if (index < 0 && index >= 8) {
            throw new ArgumentOutOfRangeException(); 
        }
        // A slot counts as hidden when its scale is within 0.0001 of zero, matching what
        // HideSkillIcon sets.
        return Vector3.Distance(skillPos[index].localScale, Vector3.zero) < 0.0001f;
    }
    
    private void HideSkillIcon(bool hide, int index) {
        if (index < 0 && index >= 8) {
            throw new ArgumentOutOfRangeException(); 
        }
        skillPos[index].localScale = hide ? Vector3.zero : Vector3.one; 
    }
    
    private bool IsHideSelf() {
        return Vector3.Distance(transform.localScale, Vector3.zero) < 0.0001f;
    }
    
    private void HideSelf(bool hide) {
        // Showing restores scale one; any earlier scale is not remembered.
        transform.localScale = hide ? Vector3.zero : Vector3.one;
    }
}
