/*
 * Controls the falling-stone game's explanation panel. Judgment finds "GameCtrl(Clone)", turns off
 * its StoneDrop, StoneTimeCtrl, StoneScore and QBAppear components, and hooks the command button
 * to PlayGame. Pressing the button hides the background by zero scale, turns those components back
 * on and saves a random number in PlayerPrefs. Start dismisses the level-loading panel after one
 * second.
 */
using UnityEngine;
using System.Collections;

public class StoneExplainPanelCtrl : MonoBehaviour
{
    GameObject gameManager;
    public UIButton commandBtn;
    public UIPanel background;
    int setInt;
    private static StoneExplainPanelCtrl mInstance;
    public static StoneExplainPanelCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(StoneExplainPanelCtrl)) as StoneExplainPanelCtrl;
            }
            return mInstance;
        }
    }

    // Use this for initialization
    void Start()
    {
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
    void Update()
    {
    }

    void PlayGame(IUIObject obj)
    {
        background.transform.localScale = Vector3.zero;
        AbleComponent();
        PlayerPrefs.SetInt("3guo fall stone", setInt);
      
    }

    void EnableComponent()
    {
        gameManager.GetComponent<StoneDrop>().enabled = false;
        gameManager.GetComponent<StoneTimeCtrl>().enabled = false;
        gameManager.GetComponent<StoneScore>().enabled = false;
        gameManager.GetComponent<QBAppear>().enabled = false;
    }

    void AbleComponent()
    {
        gameManager.GetComponent<StoneDrop>().enabled = true;
        gameManager.GetComponent<StoneTimeCtrl>().enabled = true;
        gameManager.GetComponent<StoneScore>().enabled = true;
        gameManager.GetComponent<QBAppear>().enabled = true;
    }

    public void Judgment()
    {
        // With int arguments Random.Range(1, 10) gives 1 to 9, and CeilToInt leaves it unchanged.
        setInt = Mathf.CeilToInt(Random.Range(1, 10));
        if (gameManager == null)
        {
            // Found only when not cached; it must exist by now, since the component calls below
            // dereference it.
            gameManager = GameObject.Find("GameCtrl(Clone)");
        }
       
            EnableComponent();
            // Each Judgment call adds another PlayGame handler to the button.
            commandBtn.AddValueChangedDelegate(PlayGame);
        
    }
}
