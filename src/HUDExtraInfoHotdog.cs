/*
 * Drives a progress bar: Initialize resets it to 0 without animation, and each score update
 * animates it towards the new score.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDExtraInfoHotdog : HUDExtraInfoBase
{
    public HotdogProgressVis m_progressBar;

    public override void Start()
    {
        base.Start();
    }

    public override void Initialize()
    {
        m_progressBar.SetScoreWithoutAnim(0);
    }

    public override void UpdateExtraHUDInfo(float score)
    {
        m_progressBar.AnimateTo(score, 1f);
    }
}
