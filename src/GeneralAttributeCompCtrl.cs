/*
 * Fills a general's attribute panel from the GeneralInfo in args.Data. It sets the localized
 * captions, shows the name and level in black markup, passes the same args to the nested
 * new-attribute component, and sets the HP and experience bars with "now/max" labels. LoadContent
 * is the only entry point.
 */
using System;
using UnityEngine;

public class GeneralAttributeCompCtrl : MonoBehaviour {

    public SpriteText picGenInfo;
    public AttributeCompCtrl genName;
    public AttributeCompCtrl genLevel;
    
    public UIProgressBar lifeBar;
    public AttributeCompCtrl lifeBarLabel;
    
    public UIProgressBar expBar;
    public AttributeCompCtrl expBarLabel;
    
    public GeneralNewAttCompCtrl generalNewAttCompCtrl;

    public void LoadContent(object sender, ChangeUIEventArgs args) {
            GeneralInfo info = args.Data as GeneralInfo;
            picGenInfo.Text = I18NManager.Instance.GetProp("general.info.comp.msg");
            genName.LoadContent(I18NManager.Instance.GetProp("general.info.comp.genname"), "[#000000]" + info.AttData.Name);
            genLevel.LoadContent(I18NManager.Instance.GetProp("general.info.comp.genlevel"), "[#000000]" + info.AttData.Level);
            generalNewAttCompCtrl.FlushContent(sender, args);
            
            lifeBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.life"), 
                string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), info.AttData.HpNow, info.AttData.HpMax));
            // The bar fill is current divided by max as floats. For example, HpNow 30 and HpMax
            // 120 give 0.25. A max of zero yields Infinity or NaN rather than throwing.
            lifeBar.Value = Convert.ToSingle(info.AttData.HpNow) / Convert.ToSingle(info.AttData.HpMax);
            expBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.exp"), 
                string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"), info.AttData.ExpNow, info.AttData.ExpMax));
            expBar.Value = Convert.ToSingle(info.AttData.ExpNow) / Convert.ToSingle(info.AttData.ExpMax);
    }
}
