/*
 * Builds one skill row in the general's content list from a GeneralSkill in args.Data and the
 * current skill points in args.Id. Init takes one of two branches. A learnable skill shows the
 * points needed for its next level and an upgrade label. A skill not yet learnable shows its cash
 * cost against the city's cash and a learn label. In both branches the learn button gets the
 * "learnBtn" delegate from args.Attachment. Both buttons carry this item as Data, so the panel's
 * handlers can reach GeneralSkill and skillCompCtrl.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
///  FileName：GeneralMySkillItemCtrl.cs
///  Description：武将技能的条目控件
///  
/// </summary>
public class GeneralMySkillItemCtrl : AbstractCommonListItemCtrl {
	
    /// <summary>
    /// 通用武将技能界面部件
    /// </summary>
    public GeneralSkillCompCtrl skillCompCtrl;
    
    /// <summary>
    /// 打开概率按钮
    /// </summary>
    public UIButton probabilityBtn;
    
    /// <summary>
    /// 需要技能点
    /// </summary>
    public IconAndContentCompCtrl needSkillPoint;
    
    /// <summary>
    /// 需求条件
    /// </summary>
    public AttributeCompCtrl needConditionText;
    
    /// <summary>
    /// 消耗物品
    /// </summary>
    public UIButton picLine;
    
    /// <summary>
    /// 消耗物品的组件控制
    /// </summary>
    public IconAndContentCompCtrl mustCostComp;
    
    /// <summary>
    /// 必须的物品是否够并且不足时右键打开学习的按钮
    /// </summary>
    public UIButton mustLearnBtn;

    private GeneralSkill generalSkill;

	/// <summary>
	/// 武将技能数据实例
	/// </summary>
	public GeneralSkill GeneralSkill
    {
        get
        {
            return this.generalSkill;
        }
    }

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		skillCompCtrl.LoadContent(sender, args);
		
		this.generalSkill = args.Data as GeneralSkill;
		
		ChangeUIEventArgs cuea = new ChangeUIEventArgs();
		cuea.Attachment = new Dictionary<string, object>();
		cuea.Attachment["wh"] = new Vector2(64f, 64f);
        ChangeUIEventArgs temp = new ChangeUIEventArgs();
        temp.Attachment = new Dictionary<string, object>();
        temp.Attachment["wh"] = new Vector2(64f, 64f);
        
		if(generalSkill.IsSkillCanLearn())
		{
		    this.mustCostComp.ClearContent();
		    HideTransform(this.probabilityBtn.transform, true);
		    
		    if(!generalSkill.IsMaxLevel())
		    {
		        //判断是否需要条件
		        if(!generalSkill.IsEnableSkill)
	            {
		            needConditionText.LoadContent(I18NManager.Instance.GetProp("general.my.need.condition"), "[#ff0000]" + generalSkill.Conditon[0].Type2); 
		            // The colour follows a points comparison: with 5 points and NextLevelNeedPoint
		            // 3 the figure is black, and with 2 points it is red. Because the skill is not
		            // enabled here, the button stays disabled whatever the points.
		            if(args.Id >= generalSkill.NextLevelNeedPoint)
		            {
	                    cuea.Name = "[#000000]" + generalSkill.NextLevelNeedPoint.ToString();
		            }
		            else
		            {
	                    cuea.Name = "[#ff0000]" + generalSkill.NextLevelNeedPoint.ToString();
		            }

	                this.mustLearnBtn.controlIsEnabled = false;
	            }
	            else
	            {
		            this.needConditionText.ClearContent();
		            
		            // Here the button is enabled only when args.Id is at least NextLevelNeedPoint,
		            // with the same black and red colouring.
		            if(args.Id >= generalSkill.NextLevelNeedPoint)
		            {
	                    cuea.Name = "[#000000]" + generalSkill.NextLevelNeedPoint.ToString();
	                    this.mustLearnBtn.controlIsEnabled = true;
		            }
		            else
		            {
	                    cuea.Name = "[#ff0000]" + generalSkill.NextLevelNeedPoint.ToString();
	                    this.mustLearnBtn.controlIsEnabled = false;
		            }
	            }
		        
		        // The icon cell index passed to Util.GetUVByIndex differs between this branch and
		        // the cost branch.
		        cuea.Attachment["pos"] = Util.GetUVByIndex(32);
		        
			    this.needSkillPoint.FlushContent(this, cuea);
		    }
		    else
		    {
		        // At max level there is nothing further to meet, so both requirement displays are
		        // cleared and the button is disabled.
		        this.needConditionText.ClearContent();
		        this.needSkillPoint.ClearContent();
	            this.mustLearnBtn.controlIsEnabled = false;
		    }
		    
		    this.mustLearnBtn.Text = I18NManager.Instance.GetProp("general.my.skill.upgradebtn");    
		    this.mustLearnBtn.SetValueChangedDelegate(args.Attachment["learnBtn"] as EZValueChangedDelegate);
		    
		}
		else
		{
		    this.needConditionText.ClearContent();
		    
    		CityResourceData resData = UserManager.Instance.CityResourceData;
	        // Compares the city's cash at build time with LearnCost, so the colour and enabled
	        // state reflect cash when the row was created.
	        if(resData.Cash >= generalSkill.LearnCost)
	        {
                cuea.Name = "[#000000]" + generalSkill.LearnCost.ToString();
                this.mustLearnBtn.controlIsEnabled = true;
	        }
	        else
	        {
                cuea.Name = "[#ff0000]" + generalSkill.LearnCost.ToString();
                this.mustLearnBtn.controlIsEnabled = false;
	        }
	        
	        cuea.Attachment["pos"] = Util.GetUVByIndex(12);
	        
		    this.mustLearnBtn.Text = I18NManager.Instance.GetProp("general.my.skill.learnbtn");       
		    this.mustLearnBtn.SetValueChangedDelegate(args.Attachment["learnBtn"] as EZValueChangedDelegate);
	        this.needSkillPoint.FlushContent(this, cuea);
    		    
            this.mustCostComp.ClearContent();
            HideTransform(this.probabilityBtn.transform, true);
		}
		
		//绑定按钮事件值
		this.probabilityBtn.Data = this;
		this.mustLearnBtn.Data = this;
		
        // The panel sets Boolean only for the last skill row, which hides picLine on that row.
        if(args.Boolean)
        {
            this.HidePicLine(true);
        }
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
	}
	
    
    private bool IsHidePicLine()
    {
    	return IsHideTransform(this.picLine.gameObject.transform);
    }
    
    
    private void HidePicLine(bool hide)
    {
    	HideTransform(this.picLine.gameObject.transform, hide);
    }

}
