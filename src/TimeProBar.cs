/*
 * Thin wrapper around a progress bar, a background renderer and a score label, letting other code
 * set and read the bar value, show or hide the background, and set or clear the score text.
 */
using UnityEngine;

public class TimeProBar : MonoBehaviour {
    
    public UIProgressBar timeProBar;
    public UIButton backGround1;

    
    public SpriteText score;
    private float timeProValue; 
    public float TimeProValue
    {
        get
        {
            // Each read fetches the bar's current value and caches it in the field, so the getter
            // never returns a stale number.
            timeProValue = timeProBar.Value;
            return timeProValue;
        }      
    }
    
    public void TimeProBarCtrl(float timeBar)
    {
        timeProBar.Value = timeBar;
    }
    
    public void ShowOrHide(bool show)
    {
        backGround1.transform.renderer.enabled=show;
    }
    
    public void Score(int sc)
    { 
        // Prefixing the empty string turns the int into its decimal text.
        score.Text = string.Empty + sc;
    }  
       
    /// <summary>
    /// The overload without an argument clears the label instead of writing a number.
    /// </summary>
    public void Score()
    {
        score.Text = string.Empty;
    }
}
