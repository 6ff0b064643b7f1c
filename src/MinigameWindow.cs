/*
 * Base for minigame windows. Initialize resets the timer, shows the starting screen, hides the
 * reward screen, turns off the tower camera and hides the resource UI, then scales the window in.
 * The timer counts only while m_timeRunning is set, which a subclass does. Update adds frame time
 * and passes the remaining time to the HUD. Once the limit is passed, OnTimeOut stops the timer,
 * computes the product amount, spawns it through the workplace and opens the reward screen.
 * Tapping that screen calls OnCloseMinigameClicked, which restores the camera and the UI.
 */
using System.Collections;
using UnityEngine;

// Parent class for any minigame
public class MinigameWindow : UIWindow
{
    [SerializeField] protected int m_pointsForDoubleRabbitBonus;
    [SerializeField] protected float m_maxTimeOfGame = 20;
    // Simple starting screen, shows when minigame is opened, press on it to start
    [SerializeField] protected Transform m_startingScreen;
    // Screeen that shows achived bonuses and so on
    [SerializeField] protected MinigameRewardScreenButton m_minigameRewardScreen;
    [SerializeField] protected MinigameHud m_minigameHud;

    // Data
    protected Workplace m_workplace;
    protected int m_points;
    protected int m_currentProducedAmount;
    protected float m_timer;
    protected bool m_timeRunning;
    [SerializeField] protected SharedSoundsManager.ESounds m_soundProducedItem = SharedSoundsManager.ESounds.MinigamePoductProduced;

    /// <summary>
    /// Seconds the window takes to scale from 0 to 1 when it opens.
    /// </summary>
    public float animationTime = 0.3f;

    // Init
    public virtual void Initialize(Workplace workplace)
    {
        m_timer = 0;
        m_timeRunning = false;
        m_startingScreen.gameObject.SetActive(true);
        m_minigameRewardScreen.gameObject.SetActive(false);
        TowerSlider.Singleton.TurnOffCamera();
        UIManager.Singleton.HideResourceAndButtons();
        m_workplace = workplace;
        // Starts animation
        OnStartMinigame();
    }

    // Timer
    protected void Update()
    {
        if (m_timeRunning)
        {
            m_timer += Time.deltaTime;
            m_minigameHud.SetTimeVisual(m_maxTimeOfGame - m_timer);
            // The test is strictly greater. OnTimeOut clears m_timeRunning, so the timeout fires
            // once per run. The HUD has already been given the slightly negative remainder, which
            // rounds up to show 0.
            if (m_timer > m_maxTimeOfGame)
            {
                // lose game
                OnTimeOut();
            }
        }
    }

    protected void OnStartMinigame()
    {
        // Start animation
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        // From 0 to 1 
        transform.localScale = Vector3.zero;
        float l_curTime = 0.0f;

        // Lerp clamps its fraction at 1, so the scale reaches 1 once l_curTime reaches
        // animationTime, and the loop ends. With 0.3 s, scale is 0.5 after 0.15 s.
        while (transform.localScale.x < 1.0f)
        {

            l_curTime += Time.deltaTime;
            float l_curscale = Mathf.Lerp(0, 1, l_curTime / animationTime);
            transform.localScale = new Vector3(l_curscale, l_curscale, l_curscale);
            yield return null;
        }
        transform.localScale = new Vector3(1, 1, 1);
    }

    // To overload
    protected bool CheckForVictory()
    {
        return false;
    }

    // To overload
    protected void EndMinigame()
    {
        // Generate produc
        m_workplace.SpawnCollectable(m_currentProducedAmount);
    }

    // Close
    public override void OnCloseClicked()
    {
        // Fast Close Not Implemented
    }

    public virtual void OnCloseMinigameClicked()
    {
        TowerSlider.Singleton.TurnOnCamera();
        UIManager.Singleton.ShowResourceAndButtons();
        // Calls UIWindow's close through base, because this class overrides OnCloseClicked with an
        // empty body.
        base.OnCloseClicked();
    }

    public void OnStartingScreenPressed()
    {
        // Hiding the starting screen does not start the timer. m_timeRunning stays false until a
        // subclass sets it.
        m_startingScreen.gameObject.SetActive(false);
    }

    protected void OnTimeOut()
    {
        m_timeRunning = false;
        m_minigameHud.SetNoTimeLeft();
        m_minigameRewardScreen.gameObject.SetActive(true);

        // Final desicion on final product
        // Calculate: points with rabbit bonus;
        if (m_points >= m_pointsForDoubleRabbitBonus)
        {
            // With a bonus of 3: 12 points at a threshold of 10 gives 12 + 6 = 18, and 8 points
            // gives 8 + 3 = 11.
            m_currentProducedAmount = m_points + 2 * m_workplace.GetCurrentRabbitProductionBonus();
        }
        else
        {
            m_currentProducedAmount = m_points + m_workplace.GetCurrentRabbitProductionBonus();
        }

        // Must come after the amount is computed, because EndMinigame spawns
        // m_currentProducedAmount as collectables.
        EndMinigame();

        // The bonus is passed undoubled, together with the double flag. The reward screen doubles
        // the shown bonus itself.
        m_minigameRewardScreen.ShowMinigameRewardScreen(m_points, m_currentProducedAmount, m_workplace.GetCurrentRabbitProductionBonus(), (m_points >= m_pointsForDoubleRabbitBonus), this, m_workplace);
    }
}
