/*
 * Drives the ranking panel, which has five tabs: player, league, PvP, sgame and fightingCapacity,
 * each tied to one request command. Choosing a tab or calling OpenSelf sends a request through the
 * shared NetClient. OnResponse routes each reply by command id to a Load method, which turns the
 * reply into a PageList. ReloadContent then hands that page to the currently selected tab
 * controller, using the command id as the event id. Init must run before any Send method, because
 * Init fetches the client and registers the response listener.
 */
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using UnityEngine;

public class RankManagerPanelCtrl : AbstractManagerPanelCtrl
{
	/// <summary>
	/// Tab indices are used to index allTabCtrls and the rank.tabname.N localization keys, so they
	/// must match the order of allTabCtrls.
	/// </summary>
	public const int TAB_PLAYER_RANK = 0;
	public const int TAB_LEAGUE_RANK = 1;
	public const int TAB_PVP_RANK = 2;
	public const int TAB_SGAME_RANK = 3;
	public const int TAB_FIGHTING_CAPACITY = 4;
	/// <summary>
	/// Each command id is used both to send a request and to match its reply in OnResponse; every
	/// Send method shares one id with its Load method.
	/// </summary>
	public const int CMD_PLAYER_SEARCH = 1303;
	public const int CMD_SGAME_SEARCH = 1305;
	public const int CMD_PVP_SEARCH = 1307;
	public const int CMD_LEAGUE_SEARCH = 1309;
	public const int CMD_FIGHTING_CAPACITY_SEARCH = 1311;

	public UIButton exitButton;

	/// <summary>
	/// Set in Init; the Send methods dereference it, so they only work after Init has run.
	/// </summary>
	private NetClient client;

    /// <summary>
    /// Looks the panel up through ResourceLoader on every call instead of keeping a static
    /// reference here.
    /// </summary>
    public static RankManagerPanelCtrl Instance()
    {
        return ResourceLoader.Instance.GetObjectOf<RankManagerPanelCtrl>();
    }

	/// <summary>
	/// Matches the tab by its GameObject name. Any name not listed returns -1, which falls through
	/// OnTabChanged's switch, so renaming a tab object stops that tab from requesting data.
	/// </summary>
	public override int GetTabIndexByUITab (UIPanelTab tab)
	{
		switch (tab.name) {
		case "tab player rank" :
			return TAB_PLAYER_RANK;
		case "tab sgame rank" :
			return TAB_SGAME_RANK;
		case "tab pvp rank" :
			return TAB_PVP_RANK;
		case "tab league rank" :
			return TAB_LEAGUE_RANK;
		case "tab fightingCapacity rank" :
			return TAB_FIGHTING_CAPACITY;
		}
		return -1;
	}

    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }
	
	protected override void Awake ()
	{
		base.Awake ();
	}

    /// <summary>
    /// Selects the player tab and requests page 0 with no name filter; the data appears only when
    /// the reply comes back through OnResponse.
    /// </summary>
    public void OpenSelf()
    {
        TabChangeValue(TAB_PLAYER_RANK, true);
        SendLoadPlayerSearch(0, string.Empty);
    }

    
	public override void Init ()
	{
		base.Init ();

		client = SelveLixManager.Instance.Client;
		// OnResponse checks the command id and ignores any id it does not handle.
		client.AddResponseListener (new NetClient.OnResponseDelegate (OnResponse));
		this.exitButton.SetValueChangedDelegate (OnPressClose);

		// Tab i gets the text of key rank.tabname.i; for example, tab 2 (TAB_PVP_RANK) reads
		// rank.tabname.2.
		for (int i = 0; i < this.allTabCtrls.Length; i++) {
			this.allTabCtrls[i].SetHoldTabName (I18NManager.Instance.GetProp ("rank.tabname."+i));
		}

		// Only the player tab starts held; the other four tab panels are dismissed so that one
		// tab's content shows at a time.
		this.allTabCtrls [0].HoldTab.Value = true;
		this.allTabCtrls [TAB_SGAME_RANK].DismissPanel ();
		this.allTabCtrls [TAB_LEAGUE_RANK].DismissPanel ();
		this.allTabCtrls [TAB_PVP_RANK].DismissPanel ();
		this.allTabCtrls [TAB_FIGHTING_CAPACITY].DismissPanel ();

		SetAllTabValueChangedDelegate ();
	}
	
	public override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1 ();
        // Called with 0 once the panel has come in; OnPanelStartDismiss1 calls it with a different
        // fixed value when the panel starts leaving, so the two calls form a pair.
        Util.FindMainCameraAndModifyCullingMask(0);
	}
	
	public override void OnPanelCompleteDismiss1 ()
	{
		base.OnPanelCompleteDismiss1 ();
	}
	
	public override void OnPanelStartBring1 ()
	{
		base.OnPanelStartBring1 ();
	}
	
	public override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();
        Util.FindMainCameraAndModifyCullingMask(-33025);
	}
	
	public override void ReloadContent (object sender, ChangeUIEventArgs args)
	{
		// Only the selected tab is flushed, so a reply that arrives after the user switched tabs
		// goes to the new tab. SgameRankTabCtrl, for instance, acts only when args.Id is
		// CMD_SGAME_SEARCH.
		switch (GetCurrentTabIndex ()) {
		case TAB_PLAYER_RANK :
			allTabCtrls[TAB_PLAYER_RANK].FlushContent (this, args);
			break;
		case TAB_SGAME_RANK :
			allTabCtrls[TAB_SGAME_RANK].FlushContent (this, args);
			break;
		case TAB_PVP_RANK :
			allTabCtrls[TAB_PVP_RANK].FlushContent (this, args);
			break;
		case TAB_LEAGUE_RANK :
			allTabCtrls[TAB_LEAGUE_RANK].FlushContent (this, args);
			break;
		case TAB_FIGHTING_CAPACITY :
			allTabCtrls[TAB_FIGHTING_CAPACITY].FlushContent (this, args);
			break;
		}
	}

	void OnResponse(int cmd, UJObject param)
	{
        // A null reply shows a tip naming the command id and stops here; no tab is refreshed.
        if (null == param)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class RankManagerPanelCtrl .cmd:" + cmd);
            return;
        }
		switch (cmd) {
		case CMD_PLAYER_SEARCH:
			LoadPlayerSearch(cmd,param);
			break;
		case CMD_FIGHTING_CAPACITY_SEARCH:
			LoadFightingCapacitySearch(cmd,param);
			break;
		case CMD_SGAME_SEARCH:
			LoadSgameSearch(cmd,param);
			break;
		case CMD_PVP_SEARCH:
			LoadPvpSearch(cmd,param);
			break;
		case CMD_LEAGUE_SEARCH:
			LoadLeagueSearch(cmd,param);
			break;
		}
	}

	/// <summary>
	/// Sends the page number and a name filter; an empty name asks for the unfiltered list.
	/// </summary>
	public void SendLoadFightingCapacitySearch(int page, string name)
	{
		UJObject data = UJObject.NewInstance ();
		data.PutInt ("page", page);
		data.PutUtfString ("name", name);
		this.client.SendRequest (CMD_FIGHTING_CAPACITY_SEARCH, data);
	}

	/// <summary>
	/// type selects which PvP ranking is wanted. OnTabChanged sends 3, and the -2 branch of
	/// LoadPvpSearch falls back to the same 3.
	/// </summary>
	public void SendLoadPvpSearch(int type, int page, string name)
	{
		UJObject data = UJObject.NewInstance ();
		data.PutInt ("page", page);
		data.PutInt ("type", type);
		data.PutUtfString ("name", name);
		this.client.SendRequest (CMD_PVP_SEARCH, data);
	}

	private void LoadPvpSearch(int cmd, UJObject param)
	{
		// A state of -1 is an error: its msg is shown and the tab keeps its old content. A state
		// of -2 means there is no ranking data, so an empty page is built. Any other state is read
		// as a normal page.
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		List<PvpRankItemData> list = new List<PvpRankItemData> ();
		PageList<PvpRankItemData> data = null;
        if (state != -2)
        {
            UJArray array = param.GetUJArray("data");
            // A missing data array leaves the list empty, but a page is still built from page and
            // sum.
            if (null != array)
            {
                for (int i = 0; i < array.Size(); i++)
                {
                    PvpRankItemData itemData = new PvpRankItemData();
                    itemData.LoadFromUJObject(array.GetUJObject(i));
                    list.Add(itemData);
                }
            }
            int pageno = param.GetInt("page");
            int sum = param.GetInt("sum");
            string mine = param.GetUtfString("mine");
            int pageType = param.GetInt("type");
            data = new PageList<PvpRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
            // The reply's type is carried in Attr so the tab knows which PvP ranking the page
            // belongs to.
            data.Attr["type"] = pageType;
        }
        else
        {
            int pageno = 0;
            int sum = 0;
            string mine = I18NManager.Instance.GetProp("rank.no.rank.data");
            // Uses the same type that OnTabChanged requests, so the empty page matches the ranking
            // that was first asked for.
            int pageType = 3;
            data = new PageList<PvpRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
            data.Attr["type"] = pageType;
        }

		// The command id becomes the event id that tab controllers switch on.
		ChangeUIEventArgs args = new ChangeUIEventArgs (cmd, data);
		ReloadContent (this, args);
	}

	/// <summary>
	/// sgid picks one sgame ranking; SgameRankTabCtrl maps sgid 2, 3 and 1 to its three toggles.
	/// </summary>
	public void SendLoadSgameSearch(int sgid, int page, string name)
	{
		UJObject data = UJObject.NewInstance ();
		data.PutInt ("page", page);
		data.PutInt ("sgid", sgid);
		data.PutUtfString ("name", name);
		this.client.SendRequest (CMD_SGAME_SEARCH, data);
	}

	private void LoadSgameSearch(int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		List<SgameRankItemData> list = new List<SgameRankItemData> ();
		PageList<SgameRankItemData> data = null;
        if (state != -2)
        {
            UJArray array = param.GetUJArray("data");
            if (null != array)
            {
                for (int i = 0; i < array.Size(); i++)
                {
                    SgameRankItemData itemData = new SgameRankItemData();
                    itemData.LoadFromUJObject(array.GetUJObject(i));
                    list.Add(itemData);
                }
            }
            int pageno = param.GetInt("page");
            int sum = param.GetInt("sum");
            string mine = param.GetUtfString("mine");
            int sgid = param.GetInt("sgid");
            data = new PageList<SgameRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
            // sgid is stored boxed as an int, and SgameRankTabCtrl unboxes it with an (int) cast,
            // so it must stay an int here and in the -2 branch.
            data.Attr["sgid"] = sgid;
        }
        else
        {
            int pageno = 0;
            int sum = 0;
            string mine = I18NManager.Instance.GetProp("rank.no.rank.data");
            // Falls back to sgid 2, the value OnTabChanged requests first, so on an empty result
            // the tab still selects its first toggle.
            int sgid = 2;
            data = new PageList<SgameRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
            data.Attr["sgid"] = sgid;
        }
		
		ChangeUIEventArgs args = new ChangeUIEventArgs (cmd, data);
		ReloadContent (this, args);
	}

	public void SendLoadLeagueSearch(int page, string name)
	{
		UJObject data = UJObject.NewInstance ();
		Debug.Log ("page : " + page + "name : " + name);
		data.PutInt ("page", page);
		// The league request sends the search text under the key skey, where the other searches
		// use name.
		data.PutUtfString ("skey", name);
		this.client.SendRequest (CMD_LEAGUE_SEARCH, data);
	}

	private void LoadLeagueSearch(int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		List<LeagueRankItemData> list = new List<LeagueRankItemData> ();
		PageList<LeagueRankItemData> data = null;
        if (state != -2)
        {
            UJArray array = param.GetUJArray("data");
            if (null != array)
            {
                for (int i = 0; i < array.Size(); i++)
                {
                    LeagueRankItemData itemData = new LeagueRankItemData();
                    itemData.LoadFromUJObject(array.GetUJObject(i));
                    list.Add(itemData);
                }
            }
            int pageno = param.GetInt("page");
            int sum = param.GetInt("sum");
            string mine = param.GetUtfString("mine");
            data = new PageList<LeagueRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
        }
        else
        {
            int pageno = 0;
            int sum = 0;
            string mine = I18NManager.Instance.GetProp("rank.no.rank.data");
            data = new PageList<LeagueRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
        }
		
		ChangeUIEventArgs args = new ChangeUIEventArgs (cmd, data);
		ReloadContent (this, args);
	}

	/// <summary>
	/// Page 0 with an empty name requests the first unfiltered page, as both OpenSelf and
	/// OnTabChanged do.
	/// </summary>
	public void SendLoadPlayerSearch(int page, string name)
	{
		UJObject data = UJObject.NewInstance ();
		data.PutInt ("page", page);
		data.PutUtfString ("name", name);
		this.client.SendRequest (CMD_PLAYER_SEARCH, data);
	}

	private void LoadPlayerSearch(int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}

		List<PlayerRankItemData> list = new List<PlayerRankItemData> ();
		PageList<PlayerRankItemData> data = null;
        if (state != -2)
        {
            UJArray array = param.GetUJArray("data");
            if (null != array)
            {
                for (int i = 0; i < array.Size(); i++)
                {
                    PlayerRankItemData itemData = new PlayerRankItemData();
                    itemData.LoadFromUJObject(array.GetUJObject(i));
                    list.Add(itemData);
                }
            }
            int pageno = param.GetInt("page");
            int sum = param.GetInt("sum");
            string mine = param.GetUtfString("mine");
            data = new PageList<PlayerRankItemData>(pageno, 10, sum, list);
            // The player, league and fightingCapacity pages carry only mine in Attr; only the PvP
            // and sgame pages add a second key.
            data.Attr["mine"] = mine;
        }
        else
        {
            int pageno = 0;
            int sum = 0;
            string mine = I18NManager.Instance.GetProp("rank.no.rank.data");
            data = new PageList<PlayerRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
        }

		ChangeUIEventArgs args = new ChangeUIEventArgs (cmd, data);
		ReloadContent (this, args);
	}

	private void LoadFightingCapacitySearch(int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		List<FightingCapacityRankItemData> list = new List<FightingCapacityRankItemData> ();
		PageList<FightingCapacityRankItemData> data = null;
        if (state != -2)
        {
            UJArray array = param.GetUJArray("data");
            if (null != array)
            {
                for (int i = 0; i < array.Size(); i++)
                {
                    FightingCapacityRankItemData itemData = new FightingCapacityRankItemData();
                    itemData.LoadFromUJObject(array.GetUJObject(i));
                    list.Add(itemData);
                }
            }
            int pageno = param.GetInt("page");
            int sum = param.GetInt("sum");
            string mine = param.GetUtfString("mine");
            data = new PageList<FightingCapacityRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
        }
        else
        {
            int pageno = 0;
            int sum = 0;
            string mine = I18NManager.Instance.GetProp("rank.no.rank.data");
            data = new PageList<FightingCapacityRankItemData>(pageno, 10, sum, list);
            data.Attr["mine"] = mine;
        }
		
		ChangeUIEventArgs args = new ChangeUIEventArgs (cmd, data);
		ReloadContent (this, args);
	}

	/// <summary>
	/// The base handler runs for every change, but only a tab turning on sends a request. That
	/// request is for page 0 with no filter, and the sgame and PvP tabs also send their default
	/// sgid 2 and type 3.
	/// </summary>
	public override void OnTabChanged (IUIObject uiObj)
	{
		base.OnTabChanged (uiObj);
		if (!(uiObj as UIPanelTab).Value)
			return;
		switch (GetTabIndexByUITab (uiObj as UIPanelTab)) {
		case TAB_PLAYER_RANK :
			SendLoadPlayerSearch (0, string.Empty);
			break;
		case TAB_SGAME_RANK :
			SendLoadSgameSearch (2, 0, string.Empty);
			break;
		case TAB_PVP_RANK :
			SendLoadPvpSearch (3, 0, string.Empty);
			break;
		case TAB_LEAGUE_RANK :
			SendLoadLeagueSearch (0, string.Empty);
			break;
		case TAB_FIGHTING_CAPACITY :
			SendLoadFightingCapacitySearch (0, string.Empty);
			break;
		}
	}
	
	void OnPressClose (IUIObject obj)
	{
		HidePanel ();
	}
	
	protected override UIPanelBase GetBasePanel ()
	{
		// The panel base is the UIPanelBase on this transform's first child, so that child must
		// carry one.
		return transform.GetChild (0).GetComponent<UIPanelBase> ();
	}
}
