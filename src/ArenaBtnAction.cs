/*
 * Sits on a child of a state toggle button and passes presses to ArenaManagerPanel. In states 1
 * and 2 it sends the button's name, and state 3 does nothing; the button's rotation is reset in
 * every case.
 */
using UnityEngine;
using System.Collections;
using SelveLix.Data;

public class ArenaBtnAction : MonoBehaviour {
	private UIStateToggleBtn currenBtn;
	private ArenaManagerPanel arenaCtrl;
	private CityManager cityManager;
	private BattleWarningDataHolderCtrl battleWarningDataHolderCtrl;
	
	void Start () {
		// The toggle is the parent's, so Start must run before the first press.
		currenBtn = transform.parent.GetComponent<UIStateToggleBtn>();
	}
	
	public void OnPressBtn1 () {
		if(arenaCtrl == null)
		{
			// The panel is looked up on the first press and cached after that.
			arenaCtrl =FindObjectOfType(typeof(ArenaManagerPanel)) as ArenaManagerPanel;
		}
		switch(currenBtn.StateNum){
			case 1:
			case 2:
				arenaCtrl.OnPressApplyToggle(currenBtn.name);
				break;
			case 3:
				break;
		}
		currenBtn.transform.rotation=Quaternion.Euler(Vector3.zero);
	}
	
	IEnumerator Waitfor(){
		yield return new WaitForSeconds(10);
		
	}
	private void StartArena()
	{
		if(CityManager.Instance.GetGoveBuildingLevel() <UserManager.Instance.playerInfo.PvpLimitLevel)
		{
		}
		SoundManager.Instance.PlayButtonClick(audio);
	}
	
}
