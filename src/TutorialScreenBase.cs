/*
 * Base for one tutorial step. Every hook is empty, so a subclass overrides only the events it
 * reacts to.
 */
using UnityEngine;

public class TutorialScreenBase : MonoBehaviour {

    protected virtual void Start() {

    }

    protected virtual void Update() {

    }

    /// <summary>
    /// Called from Tutorial.Update each frame while this is the current screen, even when this
    /// object is inactive and its own Update does not run.
    /// </summary>
    public virtual void UpdateFromManager() {

    }

    
    public virtual void Activate() {

    }

    public virtual void OnBoardEnteredIdle() {

    }

    public virtual void OnBallCollected() {

    }

    public virtual void OnModeDescWindowShow() {

    }

    public virtual void OnCompanionCreatedNow() {

    }

    public virtual void OnCompanionSelected() {

    }

    public virtual void OnCompanionCharged() {

    }

    public virtual void OnCompanionUseStarted() {

    }

    /// <summary>
    /// Goes through TutorialManager so that the active tutorial moves on to its next screen.
    /// </summary>
    protected virtual void FinishScreen() {
        TutorialManager.Singleton.OnTutorialScreenFinished();
    }
}
