/*
 * Shows the gold game's tutorial panel and holds gameplay until the player presses its button.
 * Start hides the level-loading panel after one second. Judgment finds the GameCtrl(Clone) object,
 * turns off its GoldDrop, MyCamera, GoldScore and GoldTimeCtrl components, and hooks PlayGame to
 * the button. PlayGame hides the background, turns those components back on and saves a random
 * value to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class GoldExplainPanelCtrl : MonoBehaviour {
	GameObject gameManager;
	public UIButton commandBtn;
	public UIPanel background;
	int setInt=0;
	
	private static GoldExplainPanelCtrl mInstance;
	public static GoldExplainPanelCtrl Instance{
		get{
			// Falls back to a scene search when Awake has not stored the instance yet.
			if(mInstance==null)
			{
				mInstance=FindObjectOfType(typeof(GoldExplainPanelCtrl)) as GoldExplainPanelCtrl;
			}
			return mInstance;
		}
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(HideLevelPanel());
	}

	 IEnumerator HideLevelPanel()
    {
        
		print("hide level panel");
        yield return new WaitForSeconds(1.0f);
        LevelLoadCtrl.Instance.HidePanel();
    }
	
	void Awake()
	{
		mInstance=this;
	}
	// Update is called once per frame
	void Update () {
	

	}
	
	/// <summary>
	/// Needs Judgment to have run first so gameManager is set. Scaling the background to zero hides
	/// it without deactivating it.
	/// </summary>
	void PlayGame(IUIObject obj)
	{
		background.transform.localScale=Vector3.zero;
		AbleComponent();
		
	
		// Stores the value drawn in Judgment.
		PlayerPrefs.SetInt("3guo pick gold",setInt);
		
		print(PlayerPrefs.GetInt("3guo pick gold",0));
	}
	
	void EnableComponent()
	{
		gameManager.GetComponent<GoldDrop>().enabled=false;
		gameManager.GetComponent<MyCamera>().enabled=false;
		gameManager.GetComponent<GoldScore>().enabled=false;
		gameManager.GetComponent<GoldTimeCtrl>().enabled=false;	
	}
	
	void AbleComponent()
	{
		gameManager.GetComponent<GoldDrop>().enabled=true;
		gameManager.GetComponent<MyCamera>().enabled=true;
		gameManager.GetComponent<GoldScore>().enabled=true;
		gameManager.GetComponent<GoldTimeCtrl>().enabled=true;
	}
	
	//弹出教程通知界面
	public void Judgment()
	{
		
		// The integer Random.Range already gives 1 to 9, so CeilToInt leaves it unchanged.
		setInt=Mathf.CeilToInt(Random.Range(1,10));
		
		
		if(gameManager==null)
		{
			gameManager=GameObject.Find("GameCtrl(Clone)");	
		}
		
		EnableComponent();
       commandBtn.AddValueChangedDelegate(PlayGame);
	}
}
