/*
 * Shows one player entry with an avatar, level and city name, plus a four-state selection toggle.
 * UpdateContent loads the avatar texture by name from Resources and fills the labels. When a
 * handler is supplied, it binds that handler with this controller as the toggle's Data. Each
 * refresh and ClearContent put the toggle into TOGGLE_STATE_CLOSE. SetSelect switches only between
 * ON and OFF, while SetSelectState accepts any state index.
 */
using UnityEngine;

public class PlayerItemCompCtrl : AbstractCompCtrl
{
    /// <summary>
    /// State indexes for selectToggle. IsSelect is true only for TOGGLE_STATE_ON, so NO_FOCUS and
    /// CLOSE both count as unselected.
    /// </summary>
    public const int TOGGLE_STATE_OFF = 0;
	public const int TOGGLE_STATE_ON = 1;
    public const int TOGGLE_STATE_NO_FOCUS = 2;
	public const int TOGGLE_STATE_CLOSE= 3;

    public AbstractCommonListItemCtrl listItemCtrl;
    public SimpleSprite icon;
	public SpriteText levelText;
    public SpriteText nameText;
    public CustomUIToggle selectToggle;
    private PlayerDetailData data;
	private EZValueChangedDelegate OnSelectMethod;

    public PlayerDetailData Data
    {
        get
        {
            return this.data;
        }
    }

    protected override void Awake ()
	{
        base.Awake();
	}

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		data = args.Data as PlayerDetailData;

        // ----- avatar -----
        Texture2D texture = Resources.Load("avatar/icon_" + data.Avatar) as Texture2D;
        // If the texture is not found, a warning is logged and the icon keeps its previous
        // texture.
        if(texture == null)
        {
            Debug.LogWarning("Avatar load faild from: " + "icon_" + data.Avatar);
        }
        else
        {
            icon.renderer.material.mainTexture = texture;
            // A full UV rect shows the whole texture. ClearContent sets a zero rect to hide it.
            icon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
        }

		this.levelText.Text = string.Format(I18NManager.Instance.GetProp("player.detail.level"), data.Level);
        this.nameText.Text = data.CityName;

        // Without a SendDelegate, the toggle keeps whatever Data and handler it already had.
        if (args.SendDelegate != null)
        {
            OnSelectMethod = args.SendDelegate as EZValueChangedDelegate;
            this.selectToggle.Data = this;
            this.selectToggle.SetValueChangedDelegate(OnSelectMethod);
        }
        this.selectToggle.SetToggleState(TOGGLE_STATE_CLOSE, true);
	}

    public void ClearContent()
    {
        icon.SetUVs(Rect.MinMaxRect(0, 0, 0, 0));
        this.levelText.Text = this.nameText.Text = string.Empty;
        this.selectToggle.SetToggleState(TOGGLE_STATE_CLOSE, true);
    }

    public void SetSelectState(int toggleIndex, bool ignoreEvent)
    {
        this.selectToggle.SetToggleState(toggleIndex, ignoreEvent);
    }

    public int GetSelectState()
    {
        return this.selectToggle.StateNum;
    }

    public bool IsSelect()
    {
        return this.selectToggle.StateNum == TOGGLE_STATE_ON;
    }

    public void SetSelect(bool isSelect, bool ignoreEvent)
    {
        SetSelectState(isSelect ? TOGGLE_STATE_ON : TOGGLE_STATE_OFF, ignoreEvent);
    }
}
