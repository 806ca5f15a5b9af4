/*
 * Fills a city garrison card for a CityGarrisonContentData that has no army or resource section:
 * lord avatar, name, level, official post and team, plus a garrison button. LoadContent keeps the
 * content data and the caller's ChangeUIEventCallBack from the args. Pressing the button loads the
 * GarrisonManagerPanelCtrl and opens it on the entry's Gaid, passing that callback on.
 */
using UnityEngine;
using System;
public class MineCityNoSlaveCompCtrl : AbstractSlaveCompCtrl {
	#region Inspector
	public SpriteText cityInfoPicLine;
	public SimpleSprite lordIconPic;
	public AttributeCompCtrl lordName;
	public AttributeCompCtrl lordLevel;
	public AttributeCompCtrl lordOfficial;
	public AttributeCompCtrl lordTeam;
	public UIButton btnGarrison;

	#endregion
	
	#region private data
	private GarrisonManagerPanelCtrl garrisonManagerPanelCtrl;
    /// <summary>
    /// Taken from args.SendDelegate in LoadContent and handed to the garrison panel on a press; it
    /// is null if the sender gave no delegate or one of another type.
    /// </summary>
    private Util.ChangeUIEventCallBack callBack;
    #endregion
	
	#region monobehaviour
	protected override void Awake ()
    {
        base.Awake();
    }
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
    {
        contentData = args.Data as CityGarrisonContentData;

        callBack = args.SendDelegate as Util.ChangeUIEventCallBack;

        
        cityInfoPicLine.Text = I18NManager.Instance.GetProp("city.gar.cityinfo.picline0");
        
		// The avatar id picks the Resources path avatar/icon_<id>; if that texture is missing,
		// only a warning is logged and the icon keeps its previous texture.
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
		
        lordName.LoadContent(I18NManager.Instance.GetProp("city.gar.lordname.left"), "[#000000]"+contentData.CityInfoData.CityName);
        lordLevel.LoadContent(I18NManager.Instance.GetProp("city.gar.level.left"), "[#000000]"+contentData.CityInfoData.Level);
        lordOfficial.LoadContent(I18NManager.Instance.GetProp("city.gar.official.left"), "[#000000]"+contentData.CityInfoData.PosName);
        lordTeam.SetLeftText(I18NManager.Instance.GetProp("city.gar.team.left"));

		// A null or empty team name shows the localized city.gar.notext text in its place.
		if(String.IsNullOrEmpty(contentData.CityInfoData.TeamName))
		{
	        lordTeam.SetRightText("[#000000]"+I18NManager.Instance.GetProp("city.gar.notext"));
		}
		else
		{
	        lordTeam.SetRightText("[#000000]"+contentData.CityInfoData.TeamName);
		}		
        
        btnGarrison.Text = (I18NManager.Instance.GetProp("city.gar.btn.gar"));
        btnGarrison.Data = this;
        btnGarrison.SetValueChangedDelegate(OnGarrisonBtnPressed);
    }

    protected override void UpdateContent (object sender, ChangeUIEventArgs args)
    {
		
    }
    #endregion
    #region private function
    protected override void Init ()
    {
        base.Init();
    }
    private void OnGarrisonBtnPressed (IUIObject uiObj)
    {
        // The panel is looked up at press time rather than cached, so it is fetched again on every
        // press.
        this.garrisonManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<GarrisonManagerPanelCtrl>();
        garrisonManagerPanelCtrl.OpenSelf(contentData.Gaid, this.garrisonManagerPanelCtrl, callBack);
	}
    #endregion
}
