/*
 * Shows this tutorial once, the first time a companion is created in a game, and records that in
 * the save so later games skip it.
 */
using UnityEngine;

public class TutorialFirstGift : Tutorial, GameCompanionManager.Listner {

    private bool m_tutorialDisplayedInThisGame;

    protected override void Start() {
        base.Start();

        if (GameSaveManager.Singleton.GetInt("tut_gift_showed") == 0) {
            GameCompanionManager.Singleton.AddListner(this);
        }
    }

    /// <summary>
    /// Returning false keeps TutorialManager.Initialize from picking it, so it starts only through
    /// ForceShowTutorialNow.
    /// </summary>
    public override bool ShouldShow() {
        return false;
    }

    public void OnCompanionCreated() {
        if (m_tutorialDisplayedInThisGame) {
            return;
        }
        // If another tutorial is running, this game gives up its chance but leaves the save flag
        // unset, so a later game can still show it.
        if (TutorialManager.Singleton.TutorialOngoing) {
            m_tutorialDisplayedInThisGame = true;
            return;
        }

        m_tutorialDisplayedInThisGame = true;
        TutorialManager.Singleton.ForceShowTutorialNow(this);
        GameSaveManager.Singleton.SetInt("tut_gift_showed", 1);
        GameSaveManager.Singleton.Resave();
    }

    public void OnNumChargesChanged() {
        
    }
}
