/*
 * Drives a countdown display from the scene's SGameBuildingCtrl. While the building's State is 1,
 * it writes the remaining time and progress into the label and bar; in states 1 and 2 it sets this
 * object's scale to zero. The building is searched for each frame until found. ShowPanel and
 * HidePanel start panel transitions, and PanelPos hands a follow target to BillboardCtrl.
 */
using UnityEngine;

public class SmallGameCountDownPanel : MonoBehaviour
{

    public SpriteText timeLeft;
    public UIProgressBar progressBar;
    public UIPanelBase panel;
    public UIButton backgroundBtn;
    public double startTime = -1;
    public double endTime = -1;
    public BattleState battleState = new BattleState();
    public double coolTime;
    public Transform followPivot;
    public long timeTick;
    public int state;
    SGameBuildingCtrl sGameBuildingCtrl;
    BillboardCtrl billboardCtrl;
    void Start()
    {
        billboardCtrl = GetComponent<BillboardCtrl>();
    }
    void Update()
    {
        if (sGameBuildingCtrl == null)
        {
            sGameBuildingCtrl = FindObjectOfType(typeof(SGameBuildingCtrl)) as SGameBuildingCtrl;
        }
        if (sGameBuildingCtrl != null)
        {
            // tic is local and starts false every frame, so the state-2 branch runs on every
            // frame.
            bool tic = false;
            if (sGameBuildingCtrl.State == 1)
            {
                timeLeft.Text = DateTimeUtil.GetTimeStr(sGameBuildingCtrl.TimeTick,
                                            DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
                // per is converted to a float for the progress bar.
                progressBar.Value = System.Convert.ToSingle(sGameBuildingCtrl.per);
                transform.localScale = Vector3.zero;
            }
            else if (sGameBuildingCtrl.State == 2)
            {
                if (!tic)
                {
                    transform.localScale = Vector3.zero;
                    tic = true;
                }
            }

        }
    }

    public void HidePanel()
    {
        panel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }

    public void ShowPanel()
    {
        panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    public void PanelPos(Transform follow, Vector3 delta)
    {
        // billboardCtrl is only set in Start, so PanelPos needs Start to have run.
        billboardCtrl.Init(follow, delta);
    }
}
