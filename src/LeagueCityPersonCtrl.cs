/*
 * Represents one slot on the league map that may hold a league city. Init stores the slot index
 * and city, wires the click handler, and for a held city creates or reuses a floating name label
 * placed at a given transform. Start puts this controller into the button's Data so the click
 * handler can recover it, and hides the press effect until PlayClickEffect shows it. The name
 * label is destroyed along with this object.
 */
using System;

using UnityEngine;

public class LeagueCityPersonCtrl : AbstractBehaviourScript
{
	public UIButton3D pressedBtn;

	private int locationPos;

	private LeagueCity holdLeagueCity;

	public Animation pressedAni;

	public Renderer pressedRenderer;

	public GameObject funNamePrefab;

	private GameObject funNameIns;

    public int LocationPos
    {
        get
        {
            return locationPos;
        }
        set
        {
            locationPos = value;
        }
    }

	public LeagueCity HoldLeagueCity
	{
		get
		{
			return holdLeagueCity;
		}
		set
		{
			holdLeagueCity = value;
		}
	}

    /// <summary>
    /// Awake and Start return early when already run, so calling them again does not repeat setup.
    /// </summary>
    protected override void Awake() {
        if (IsAwake) {
			return;
		}
        base.Awake();
    }

    protected override void Start()
	{
		if (IsStart)
		{
			return;
		}
		base.Start();
		// Lets the shared click handler get this controller, and through it the slot and city,
		// from the pressed button.
		pressedBtn.Data = this;
		pressedRenderer.enabled = false;
	}

	public void PlayClickEffect()
	{
		pressedAni.Stop();
		pressedAni.Play();
		pressedRenderer.enabled = true;
	}

	private void SetBtnPressed(EZValueChangedDelegate eventHandler)
	{
		pressedBtn.SetValueChangedDelegate(eventHandler);
	}

	public void Init(int locationPos, EZValueChangedDelegate eventHandler, LeagueCity holdCity, Transform pos)
	{
		this.locationPos = locationPos;
		holdLeagueCity = holdCity;
		if (null != holdLeagueCity)
		{
			// The label is created on the first Init and reused later; each call reinitialises it
			// and adds 150 to its z position.
			if (funNameIns == null)
			{
				funNameIns = UnityEngine.Object.Instantiate(funNamePrefab) as GameObject;
				LeagueFuncBuildingNamePanel script = funNameIns.GetComponent<LeagueFuncBuildingNamePanel>();
				script.Init(pos, holdLeagueCity.CityLevel, holdLeagueCity.CityName);
				script.transform.position += new Vector3(0, 0, 150);
			}
			else
			{
				LeagueFuncBuildingNamePanel script = funNameIns.GetComponent<LeagueFuncBuildingNamePanel>();
				script.Init(pos, holdLeagueCity.CityLevel, holdLeagueCity.CityName);
				script.transform.position += new Vector3(0, 0, 150);
			}
		}
		SetBtnPressed(eventHandler);
	}

	public bool HasCity()
	{
		return null != holdLeagueCity;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		UnityEngine.Object.Destroy(funNameIns);
	}
}
