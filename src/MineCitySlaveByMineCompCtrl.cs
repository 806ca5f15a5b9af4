/*
 * Fills a garrison card with the lord details in black text, an army section and a garrison
 * button. LoadContent stores the CityGarrisonContentData and the sender's callback, passes
 * CityArmysData to the embedded army controller, and wires the button. A press fetches the
 * GarrisonManagerPanelCtrl and opens it on the entry's Gaid, passing that callback.
 */
using UnityEngine;
using System;
public class MineCitySlaveByMineCompCtrl : AbstractSlaveCompCtrl {
	#region Inspector
	public SpriteText cityInfoPicLine;
	public SimpleSprite lordIconPic;
	public AttributeCompCtrl lordName;
	public AttributeCompCtrl lordLevel;
	public AttributeCompCtrl lordOfficial;
    public AttributeCompCtrl lordTeam;
	public UIButton btnGarrison;
    public CityGarrisonSlaveArmyCompCtrl cityGarrisonSlaveArmyCompCtrl;
	#endregion
	
	#region private data
	private GarrisonManagerPanelCtrl garrisonManagerPanelCtrl;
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
        
        // Kept for OnGarrisonBtnPressed, which hands it to the garrison panel; it is null when
        // SendDelegate is not a ChangeUIEventCallBack.
        callBack = args.SendDelegate as Util.ChangeUIEventCallBack;
        
        cityInfoPicLine.Text = I18NManager.Instance.GetProp("city.gar.cityinfo.picline0");
        
		// The avatar id builds the path avatar/icon_<id>; a missing texture only logs a warning,
		// and the icon keeps whatever texture it had.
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
        
        // A fresh args object carries only CityArmysData, so the army controller sees no Id,
        // callback or Boolean from the outer args.
        ChangeUIEventArgs cargs = new ChangeUIEventArgs();
		cargs.Data = contentData.CityArmysData;
        cityGarrisonSlaveArmyCompCtrl.LoadContent(this, cargs);
		
		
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
    /// <summary>
    /// Looks up the garrison panel on each press and opens it on this entry's Gaid, passing the
    /// panel itself and the callback stored by LoadContent.
    /// </summary>
    public void OnGarrisonBtnPressed (IUIObject uiObj)
    {
        this.garrisonManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<GarrisonManagerPanelCtrl>();
        garrisonManagerPanelCtrl.OpenSelf(contentData.Gaid, this.garrisonManagerPanelCtrl, callBack);
	}
    #endregion
}
