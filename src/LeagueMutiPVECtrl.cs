/*
 * Handles clicks on a 3D button on the league map. Every click restarts the press animation and
 * makes its renderer visible. It then finds the LeagueMapManager and shows a localized tip only
 * when IsSelfLeague is true; otherwise it just returns.
 */
using UnityEngine;

/// <summary>
/// 联盟页面发生战事的demon控制器
/// </summary>
public class LeagueMutiPVECtrl : AbstractBehaviourScript
{
    public GameObject upgradingEffectPrefab;

    public GameObject selectPivotPrefab;

    private UIButton3D btn3d;

    public Animation pressedAni;

    public Renderer pressedRenderer;

    protected override void Awake()
    {
        if (IsAwake)
        {
            return;
        }
        base.Awake();
    }

    protected override void Start()
    {
        if (IsStart)
        {
            return;
        }
        base.Start();

        // 隐藏按压的特效的渲染器
        pressedRenderer.enabled = false;

        // Expects a UIButton3D on the same GameObject. The click effect plays before the league
        // check, so it shows whether or not the tip follows.
        btn3d = gameObject.GetComponent<UIButton3D>();
        btn3d.SetValueChangedDelegate((uiObj) =>
        {
            PlayClickEffect();
            LeagueMapManager dungeonMgr = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
            if (!dungeonMgr.IsSelfLeague)
            {
                return;
            }
            // 否则提示玩家不能出城
            else
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.muti.pve.tip"));
                return;
            }
        });
    }

    // 播放点击特效
    public void PlayClickEffect()
    {
        pressedAni.Stop();
        pressedAni.Play();
        pressedRenderer.enabled = true;
    }
}
