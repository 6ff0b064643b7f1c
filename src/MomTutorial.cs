using System;
using UnityEngine;

/// <summary>
/// One tutorial of the assistant: steps shown one at a time, each a screen the player taps
/// through. It is shown once per save, and only while its condition holds.
/// </summary>
public class MomTutorial : MonoBehaviour {

    [Serializable]
    public class Step {
        public GameObject m_screen;
        // While this step shows, the tower slider ignores drags.
        public bool m_blocksSlider = true;
    }

    public MomTutorialManager.TutorialTpe m_tutorialTpe;
    public Step[] m_steps;

    /// <summary>
    /// -1 while the tutorial is not showing.
    /// </summary>
    private int m_currStepIdx = -1;

    public bool TutorialInProgress => m_currStepIdx >= 0;

    public bool CurrentStepBlocksSlider => TutorialInProgress && m_steps[m_currStepIdx].m_blocksSlider;

    private string ShownSaveKey => "MomTutorialShown_" + m_tutorialTpe;

    public bool ShouldShow() {
        if (GameSaveManager.Singleton.GetInt(ShownSaveKey, 0) != 0) {
            return false;
        }

        return ShouldShowInternal();
    }

    /// <summary>
    /// The condition of the subclass; the base tutorial has none.
    /// </summary>
    protected virtual bool ShouldShowInternal() {
        return true;
    }

    public void StartTutorial() {
        gameObject.SetActive(true);
        ShowNextStep();
    }

    /// <summary>
    /// Wired to the button of every step's screen.
    /// </summary>
    public void OnScreenClicked() {
        if (TutorialInProgress) {
            ShowNextStep();
        }
    }

    private void ShowNextStep() {
        if (m_currStepIdx + 1 >= m_steps.Length) {
            ForceCloseTutorial();
            return;
        }

        if (TutorialInProgress) {
            m_steps[m_currStepIdx].m_screen.SetActive(false);
        }

        m_currStepIdx++;
        m_steps[m_currStepIdx].m_screen.SetActive(true);
        PlayerAnalyticsManager.Singleton.OnTutorialScreenChanged(m_tutorialTpe, m_currStepIdx);
    }

    /// <summary>
    /// Ends the tutorial (also when it has not started, as the skip cheat does) and records it
    /// as shown, so it never shows again.
    /// </summary>
    public void ForceCloseTutorial() {
        if (TutorialInProgress) {
            m_steps[m_currStepIdx].m_screen.SetActive(false);
        }

        m_currStepIdx = -1;
        GameSaveManager.Singleton.SetInt(ShownSaveKey, 1);
        GameSaveManager.Singleton.Resave();
        gameObject.SetActive(false);
    }
}
