/*
 * Base behaviour for a one-shot board helper: it tracks charge, selection and an action in
 * progress, and drives its button and images from them. GameCompanionManager pushes charge counts
 * into OnNumChargesChanged. A click toggles selection and tells GameBoard which balls may be
 * tapped. Taps forwarded by the manager reach a subclass's OnBallTappedWhileSelected, which stores
 * a target and calls StartCompanionSequence. When the mover arrives, PerformCompanionActionNow
 * applies the subclass effect, then the companion reports itself gone and destroys its own
 * GameObject.
 */
using UnityEngine;

public class CompanionBase:MonoBehaviour,Point2PointMover.Listner
{
    /// <summary>
    /// None means "nothing to spawn" in GameCompanionManager. Count is the loop bound when the
    /// pending list is built, and it is also the default of m_tpe, which no branch of
    /// DoesCompanionMakeSense or GetCompanionSortPrioirty matches.
    /// </summary>
    public enum Tpe
    {
        None = -1,
        IncMul = 0,
        Freez,
        Unfreez,
        ChangeColorB,
        DestroyIce,
        DestroyStone,
        ChangeColorR,
        ChangeNegativeColor,
        Count
    }

    public AnimatedButton   m_button;
    public Transform        m_selectedImage;
    public Transform        m_fullyChargedImage;

    public bool IsSelected{get{return m_isSelected;}}
    protected bool m_isSelected;

    /// <summary>
    /// Busy while selected or while the fly-and-act sequence runs; GameCompanionManager.IsBusy
    /// forwards this value.
    /// </summary>
    public bool IsBusy{get{return IsSelected || m_companionActionInProgress;}}
    protected bool m_companionActionInProgress;

    /// <summary>
    /// Set only in OnNumChargesChanged, and true only when the count equals NeededCharges exactly,
    /// so it relies on the manager clamping charges to that value.
    /// </summary>
    protected bool m_isFullyCharged;

    public Tpe m_tpe = Tpe.Count;

    public Tpe CompanionTpe{get{return m_tpe;}}
    public Point2PointMover m_mover;
    public SelfDestroyer    m_destroyFX;
    public Animator         m_animator;

    /// <summary>
    /// Looked up from CompanionManager for this type on every read rather than cached.
    /// </summary>
    public int NeededCharges
    {
        get
            {
                return CompanionManager.Singleton.GetCompanionUseInterval(m_tpe);
            }
        } 

    /// <summary>
    /// Starts with both markers in their unselected state and tells GameBoard no companion is
    /// selected; no sound plays because m_isFullyCharged is still false.
    /// </summary>
    protected virtual void Awake()
    {
        SetSelected(false);
    }

    /// <summary>
    /// Syncs with the manager's current count. When this companion was spawned from
    /// OnCompanionDestroyed, that call has already reset charges to 0 before this runs.
    /// </summary>
    protected virtual void Start()
    {
        SharedSoundsManager.Singleton.PlaySound(
            SharedSoundsManager.ESounds.CompanionAppear,2,false);

        OnNumChargesChanged(GameCompanionManager.Singleton.CompanionCharges);
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// The button becomes clickable only at full charge. The marker update is deferred to a
    /// coroutine that waits for the board to settle. Each call starts another coroutine, but the
    /// activeSelf comparison means only the one that actually flips the marker plays the sound.
    /// </summary>
    public virtual void OnNumChargesChanged(int numCharges)
    {
        m_isFullyCharged = (numCharges == NeededCharges);

        m_button.interactable = m_isFullyCharged;

        StartCoroutine(SetFullyChargedImageWhenNotBusy());
    }

    /// <summary>
    /// Yields at least one frame before the first check, then polls each frame until GameBoard is
    /// no longer busy. The sound and the tutorial notice fire only when the marker goes from hidden
    /// to shown.
    /// </summary>
    System.Collections.IEnumerator SetFullyChargedImageWhenNotBusy()
    {
        while(true)
        {
            yield return null;

            if(!GameBoard.Singleton.IsBoardBusy())break;
        }

        bool shouldBeActive = (!m_isSelected &&
                                m_isFullyCharged);

        if(shouldBeActive != m_fullyChargedImage.gameObject.activeSelf)
        {
            if(shouldBeActive)
            {
                SharedSoundsManager.Singleton.PlaySound(
                    SharedSoundsManager.ESounds.RaysSelected,2,false);

                TutorialManager.Singleton.OnCompanionCharged();
            }

            m_fullyChargedImage.gameObject.SetActive(shouldBeActive);
        }
    }

    /// <summary>
    /// Clicks are ignored once the level has finished or while the board is busy; otherwise they
    /// toggle selection.
    /// </summary>
    public virtual void OnButtonClicked()
    {
        if(TDLevelManager.m_Singleton.LevelFinished)
            return;

        if(GameBoard.Singleton.IsBoardBusy())
            return;

        SetSelected(!m_isSelected);
    }

    /// <summary>
    /// Central selection switch: it updates the selected marker, hides the charged marker while
    /// selected and restores it on deselect if charged, and informs GameBoard. When charged, the
    /// sound plays on both select and deselect, but not while an action runs, which is why
    /// OnCompanionActionFinished calls this before clearing m_companionActionInProgress.
    /// </summary>
    void SetSelected(bool selected)
    {
        m_isSelected = selected;

        m_selectedImage.gameObject.SetActive(m_isSelected);

        if(m_isFullyCharged && !m_companionActionInProgress)
        {
            SharedSoundsManager.Singleton.PlaySound(
                SharedSoundsManager.ESounds.RaysSelected,2,false);
        }

        if(m_isSelected)
        {
            m_fullyChargedImage.gameObject.SetActive(false);
        }else if (m_isFullyCharged)
        {
            m_fullyChargedImage.gameObject.SetActive(true);
        }

        if(m_isSelected)
        {
            // The two virtual flags let a subclass restrict which balls GameBoard treats as
            // tappable; CompanionUnfreez, for example, passes true for frozen balls only.
            GameBoard.Singleton.OnCompanionSelected(
                OnlyFrozenInteractable(),
                OnlyUnFrozenInteractable());

                TutorialManager.Singleton.OnCompanionSelected();
        }
        else
        {
            GameBoard.Singleton.OnCompanionUnselected();
        }
    }

    protected virtual GameBall.Tpe[] GetInteractableBallTpes()
    { 
        return new GameBall.Tpe[]{};
    }

    protected virtual bool OnlyFrozenInteractable()
    {
        return false;
    }

    protected virtual bool OnlyUnFrozenInteractable()
    {
        return false;
    }

    public virtual void OnBallTappedWhileSelected(int x,int z)
    {
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the manager can already spawn the
    /// replacement inside this same call.
    /// </summary>
    public virtual void OnCompanionBecomeUseless()
    {
        Destroy(this.gameObject);

        GameCompanionManager.Singleton.OnCompanionDestroyed();
    }

    /// <summary>
    /// Dispatches to each subclass's static check of whether the current board still gives this
    /// type a use. An unmatched value, such as Count, logs an error and counts as useful, so it is
    /// not discarded.
    /// </summary>
    public static bool DoesCompanionMakeSense(Tpe tpe)
    {
        if(tpe == Tpe.ChangeColorB)
        {
            return CompanionChangeColor.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.ChangeColorR)
        {
            return CompanionChangeColor.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.ChangeNegativeColor)
        {
            return CompanionChangeNegativeColor.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.DestroyIce)
        {
            return CompanionDestroyIce.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.DestroyStone)
        {
            return CompanionDestroyStone.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.Freez)
        {
            return CompanionFreez.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.IncMul)
        {
            return CompanionIncMul.DoesCompanionMakeStillSense(tpe);
        }
        
        if(tpe == Tpe.Unfreez)
        {
            return CompanionUnfreez.DoesCompanionMakeStillSense(tpe);
        }
            
        Debug.LogError("Unknow companion tpe!");

        return true;
    }

    /// <summary>
    /// Lower values sort first in the pending list. DestroyIce and DestroyStone get 0, every other
    /// listed type gets 1, and unknown types fall back to 1.
    /// </summary>
    public static int GetCompanionSortPrioirty(Tpe tpe)
    {
        if(tpe == Tpe.ChangeColorB)
        {
            return 1;
        }
        
        if(tpe == Tpe.ChangeColorR)
        {
            return 1;
        }
        
        if(tpe == Tpe.ChangeNegativeColor)
        {
            return 1;
        }
        
        if(tpe == Tpe.DestroyIce)
        {
            return 0;
        }
        
        if(tpe == Tpe.DestroyStone)
        {
            return 0;
        }
        
        if(tpe == Tpe.Freez)
        {
            return 1;
        }
        
        if(tpe == Tpe.IncMul)
        {
            return 1;
        }
        
        if(tpe == Tpe.Unfreez)
        {
            return 1;
        }
            
        Debug.LogError("Unknow companion tpe!");

        return 1;
    }

    /// <summary>
    /// Locks the board and the button so no other input runs while the companion flies, and tells
    /// the game mode and the tutorial that a use has started.
    /// </summary>
    void OnCompanionActionStarted()
    {
        GameBoard.Singleton.SetBoardClickable(false);

        m_button.interactable = false;
        m_companionActionInProgress = true;

        GameModeManager.Singleton.CurrGameMode.OnCompanionUsed();

        TutorialManager.Singleton.OnCompanionUseStarted();
    }

    /// <summary>
    /// Order matters here. Deselecting while the in-progress flag is still set suppresses the
    /// selection sound, and the destroy effect is unparented before Destroy so it outlives this
    /// object.
    /// </summary>
    void OnCompanionActionFinished()
    {
        SetSelected(false);

        m_companionActionInProgress = false;

        GameBoard.Singleton.SetBoardClickable(true);

        // This spawns the next queued companion and resets charges to 0.
        GameCompanionManager.Singleton.OnCompanionDestroyed();

        m_destroyFX.gameObject.SetActive(true);
        m_destroyFX.gameObject.transform.parent = null;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Entry point for subclasses once a valid target is stored. The destination keeps this
    /// object's z so the move stays in its depth plane. Passing this object as the listener is how
    /// OnP2PMoveEnded gets reached.
    /// </summary>
    protected void StartCompanionSequence(Vector3 destPos)
    {
        OnCompanionActionStarted();

        destPos.z = this.transform.position.z;

        // Restarts the UseLeft state on layer 0 from normalized time 0.
        m_animator.Play("UseLeft",0,0);
        m_mover.MoveToPoint(destPos,1.0f,this);

        SharedSoundsManager.Singleton.PlaySound(
            SharedSoundsManager.ESounds.CompanionWork,1,true);
    }

    /// <summary>
    /// Subclasses apply their effect here. The base does nothing, so the sequence still finishes
    /// and consumes the companion.
    /// </summary>
    protected virtual void PerformCompanionActionNow()
    {
    }

    /// <summary>
    /// The effect runs before the finish step, so board changes happen while input is still locked
    /// and before the next companion is spawned.
    /// </summary>
    public void OnP2PMoveEnded(Point2PointMover mover)
    {
        PerformCompanionActionNow();
        OnCompanionActionFinished();
    }
}
