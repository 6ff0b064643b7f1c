using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Rewards For Minigames, Points rabbit bonus, product all shown in this screen
public class MinigameRewardScreenButton : MonoBehaviour
{
    // Points minigame scored
    [SerializeField] private Text m_minigamePoints;
    // Bonus multiplicator, x2 if double is achieved
    [SerializeField] private Text m_rabbitBonus;
    // Points final
    [SerializeField] private Text m_reward;
    [SerializeField] private Image m_timesUpImage;
    // Product image
    [SerializeField] private Image m_product;
    // Additional infomratino, bonus is devided in two parts ragular and double;
    [SerializeField] private Image m_doubleRabbitBonus;
    [SerializeField] private Transform m_rabbitPlace;
    [SerializeField] private Transform m_tapToContiune;
    private GameObject createdRabbitt;
    [SerializeField] protected Transform m_rewardsTexts;

    private MinigameWindow m_minigame;
    private Coroutine m_showMinigameRewardsScreenCoroutine;

    [SerializeField] private SharedSoundsManager.ESounds m_soundRewardScreen = SharedSoundsManager.ESounds.LevelFinishedSound;
    [SerializeField] private SharedSoundsManager.ESounds m_soundRewardsSmall = SharedSoundsManager.ESounds.RaysSelected;

    public void ShowMinigameRewardScreen(int points, int currentProducedAmount, int rabbitbonus, bool doubleRabbitBonus, MinigameWindow minigame, Workplace workplace)
    {
        // A reward screen opened again before being dismissed would otherwise leave an extra
        // visual on screen.
        if (createdRabbitt != null)
        {
            Destroy(createdRabbitt.gameObject);
        }
        m_minigame = minigame;
        m_showMinigameRewardsScreenCoroutine = StartCoroutine(ShowMinigameRewardScreen(points, currentProducedAmount, rabbitbonus, doubleRabbitBonus, workplace.GetCurrentRabbitType()));
        // Runs after StartCoroutine, but the coroutine runs only until its first yield, which is
        // after this object was loaded, so these hides still apply before anything is shown.
        m_doubleRabbitBonus.gameObject.SetActive(false);
        m_tapToContiune.gameObject.SetActive(false);
    }

    // Coroutine that shows each reward individual, plus end info similar to ShowNewProducdedMachine;
    private IEnumerator ShowMinigameRewardScreen(int points, int currentProducedAmount, int rabbitbonus, bool doubleRabbitBonus, RabbitTypes rabbitype)
    {
        // The prefab path comes from the workplace's current type, so the visual matches the
        // worker giving the bonus.
        createdRabbitt = Instantiate(Resources.Load(RabbitDataManager.Singleton.GetRabbitVisualPrefabString(rabbitype)) as GameObject, m_rabbitPlace);
        createdRabbitt.transform.position = m_rabbitPlace.position;
        // The visual is created hidden and revealed later in the sequence with the bonus.
        m_rabbitPlace.gameObject.SetActive(false);

        m_rewardsTexts.gameObject.SetActive(false);
        m_timesUpImage.gameObject.SetActive(true);

        yield return new WaitForSeconds(1);
        m_timesUpImage.gameObject.SetActive(false);
        m_rewardsTexts.gameObject.SetActive(true);
        // Music is muted for the results sequence and restored only in OnScreenPressed.
        GameMusicManager.Singleton.SetMuiscVolumeOnOff(false);
        // Play Sound Screen
        if (m_soundRewardScreen != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundRewardScreen, 1, false);
        }

        // Fills all texts at once but keeps them hidden; the yields below reveal them one by one.
        SetRewardsTexts(points, currentProducedAmount, rabbitbonus, doubleRabbitBonus);
        // Product shows first with no delay
        m_product.gameObject.SetActive(true);
        // Play Sound Item
        if (m_soundRewardsSmall != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundRewardsSmall, 0, false);
        }

        yield return new WaitForSeconds(0.5f);

        // Points earned in minigame
        m_minigamePoints.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        // Play Sound Item
        if (m_soundRewardsSmall != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundRewardsSmall, 0, false);
        }

        m_rabbitPlace.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // Regular rabbit bonus;
        m_rabbitBonus.gameObject.SetActive(true);
        if (doubleRabbitBonus)
        {
            // Play Sound Item
            if (m_soundRewardsSmall != SharedSoundsManager.ESounds.None)
            {
                SharedSoundsManager.Singleton.PlaySound(m_soundRewardsSmall, 0, false);
            }
            yield return new WaitForSeconds(0.5f);

            // Double rabbit bonus;
            m_doubleRabbitBonus.gameObject.SetActive(true);
            // Only the displayed number is doubled here; the produced amount was already computed
            // with the double in MinigameWindow.OnTimeOut.
            m_rabbitBonus.text = (rabbitbonus * 2).ToString();
        }

        yield return new WaitForSeconds(0.5f);

        // Play Sound Item
        if (m_soundRewardsSmall != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundRewardsSmall, 0, false);
        }
        // Final point earnings;
        m_reward.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        // Tap to continue;
        m_tapToContiune.gameObject.SetActive(true);

        // Once null, a tap on the screen is allowed to close the minigame.
        m_showMinigameRewardsScreenCoroutine = null;
    }

    private void SetRewardsTexts(int points, int currentProducedAmount, int rabbitbonus, bool doubleRabbitBonus)
    {
        // Points earned in minigame
        m_minigamePoints.text = points.ToString();
        m_reward.text = currentProducedAmount.ToString();
        m_rabbitBonus.text = rabbitbonus.ToString();

        // Hide elements, that are shown one by one in coroutine;
        m_rabbitBonus.gameObject.SetActive(false);
        m_reward.gameObject.SetActive(false);
        m_minigamePoints.gameObject.SetActive(false);
    }

    public void OnScreenPressed()
    {
        // Taps while the sequence plays are ignored, so every reward is shown before closing.
        if (m_showMinigameRewardsScreenCoroutine == null)
        {
            GameMusicManager.Singleton.SetMuiscVolumeOnOff(true);
            if (createdRabbitt != null)
            {
                Destroy(createdRabbitt.gameObject);
            }
            // Only if coroutine is finished call close minigame, if player presses faster, nothing hapens.
            m_minigame.OnCloseMinigameClicked();
        }
    }

    /// <summary>
    /// Destroys the visual when this screen goes away, since it may not have been dismissed by a
    /// tap.
    /// </summary>
    public void OnDestroy()
    {
        if (createdRabbitt != null)
        {
            Destroy(createdRabbitt.gameObject);
        }
    }
}
