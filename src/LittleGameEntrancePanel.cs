/*
 * Drives the mini-game entrance panel. On Start, it wires its buttons and lays out three
 * game-select buttons in centre, left and right slots. The order is shuffled when the SGBEGIN
 * preference is absent and fixed otherwise. Picking a game locks the other buttons, spins the
 * chosen one over the next frames in Update, and after three seconds loads that game's scene. The
 * left and right arrows cycle a three-page state view, and the close and state buttons swap
 * between the entrance and state panels.
 */
using UnityEngine;
using System.Collections;

public class LittleGameEntrancePanel : MonoBehaviour
{
    public UIButton      closeBtn;
    public UIButton      stateBtn;
    public UIButton      gameCenterBtn;
    public UIButton      UcCenterBtn;
    public UIButton      rightBtn;
    public UIButton      leftBtn;
    public UIButton[]    states;
    public UIButton[]    selectBtn;
    public UIButton[]    selectBtnSamsung;
    public int           stateID = 1;

    /// <summary>
    /// One flag per selectBtn entry, at the same index. Update spins each button whose flag is set.
    /// </summary>
    public bool[]          rotation;
    public UIButton        stateCloseBtn;
    /// <summary>
    /// One accumulated angle shared by all three select buttons, used by RotateY.
    /// </summary>
    private float          rotY;

    public UIPanel       littleGameEntrancepanel;
    public UIPanel       littleGameStatePanel;

    private SGameBuildingCtrl       sGameBuildingCtrl;
    private bool once = true;
    /// <summary>
    /// The selectBtn indices placed in the centre, left and right slots. When RandomPos runs, they
    /// end up as a permutation of 0, 1 and 2.
    /// </summary>
    private int one = 0;
    private int two = 1;
    private int three = 2;

    public void OpenSelf() {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);
    }

    void Start ()
    {
        closeBtn.AddValueChangedDelegate(CloseBtn);
        stateBtn.AddValueChangedDelegate(StateBtn);

        // The game-center and Uc buttons are hidden by scaling them to zero rather than by
        // deactivating them.
        gameCenterBtn.transform.localScale = Vector3.zero;
        UcCenterBtn.transform.localScale = Vector3.zero;
        leftBtn.AddValueChangedDelegate(LeftBtn);
        rightBtn.AddValueChangedDelegate(RightBtn);
        stateCloseBtn.AddValueChangedDelegate(StateCloseBtn);
        // SGBattleReport deletes SGBEGIN when its command button is pressed. While the key is
        // present, the buttons keep the fixed order 0 centre, 1 left and 2 right.
        if (!PlayerPrefs.HasKey("SGBEGIN"))
        {   
            RandomPos ();
        }
        else 
        {  
            one = 0;
            two = 1;
            three = 2;
        }
        selectBtn[0].AddValueChangedDelegate(SelectBtn1);
        selectBtn[1].AddValueChangedDelegate(SelectBtn2);
        selectBtn[2].AddValueChangedDelegate(SelectBtn3);
        // selectBtn[one] goes to the centre, two to the left and three to the right. For example,
        // one=2, two=0, three=1 puts button 2 in the middle.
        selectBtn[one].transform.localPosition = new Vector3(13.2f, -44f, -4f);
        selectBtn[two].transform.localPosition = new Vector3(-183.5f, -44f, -4f);
        selectBtn[three].transform.localPosition = new Vector3(210.2f, -44f, -4f);
        
    }

    void Update()
    {
        // The building controller is looked up lazily and then cached. The select handlers write
        // its State through this field.
        if (sGameBuildingCtrl == null)
        {
            sGameBuildingCtrl = FindObjectOfType(typeof(SGameBuildingCtrl)) as SGameBuildingCtrl;
        }
        if (rotation[0])
        {
            RotateY(selectBtn[0]);
        }
        if (rotation[1])
        {
            RotateY(selectBtn[1]);
        }
        if (rotation[2])
        {
            RotateY(selectBtn[2]);
        }


    }

    /// <summary>
    /// The three select handlers differ only in which button spins, which other two are locked, and
    /// which coroutine, and so which scene, they start.
    /// </summary>
    public void SelectBtn1(IUIObject obj)
    {

    
        // With multi-touch on, a press is ignored unless exactly one finger is down.
        if (Input.touchCount != 1 && Input.multiTouchEnabled)
            return;
        
        // The other two select buttons and the close, state and game-center buttons lose their
        // colliders, so nothing else can be pressed during the three-second spin.
        selectBtn[1].transform.collider.enabled = false;
        selectBtn[2].transform.collider.enabled = false;
        rotation[0] = true;
        sGameBuildingCtrl.State = 0;
        closeBtn.transform.collider.enabled = false;
        stateBtn.transform.collider.enabled = false;
        gameCenterBtn.transform.collider.enabled = false;
        StartCoroutine(Game1());
    }

    void SelectBtn2(IUIObject obj)
    {
       
        if (Input.touchCount != 1 && Input.multiTouchEnabled)
            return;

        selectBtn[0].transform.collider.enabled = false;
        selectBtn[2].transform.collider.enabled = false;
        rotation[1] = true;
        sGameBuildingCtrl.State = 0;
        closeBtn.transform.collider.enabled = false;
        stateBtn.transform.collider.enabled = false;
        gameCenterBtn.transform.collider.enabled = false;
        StartCoroutine(Game2());
    }

    void SelectBtn3(IUIObject obj)
    {
     
        if (Input.touchCount != 1 && Input.multiTouchEnabled)
            return;

        selectBtn[0].transform.collider.enabled = false;
        selectBtn[1].transform.collider.enabled = false;
        rotation[2] = true;
        sGameBuildingCtrl.State = 0;
        closeBtn.transform.collider.enabled = false;
        stateBtn.transform.collider.enabled = false;
        gameCenterBtn.transform.collider.enabled = false;
        StartCoroutine(Game3());
    }

    void CloseBtn(IUIObject obj)
    {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
    }

    void StateBtn(IUIObject obj)
    {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
        littleGameStatePanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);

    }

    void GameCenterBtn(IUIObject obj)
    {
        Debug.Log ("show leaderboard");
        Debug.Log ("show leaderboard2");
    }

    /// <summary>
    /// The arrows move stateID by one with wrap-around, then redraw the state pages.
    /// </summary>
    void LeftBtn(IUIObject obj)
    {
        StateId(-1);
        ShowState();
    }

    void RightBtn(IUIObject obj)
    {
        StateId(1);
        ShowState();
    }

    void StateCloseBtn(IUIObject obj)
    {
        littleGameStatePanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);
    }

    /// <summary>
    /// Keeps stateID in 1 to 3. For example, 3+1=4 wraps to 1, and 1-1=0 wraps to 3.
    /// </summary>
    void StateId(int i)
    {
        stateID += i;
        if (stateID > 3)
        {
            stateID = 1;       
        }
        if (stateID < 1)
        {
            stateID = 3;
        }
    }

    /// <summary>
    /// Shows the page for stateID by putting it at z -0.5 with full scale, and hides the other two
    /// by pushing them to z 100 at zero scale.
    /// </summary>
    void ShowState()
    {
        switch (stateID)
        {
            case 1:
                states[0].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
                states[0].transform.localScale = Vector3.one;
                states[1].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[1].transform.localScale = Vector3.zero;
                states[2].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[2].transform.localScale = Vector3.zero;
                break;
            case 2:
                states[0].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[0].transform.localScale = Vector3.zero;
                states[1].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
                states[1].transform.localScale = Vector3.one;
                states[2].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[2].transform.localScale = Vector3.zero;
                break;
            case 3:
                states[0].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[0].transform.localScale = Vector3.zero;
                states[1].transform.localPosition = new Vector3(-145f,-23f,100f);
                states[1].transform.localScale = Vector3.zero;
                states[2].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
                states[2].transform.localScale = Vector3.one;
                break;
        }
    }

    /// <summary>
    /// Adds 360 degrees per second to rotY and clamps it at 540, so the button turns one and a half
    /// times in about 1.5 s and stops facing backwards.
    /// </summary>
    void RotateY(UIButton UIbtn)
    {
        rotY += Time.deltaTime * 360f;
        if (rotY > 540f)
        {
            rotY = 540f;
        }
        UIbtn.transform.rotation = Quaternion.Euler(0f,rotY,0f);
    }
    
    /// <summary>
    /// After a three-second wait, the state preference is set to 0 and the scene index for this
    /// game is loaded: 13 here, 14 for Game2 and 12 for Game3.
    /// </summary>
    IEnumerator Game1()
    {
        yield return new WaitForSeconds(3f);
        PlayerPrefs.SetInt("state",0);
        StartCoroutine(Util.LoadScene(13));
    }

    IEnumerator Game2()
    {
        yield return new WaitForSeconds(3f);
        PlayerPrefs.SetInt("state",0);
        StartCoroutine(Util.LoadScene(14));
    }

    IEnumerator Game3()
    {
        yield return new WaitForSeconds(3f);
        PlayerPrefs.SetInt("state",0);
        StartCoroutine(Util.LoadScene(12));
    }

    
    /// <summary>
    /// Shows the loading panel, yields one frame so it can appear, and then loads the named scene.
    /// </summary>
    public static IEnumerator LoadSceneLittleGame (string scene)
    {

        LevelLoadCtrl.Instance.ShowPanel();
        yield return null;
        
        Application.LoadLevel(scene);
        
    }

    /// <summary>
    /// Picks one from 0 to 2, since the integer Random.Range excludes its upper bound, so CeilToInt
    /// leaves the value unchanged. It then picks two and three, redrawing through TwoPos and
    /// ThreePos until each differs from the earlier picks.
    /// </summary>
    void RandomPos()
    {
        one = Mathf.CeilToInt(Random.Range(0,3));
        int two1 = Mathf.CeilToInt(Random.Range(0,3));
        if(two1 != one)
        {
            two = two1;
        } else {
            TwoPos();
        }
        int three1 = Mathf.CeilToInt(Random.Range(0,3));
        if(three1 != one && three1 != two)
        {
            three = three1;
        } else {
            ThreePos();
        }   
    }

    /// <summary>
    /// Redraws recursively until two differs from one. Each draw succeeds with probability 2/3.
    /// </summary>
    void TwoPos()
    {
        int two1 = Mathf.CeilToInt(Random.Range(0,3));
        if(two1 != one)
        {
            two = two1;
        } else {
            TwoPos();
        }
    }

    /// <summary>
    /// Only one value is left by now, so each draw succeeds with probability 1/3, and it recurses
    /// until that value comes up.
    /// </summary>
    void ThreePos()
    {
        int three1 = Mathf.CeilToInt(Random.Range(0,3));
        if(three1 != one && three1 != two)
        {
            three = three1;
        } else {
            ThreePos();
        }
    }
}
