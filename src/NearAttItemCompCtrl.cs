/*
 * Fills a list entry from PlayerDetailData: it hands the same event to PlayerItemCompCtrl and
 * shows an image chosen by the player's last battle result.
 */
using UnityEngine;

public class NearAttItemCompCtrl : AbstractCompCtrl {
	public SimpleSprite batResultState;
	public PlayerItemCompCtrl playerItemCompCtrl;

	protected override void Awake () {
		base.Awake();
	}
	
	#region implemented abstract members of AbstractComCtrl
	
	protected override void Init () {
		base.Init();
	}
	
	protected override void LoadContent(object sender, ChangeUIEventArgs args) {

	}
	
	protected override void UpdateContent(object sender, ChangeUIEventArgs args) {
		PlayerDetailData data = args.Data as PlayerDetailData;
		playerItemCompCtrl.FlushContent (sender, args);
		
		// The texture is loaded by the value of LastBattleResult under pvp/player bat result and
		// drawn with full-image UVs.
		Texture2D batResTex = Resources.Load ("pvp/player bat result/" + data.LastBattleResult) as Texture2D;
		batResultState.renderer.material.mainTexture = batResTex;
		batResultState.SetUVs (Rect.MinMaxRect (0, 0, 1, 1));
	}
	
	#endregion

}
