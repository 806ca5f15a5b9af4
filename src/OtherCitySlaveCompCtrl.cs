/*
 * Fills a city garrison card that has both an army section and a resource section, plus a garrison
 * button. Unlike the other cards, it finds the GarrisonManagerPanelCtrl once in Awake with
 * FindObjectOfType and reuses it for every press. LoadContent stores the content data and the
 * sender's callback, forwards CityArmysData and CityResourcesData (with Boolean false) to the two
 * embedded controllers, and wires the button to open the garrison panel on the entry's Gaid.
 */
using UnityEngine;
using System;
public class OtherCitySlaveCompCtrl : AbstractSlaveCompCtrl {
	#region Inspector
	public SpriteText cityInfoPicLine;
	public SimpleSprite lordIconPic;
	public AttributeCompCtrl lordName;
	public AttributeCompCtrl lordLevel;
	public AttributeCompCtrl lordOfficial;
	public AttributeCompCtrl lordTeam;
	public UIButton btnGarrison;
    public CityGarrisonSlaveArmyCompCtrl cityGarrisonSlaveArmyCompCtrl;
    public CityGarrisonSlaveResCompCtrl cityGarrisonSlaveResCompCtrl;
	#endregion
	
	#region private data
	private GarrisonManagerPanelCtrl garrisonManagerPanelCtrl;
    private Util.ChangeUIEventCallBack callBack;
    #endregion
	
	#region monobehaviour
	protected override void Awake ()
    {
        base.Awake();
        // FindObjectOfType only returns an active instance that exists at Awake;
        // OnGarrisonBtnPressed uses this stored reference.
        this.garrisonManagerPanelCtrl = FindObjectOfType(typeof(GarrisonManagerPanelCtrl)) as GarrisonManagerPanelCtrl;
    }
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
    {
        contentData = args.Data as CityGarrisonContentData;

        // Kept for the button press; it is null when SendDelegate is not a ChangeUIEventCallBack.
        callBack = args.SendDelegate as Util.ChangeUIEventCallBack;
        
        cityInfoPicLine.Text = I18NManager.Instance.GetProp("city.gar.cityinfo.picline0");
        
		// The avatar id selects avatar/icon_<id>; a missing texture logs a warning and leaves the
		// icon unchanged.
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
		// A null or empty team name falls back to the city.gar.notext text.
		if(String.IsNullOrEmpty(contentData.CityInfoData.TeamName))
		{
	        lordTeam.SetRightText("[#000000]"+I18NManager.Instance.GetProp("city.gar.notext"));
		}
		else
		{
	        lordTeam.SetRightText("[#000000]"+contentData.CityInfoData.TeamName);
		}
		
		// Two separate args objects are used, so each section gets only its own data; the resource
		// section gets Boolean false.
		ChangeUIEventArgs cargs = new ChangeUIEventArgs();
		cargs.Data = contentData.CityArmysData;
        cityGarrisonSlaveArmyCompCtrl.LoadContent(this, cargs);
		
		ChangeUIEventArgs cargs2 = new ChangeUIEventArgs();
		cargs2.Data = contentData.CityResourcesData;
        cargs2.Boolean = false;
		cityGarrisonSlaveResCompCtrl.LoadContent(this, cargs2);
		
        // Data is set to this card before the handler is attached.
        btnGarrison.Data = this;
        btnGarrison.Text = (I18NManager.Instance.GetProp("city.gar.btn.gar"));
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
        // Opens on this entry's Gaid, passing the panel found in Awake and the sender's callback.
        garrisonManagerPanelCtrl.OpenSelf(contentData.Gaid, this.garrisonManagerPanelCtrl, callBack);
	}
    #endregion
}
