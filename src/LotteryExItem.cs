/*
 * Lottery-exchange cards. LotteryExInfo carries one card's server fields, and LotteryExItem shows
 * one card and animates it with iTween. A card faces front at y rotation 0 and turns to 180 when
 * covered. backFaceBtn is enabled by Cover, by ForceCover and by a restore that ends in the
 * openable state; it is disabled by Open and at the start of every delayed action. The Delay
 * methods act after a coroutine wait. A card can follow another object, re-aiming in LateUpdate,
 * or move back to a position saved earlier.
 */
using UnityEngine;
using System.Collections;

public class LotteryExInfo
{
    public long lerid;
    public int state;
    public string icon;
    public string title;
    public string desc;
}

public class LotteryExItem : MonoBehaviour
{
    LotteryExInfo info;

    public UIButton backFaceBtn;
    public UIStateToggleBtn img;
    public SpriteText title;
    public UIStateToggleBtn ownedMark;

    GameObject followTarget;
    Vector3 positionSaved;
    Vector3 positionNew;

    /// <summary>
    /// Set from info.state by ResetItem and also writable through State. Cover and the delayed
    /// re-enable check it.
    /// </summary>
    LotteryExState state;

    public LotteryExInfo Data
    {
        get {
            return info;
        }
    }

    public LotteryExState State
    {
        get { return state;}
        set {state = value;}
    }

    public long Lerid
    {
        get{
            return info.lerid;
        }
    }
    
    /// <summary>
    /// Must run before use, since Data, Lerid and ResetItem's callers rely on info, which ResetItem
    /// sets here. The back button carries this card as its data, so the press handler receives the
    /// card itself.
    /// </summary>
    public void MyInit( ChangeUIEventArgs args)
    {
        ResetItem( args.Data as LotteryExInfo);
        this.backFaceBtn.AddValueChangedDelegate( args.SendDelegate as EZValueChangedDelegate);
        this.img.controlIsEnabled = false;
        this.ownedMark.controlIsEnabled = false;
        this.backFaceBtn.Data = this;

        this.positionSaved = new Vector3(0f,0f,0f);
        this.positionNew = new Vector3(0f,0f,0f);
    }

    /// <summary>
    /// Clears the back button's handler when the card is destroyed.
    /// </summary>
    void OnDestroy()
    {
        this.backFaceBtn.SetValueChangedDelegate( null);
    }

    public void ResetItem( LotteryExInfo newdata)
    {
        info = newdata;
        state = (LotteryExState) info.state;

        // An info.state of 0 shows the owned mark and turns the card to the front. Any other value
        // hides the mark and covers the card, which rotates only when state is STATE_OPENABLE.
        if( info.state == 0)
        {
            this.ownedMark.gameObject.SetActive( true);
            Open();
        }
        else
        {
            this.ownedMark.gameObject.SetActive( false);
            Cover();
        }

        img.SetToggleState( info.icon);
        title.Text = info.title;

        // Stops any follow and resets the saved position to the origin, so a reused card does not
        // move toward old targets.
        this.AbortFollow();
        
        positionSaved = new Vector3(0f,0f,0f);
    }

    public void ExchangeWith( LotteryExItem item)
    {
        // Keeps this card's info before ResetItem overwrites it. Each card's state and face then
        // follow its new info.
        LotteryExInfo tempInfo = info;
        ResetItem( item.info);
        item.ResetItem( tempInfo);
    }

    /// <summary>
    /// Unlike Cover, this rotates whatever the state is and always re-enables the button.
    /// </summary>
    public void ForceCover()
    {
        iTween.RotateTo( this.gameObject, new Vector3(0,180f,0), 0.5f);

        this.backFaceBtn.controlIsEnabled = true;
    }

    public void DelayToForceCover( float tm)
    {
        this.backFaceBtn.controlIsEnabled = false;
        StartCoroutine( _delayToForceCover( tm));
    }
    
    IEnumerator _delayToForceCover( float tm)
    {
        yield return new WaitForSeconds( tm);
        ForceCover();
    }

    public void Cover()
    {
        // Cards that are not openable keep their rotation, but the button is still enabled.
        if( state == LotteryExState.STATE_OPENABLE)
        {
            iTween.RotateTo( this.gameObject, new Vector3(0,180f,0), 0.5f);
        }

        this.backFaceBtn.controlIsEnabled = true;
    }

    public void Open()
    {
        iTween.RotateTo( this.gameObject, new Vector3(0,0,0), 0.5f);
        this.backFaceBtn.controlIsEnabled = false;
    }

    public void DelayToOpen( float tm)
    {
        this.backFaceBtn.controlIsEnabled = false;
        StartCoroutine( _delayToOpen( tm));
    }

    IEnumerator _delayToOpen( float tm)
    {
        yield return new WaitForSeconds( tm);
        Open();
    }

    public void DelayToCover( float tm)
    {
        this.backFaceBtn.controlIsEnabled = false;
        StartCoroutine( _delayToCover( tm));
    }
    
    IEnumerator _delayToCover( float tm)
    {
        yield return new WaitForSeconds( tm);
        Cover();
    }

    public void DelayToAnimateFollow( GameObject followObject, float tm)
    {
        this.backFaceBtn.controlIsEnabled = false;
        StartCoroutine( _animateFollow( followObject, tm));
    }
    IEnumerator _animateFollow( GameObject obj, float tm)
    {
        yield return new WaitForSeconds( tm);

        // Following starts only after the wait; from then on LateUpdate tracks the target.
        this.followTarget = obj;
        this.positionNew = this.followTarget.transform.position;
        iTween.MoveTo( this.gameObject, positionNew, 0.2f);
    }

    public void AbortFollow()
    {
        this.followTarget = null;
    }

    public void SavePosition()
    {
        this.positionSaved = this.transform.position;
    }

    public void RestorePosition()
    {
        iTween.MoveTo( this.gameObject, this.positionSaved, 0.2f);

        // Re-enabling waits 0.3 s, just after the 0.2 s move ends, and happens only for openable
        // cards.
        StartCoroutine( _autoEnableControl(0.3f));
    }

    IEnumerator _autoEnableControl( float tm)
    {
        yield return new WaitForSeconds( tm);

        if( state == LotteryExState.STATE_OPENABLE)
        {
            this.backFaceBtn.controlIsEnabled = true;
        }
    }

    public void DelayToRestorePosition( float tm)
    {
        this.backFaceBtn.controlIsEnabled = false;
        StartCoroutine( _restorePosition( tm));
    }

    IEnumerator _restorePosition( float tm)
    {
        yield return new WaitForSeconds( tm);
        RestorePosition();
    }

    void LateUpdate()
    {
        if( this.followTarget != null)
        {
            // A new move starts only when the target has drifted more than one unit from the last
            // aim point. For example, a target at x 3 with the aim at x 1.5 starts a new 0.2 s
            // move.
            if( Vector3.Distance( followTarget.transform.position, positionNew) > 1f)
            {
                this.positionNew = followTarget.transform.position;
                iTween.MoveTo( this.gameObject, positionNew, 0.2f);
            }
        }
    }
}
