/*
 * Spider problem solved by rapid tapping. Each tap adds m_howManyTicksForOneTap ticks, and one
 * tick drains every m_tickTimeInMilisec of server time. The problem is solved when the counter
 * reaches taps-needed times ticks-per-tap. While ticks remain, a progress bar replaces the alert
 * image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RabbitProblemSpider : RabbitProblem
{
    [SerializeField]
    private int m_howManyTicksForOneTap = 10;
    [SerializeField]
    private int m_tickTimeInMilisec = 50;
    private int m_tickCounter = 0;
    public Transform m_spiderProgressBar;
    public Image m_bardImage;

    public int m_numberOfTapsToSolveProblem;
    DateTime m_nextTickTime;

    private void Awake()
    {
        m_problemAlertImage.gameObject.SetActive(true);
        m_spiderProgressBar.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (TimeManagerTD.Singleton.IsTimeSyncedWithServer == false)
        {
            return;
        }

        // Catches up on all ticks missed since the deadline. For example, at 50 ms per tick and
        // 120 ms late, floor(0.12/0.05)+1 gives 3 ticks, so the counter can drop below zero.
        if (m_tickCounter > 0 && TimeManagerTD.Singleton.GetCurrDateTime() > m_nextTickTime)
        {
            TimeSpan timeSpan = TimeManagerTD.Singleton.GetCurrDateTime() - m_nextTickTime;
            int passedTicks = Mathf.FloorToInt((float)timeSpan.TotalSeconds / (m_tickTimeInMilisec / 1000f)) + 1;

            m_tickCounter -= passedTicks;
            m_nextTickTime = TimeManagerTD.Singleton.GetCurrDateTime() + TimeSpan.FromMilliseconds(m_tickTimeInMilisec);

            // Fill is ticks left over ticks needed; for example, with 5 taps of 10 ticks, 25 ticks
            // left gives 0.5.
            m_bardImage.fillAmount = (float)m_tickCounter / (m_numberOfTapsToSolveProblem * m_howManyTicksForOneTap);
        }
        else
        {
            // Runs when no tick is due yet or the counter is empty, switching between the alert
            // and the progress bar.
            UpdateUIVisibility();
        }
    }

    public void OnWebPRessed()
    {
        // A tap on an idle or drained spider first clears any negative leftover and starts a fresh
        // tick deadline.
        if (m_tickCounter < 1)
        {
            m_tickCounter = 0;
            m_nextTickTime = TimeManagerTD.Singleton.GetCurrDateTime() + TimeSpan.FromMilliseconds(m_tickTimeInMilisec);
            UpdateUIVisibility();
        }

        m_tickCounter += m_howManyTicksForOneTap;

        // For example, with the default 10 ticks per tap and 5 taps needed, the threshold is 50,
        // so five quick taps solve it before draining catches up.
        if (m_tickCounter >= (m_numberOfTapsToSolveProblem * m_howManyTicksForOneTap))
        {
            //Problem solved.
            ProblemSolved();
        }
    }

    public void UpdateUIVisibility()
    {
        if (m_tickCounter > 0)
        {
            m_problemAlertImage.gameObject.SetActive(false);
            m_spiderProgressBar.gameObject.SetActive(true);
        }
        else
        {
            m_problemAlertImage.gameObject.SetActive(true);
            m_spiderProgressBar.gameObject.SetActive(false);
        }

        m_bardImage.fillAmount = (float)m_tickCounter / (m_numberOfTapsToSolveProblem * m_howManyTicksForOneTap);
    }
}
