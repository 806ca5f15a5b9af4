/*
 * Renders one row of the server list: a radio button, the formatted server id and name, a state
 * icon and label, and a new-server marker. Init takes GovServerListData from args.Data, the
 * selection handler from args.SendDelegate and the current server id from args.Id. The row stores
 * itself as the button's Data, so the handler can reach GovServerListData and CurServerId through
 * the button. SetSelect can change the selection while the handler is detached.
 */
using UnityEngine;
public class ServerListItemCtrl : AbstractCommonListItemCtrl {
	#region Inspector
	public UIRadioBtn btn;
	public SpriteText serverName;
    public SimpleSprite serverStateIcon;
    public SpriteText serverState;
    public UIButton newServerBtn;
    #endregion
	
	#region private data
	private EZValueChangedDelegate OnSelectChangedFunction;
	private GovServerListData govServerListData;
    private int curServerId;
    #endregion
    
	#region public interface
	public GovServerListData GovServerListData
    {
        get
        {
            return this.govServerListData;
        }
    }
    
    public int CurServerId
    {
        get
        {
            return this.curServerId;
        }
    }
    
    protected override void Init (object sender, ChangeUIEventArgs args)
    {		
		// The same delegate that goes on the button is kept, so SetSelect can remove it and attach
		// it again later.
		govServerListData = args.Data as GovServerListData;
		OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
		btn.SetValueChangedDelegate(OnSelectChangedFunction);
		
		btn.Data = this;
		
        this.curServerId = args.Id;


        // ServerId and ServerName are the first and second format arguments for the localized
        // pattern.
        serverName.Text = string.Format(I18NManager.Instance.GetProp("gov.server.item.name.format"), govServerListData.ServerId, govServerListData.ServerName);

        Texture serverStatePic = null;
        // A closed server uses state 4 for both icon and label, overriding ServerState; otherwise
        // ServerState picks gov/serverstate/<state> and gov.server.item.state.<state>.
        if (govServerListData.IsCloseServer()) {
            serverStatePic = Resources.Load("gov/serverstate/"+4) as Texture;
            serverState.Text = I18NManager.Instance.GetProp("gov.server.item.state."+4);
        }
        else {
            serverStatePic = Resources.Load("gov/serverstate/"+govServerListData.ServerState) as Texture;
            serverState.Text = I18NManager.Instance.GetProp("gov.server.item.state."+govServerListData.ServerState);
        }

        this.serverStateIcon.renderer.material.mainTexture = serverStatePic;
        this.serverStateIcon.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
		
        // The marker is hidden only when the server is not new; nothing in this class shows it
        // again.
        if (!govServerListData.IsNewServer()) {
            this.HideTransform(this.newServerBtn.transform, true);
        }
        
    }
    
    protected override void UpdateItem (object sender, ChangeUIEventArgs args)
    {
    }
    #endregion	
    #region private function
    public bool CheckSelected()
    {
        return btn.Value;
    }
    public void SetSelect(bool isSelect,bool force)
    {
        // With force, the handler is detached around the Value change so the selection changes
        // without it; without force, the change is made with the handler still attached.
        if (force)
        {
            this.btn.RemoveValueChangedDelegate(OnSelectChangedFunction);
            this.btn.Value = isSelect;
            this.btn.SetValueChangedDelegate(OnSelectChangedFunction);
        }
        else {
            this.btn.Value = isSelect;
	    }
    }
    #endregion
}
