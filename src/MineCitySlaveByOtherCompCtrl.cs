/*
 * Fills a city card whose lord name and team are shown in red ([#ff0000]), with a resource section
 * and attack, scout and mail buttons instead of a garrison button. LoadContent stores the
 * CityGarrisonContentData, fills the lord rows, hands CityResourcesData to the embedded resource
 * controller with Boolean set to true, and wires the three buttons. Attack opens the ExpPanelCtrl
 * with args built for this city's CityId, and scout opens the ScoutSelectPanelCtrl on the same
 * CityId.
 */
using UnityEngine;
using System;
public class MineCitySlaveByOtherCompCtrl : AbstractSlaveCompCtrl {
	#region Inspector
	public SpriteText cityInfoPicLine;
	public SimpleSprite lordIconPic;
	public AttributeCompCtrl lordName;
	public AttributeCompCtrl lordLevel;
	public AttributeCompCtrl lordOfficial;
	public AttributeCompCtrl lordTeam;
	public UIButton btnMail;
	public UIButton btnScout;
	public UIButton btnAttack;
    public CityGarrisonSlaveResCompCtrl cityGarrisonSlaveResCompCtrl;
	#endregion
	
	#region private data
	
	#endregion
	
	#region monobehaviour
	protected override void LoadContent (System.Object sender, ChangeUIEventArgs args)
    {
        contentData = args.Data as CityGarrisonContentData;
        
        // Uses the picline1 heading, where the other cards use picline0.
        cityInfoPicLine.Text = I18NManager.Instance.GetProp("city.gar.cityinfo.picline1");
        
		// A missing avatar texture only logs a warning, and the icon keeps its previous texture.
		Texture2D avatarPic = Resources.Load("avatar/icon_"+contentData.CityInfoData.Avatar) as Texture2D;
        
        if(avatarPic == null)
		{
			Debug.LogWarning("Avatar load faild from: icon_"+contentData.CityInfoData.Avatar);	
		}
		else
		{
			lordIconPic.renderer.material.mainTexture = avatarPic;
        	lordIconPic.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
		}
        
        
        
        // The name row uses the brlordname label and red text, while level and official stay
        // black.
        lordName.LoadContent(I18NManager.Instance.GetProp("city.gar.brlordname.left"), "[#ff0000]"+contentData.CityInfoData.CityName);
        lordLevel.LoadContent(I18NManager.Instance.GetProp("city.gar.level.left"), "[#000000]"+contentData.CityInfoData.Level);
        lordOfficial.LoadContent(I18NManager.Instance.GetProp("city.gar.official.left"), "[#000000]"+contentData.CityInfoData.PosName);
        lordTeam.SetLeftText(I18NManager.Instance.GetProp("city.gar.team.left"));
		// A null or empty team name shows city.gar.notext, also in red.
		if(String.IsNullOrEmpty(contentData.CityInfoData.TeamName))
		{
	        lordTeam.SetRightText("[#ff0000]"+I18NManager.Instance.GetProp("city.gar.notext"));
		}
		else
		{
	        lordTeam.SetRightText("[#ff0000]"+contentData.CityInfoData.TeamName);
		}
		
		ChangeUIEventArgs cargs = new ChangeUIEventArgs();
		cargs.Data = contentData.CityResourcesData;
        // The resource section receives Boolean true here, where OtherCitySlaveCompCtrl passes
        // false.
        cargs.Boolean = true;
		cityGarrisonSlaveResCompCtrl.LoadContent(this, cargs);
        
        // Each button carries this card as its Data.
        btnAttack.Data = this;
        btnMail.Data = this;
		btnScout.Data = this;
		
		btnAttack.Text = I18NManager.Instance.GetProp("city.gar.btn.reatk");
		btnMail.Text = I18NManager.Instance.GetProp("city.gar.btn.reatk");
		btnScout.Text = I18NManager.Instance.GetProp("city.gar.btn.scout");
		
		btnAttack.SetValueChangedDelegate(OnAttackBtnPressed);
		btnScout.SetValueChangedDelegate(OnScoutBtnPressed);
		btnMail.SetValueChangedDelegate(OnMailBtnPressed);
    }

    protected override void UpdateContent (System.Object sender, ChangeUIEventArgs args)
    {
		
    }
    #endregion
    #region private function
    protected override void Init ()
    {
        base.Init();
    }
    
    private void OnAttackBtnPressed(IUIObject uiObj)
    {
        ExpPanelCtrl epc = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
        // CreateArgs receives 2, the target CityId and -1, and the panel is opened with this card
        // as sender.
        ChangeUIEventArgs args = ExpPanelCtrl.CreateArgs(2, contentData.CityInfoData.CityId, -1);
        epc.OpenSelf(this, args);
    }

    private void OnMailBtnPressed(IUIObject uiObj)
    {
        
    }
	
	private void OnScoutBtnPressed(IUIObject uiObj)
    {
        ScoutSelectPanelCtrl emCtrl = ResourceLoader.Instance.GetObjectOf<ScoutSelectPanelCtrl>();
		// The scout panel is opened with only the target CityId.
		emCtrl.OpenSelf(this.contentData.CityInfoData.CityId);
    }

	protected override void Awake ()
    {
        base.Awake();
    }
    #endregion
}
