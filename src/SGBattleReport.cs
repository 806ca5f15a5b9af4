/*
 * Controls the mini-game battle report panel. It fills in the gold, score and rank texts, reveals
 * star icons with a scale tween, and returns to scene 2 from its command button. It also reads and
 * clears the SGBEGIN preference, which LittleGameEntrancePanel checks as well.
 */
using UnityEngine;

public class SGBattleReport : AbstractBasePanelCtrl
{
	public GameObject expGuideAniObj;
    public UIButton commandBtn;
    public SpriteText  getGold;
    public SpriteText  highestScore;
    public SpriteText  ranking;
    public SpriteText  myScore;
    public UIButton[] starts;
    public UIPanelBase panel;
    
    private bool showText = true;
    
    public override void Init()
    {
		commandBtn.AddValueChangedDelegate(CommandBtnOnPress);

        // Without the SGBEGIN preference, the guide animation object is deactivated along with its
        // children.
        if (!PlayerPrefs.HasKey("SGBEGIN"))
        {
            expGuideAniObj.SetActiveRecursively(false);
        }   
		
        base.Init();

    }
    
    protected override UIPanelBase GetBasePanel()
    {
        return panel;
    }
    
    /// <summary>
    /// Turns on the star's renderer and uses iTween to scale it to 1 over half a second. index must
    /// be within the starts array.
    /// </summary>
    public void ShowStart(int index)
    {
        starts[index].transform.renderer.enabled = true;
        
		iTween.ScaleTo(starts[index].gameObject, new Vector3(1, 1, 1), 0.5f);
    }
    
    public void ShowText(int gGold,int hgScore,int mScore,string rank)
    {
        // The call that passes rank "--" still writes all four texts, but it sets showText false,
        // so every later call is ignored.
        if(showText)
        {
            getGold.Text = string.Empty + gGold;
            highestScore.Text = string.Empty + hgScore;
            myScore.Text = string.Empty + mScore;
            ranking.Text = string.Empty + rank;
            if(rank.Equals("--"))
            {
               showText = false;
            }
        }
    }
    
    private void CommandBtnOnPress(IUIObject obj)
    {
        // The collider is disabled first, so repeated presses cannot start a second scene load.
        commandBtn.collider.enabled = false;

        // Only when SGBEGIN exists is it removed and NEWPLAYERHELPEND set, so this branch runs at
        // most once until the key is created again.
        if (PlayerPrefs.HasKey("SGBEGIN"))
        {
            PlayerPrefs.DeleteKey("SGBEGIN");
            PlayerPrefs.SetString("NEWPLAYERHELPEND", "helpEnd");
        }

        StartCoroutine(Util.LoadScene(2));
    }

    /// <summary>
    /// Gives callers the transform of a star, for example as a position to move things to.
    /// </summary>
    public Transform StartPos (int index)
    {
        return starts[index].transform;
    }

}
