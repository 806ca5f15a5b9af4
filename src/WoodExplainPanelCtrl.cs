/*
 * Gates the roll-wood game behind its explanation panel. Judgment draws a number from 1 to 9. If
 * it equals the number saved by the last PlayGame, it enables GameObjectCtrl and
 * InstanceGameObject on "GameManager(Clone)" and hides the background at once. Otherwise it
 * disables them and waits for the command button, whose PlayGame enables them and saves the new
 * number. Start hides the guide animation when "SGBEGIN" was never saved and dismisses the level
 * panel after one second.
 */
using UnityEngine;
using System.Collections;

public class WoodExplainPanelCtrl : MonoBehaviour {
    public GameObject expGuideAniObj;
    GameObject gameManager;
    public UIButton commandBtn;
    public UIPanel background;
    int setInt;
    private static WoodExplainPanelCtrl mInstance;
    public static WoodExplainPanelCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(WoodExplainPanelCtrl)) as WoodExplainPanelCtrl;
            }
            return mInstance;
        }
    }

	// Use this for initialization
	void Start () {
		if (!PlayerPrefs.HasKey("SGBEGIN")) {
            // Deactivates the guide object together with all its children.
            expGuideAniObj.SetActiveRecursively(false);
        }
        StartCoroutine(HideLevelPanel());
	}
    IEnumerator HideLevelPanel()
    {
        yield return new WaitForSeconds(1.0f);
        LevelLoadCtrl.Instance.HidePanel();
    }

    void Awake()
    {
        mInstance = this;
    }
	
	// Update is called once per frame
	void Update () {
	}

    void PlayGame(IUIObject obj)
    {
        background.transform.localScale = Vector3.zero;
        AbleComponent();
        PlayerPrefs.SetInt("3guo roll wood", setInt);
        Debug.Log(PlayerPrefs.GetInt("3guo roll wood", 0));
    }

    void EnableComponent()
    {
        gameManager.GetComponent<GameObjectCtrl>().enabled = false;
        gameManager.GetComponent<InstanceGameObject>().enabled = false;
    }

    void AbleComponent()
    {
        gameManager.GetComponent<GameObjectCtrl>().enabled = true;
        gameManager.GetComponent<InstanceGameObject>().enabled = true;
    }

    public void Judgment()
    {
        setInt = Mathf.CeilToInt(Random.Range(1, 10));
		if (gameManager == null) {
			gameManager = GameObject.Find ("GameManager(Clone)");
		}
		// With a saved value from 1 to 9 the panel is skipped about one time in nine; with no
		// saved key the default 0 never matches.
		if(PlayerPrefs.GetInt("3guo roll wood", 0) == setInt){
			Debug.Log("setInt = = = :" + setInt);
			AbleComponent ();
			background.transform.localScale = Vector3.zero;
		}else{
			EnableComponent ();
			commandBtn.AddValueChangedDelegate(PlayGame);
		}
    }
}
