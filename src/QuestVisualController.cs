/*
 * Keeps a quest panel in step with the quest that QuestsManager supplies; the component registers
 * itself with QuestsManager on Awake. The first quest is shown straight away. Each later quest
 * goes through a completion sequence that pays the old quest's gem reward and then swaps in the
 * new quest. Showing runs in a coroutine tracked by ShowQuestCoroutine and completion in one
 * tracked by UpdateQuestCoroutinee, and the public entry points check those two handles so that a
 * show never cuts into a completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestVisualController : MonoBehaviour
{
    [SerializeField] private Transform m_questRwardPosition = null;
    [SerializeField] private Text m_questHint = null;
    [SerializeField] private Text m_questRewardAmount = null;
    [SerializeField] private Transform m_questReward = null;
    [SerializeField] private Image m_questCompletedMark = null;

    private Quest m_currentQuest = null;
    [SerializeField] private Animator m_questAnimator = null;
    private bool m_visualisationAcrive = false;
    private const float timeOfCompletedAnimation = 2.5f;
    private const float timeOfStartAnimation = 2.5f;
    private Coroutine UpdateQuestCoroutinee;
    private Coroutine ShowQuestCoroutine;

    /// <summary>
    /// True while no completion sequence is running; the handle is cleared only at the very end of
    /// UpdateQuestCoroutine, after the new quest is set.
    /// </summary>
    public bool CheckIfReadyForNextQuest
    {
        get
        {
            return (UpdateQuestCoroutinee == null);
        }
    }


    public bool m_visualizationStopped = false;
    public bool StopVisualizations
    {
        get
        {
            return m_visualizationStopped;
        }

        set
        {
            m_visualizationStopped = value;
            // Only a stop request acts, and only while the animator is active and enabled. A
            // running completion is left to finish. The show coroutine also checks the flag after
            // its delay, so a show queued with a timer is dropped.
            if (m_visualizationStopped && m_questAnimator.isActiveAndEnabled)
            {
                if (UpdateQuestCoroutinee == null)
                {
                    m_visualisationAcrive = false;
                    if (ShowQuestCoroutine != null)
                    {
                        StopCoroutine(ShowQuestCoroutine);
                        ShowQuestCoroutine = null;
                    }
                    m_questAnimator.SetTrigger("Idle");
                }
            }
        }
    }

    private void Awake()
    {
        QuestsManager.Singleton.RegisterQuestVisualController(this);
    }

    /// <summary>
    /// A null quest is ignored. With no quest yet the panel is filled at once; otherwise the old
    /// quest's reward is paid first, so m_currentQuest must still be the old quest when the
    /// coroutine reaches its payout.
    /// </summary>
    public void UpdateQuest(Quest newquest)
    {
        if (newquest != null)
        {
            if (m_currentQuest == null)
                SetQuest(newquest);
            else
                UpdateQuestCoroutinee = StartCoroutine(UpdateQuestCoroutine(newquest));
        }
    }

    public void SetQuest(Quest newquest, float timer = 0f)
    {
        m_questReward.gameObject.SetActive(true);

        // Unsubscribing the old quest keeps its later hint changes from overwriting the new hint.
        if (m_currentQuest != null)
        {
            m_currentQuest.QuestHintChangedEvent -= OnQuestHintChanged;
        }

        m_currentQuest = newquest;
        m_currentQuest.QuestHintChangedEvent += OnQuestHintChanged;

        m_questHint.text = m_currentQuest.LocalizedQuestHint;
        m_questRewardAmount.text = m_currentQuest.QuestReward.ToString();

        m_visualisationAcrive = false;
        // Unity cannot start a coroutine on an inactive GameObject, so the show animation is
        // skipped in that case. A show still running is replaced; the new one waits timer seconds.
        if (ShowQuestCoroutine != null)
        {
            StopCoroutine(ShowQuestCoroutine);
            ShowQuestCoroutine = null;
        }
        if (gameObject.activeInHierarchy)
            ShowQuestCoroutine = StartCoroutine(ShowQuestCoroutinee(timer));
    }

    /// <summary>
    /// Takes 2.5 s in all: 1.25 s into questCompleted the gems are added up to the limit and a gem
    /// effect flies from the reward position to the gem counter, and after another 1.25 s the next
    /// quest is set.
    /// </summary>
    private System.Collections.IEnumerator UpdateQuestCoroutine(Quest newquest)
    {
        m_visualisationAcrive = true;
        m_questAnimator.SetTrigger("questCompleted");

        yield return new WaitForSeconds(1.25f);

        if (m_currentQuest != null)
        {
            ResourceManager.Singleton.AddResource(m_currentQuest.QuestReward, ResourceManager.ResourcesTypes.Gems, ResourceSourceCategory.QuestReward,
                ResourceSourceCategory.QuestReward.ToString(), ResourceManager.AddMode.UpToLimt, true);
            m_questReward.gameObject.SetActive(false);
            ResourceManagerVisual.Singleton.VisualizeEarn(m_questRwardPosition.gameObject,
                ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.Gems),
                ResourceManager.ResourcesTypes.Gems, m_currentQuest.QuestReward, false);
        }

        yield return new WaitForSeconds(1.25f);

        m_questReward.gameObject.SetActive(true);
        // SetQuest runs before the handle is cleared, so CheckIfReadyForNextQuest stays false
        // until the new quest and its show are in place.
        SetQuest(newquest);
        UpdateQuestCoroutinee = null;
        m_visualisationAcrive = false;
    }

    /// <summary>
    /// Acts as a toggle: a press during a show cuts it short with IdleSlow, and otherwise starts a
    /// show with no delay. Presses are ignored while stopped or during a completion.
    /// </summary>
    public void OnQuestPressed()
    {
        if (m_visualizationStopped)
            return;

        if (UpdateQuestCoroutinee != null)
            return;
        if (ShowQuestCoroutine != null)
        {
            StopCoroutine(ShowQuestCoroutine);
            ShowQuestCoroutine = null;
            m_questAnimator.SetTrigger("IdleSlow");
        }
        else if (m_questAnimator)
        {
            m_visualisationAcrive = false;
            ShowQuestCoroutine = StartCoroutine(ShowQuestCoroutinee());
        }
    }

    /// <summary>
    /// Waits startTime seconds and gives up if visualizations were stopped meanwhile. Otherwise it
    /// plays questStarted and keeps the handle for 2.5 s, so repeat requests see a show in
    /// progress.
    /// </summary>
    private System.Collections.IEnumerator ShowQuestCoroutinee(float startTime = 0f)
    {
        yield return new WaitForSeconds(startTime);
        if (m_visualizationStopped)
        {
            ShowQuestCoroutine = null;
            yield break;
        }
            
        m_visualisationAcrive = true;
        m_questAnimator.SetTrigger("questStarted");
        yield return new WaitForSeconds(timeOfStartAnimation);
        ShowQuestCoroutine = null;
        m_visualisationAcrive = false;
    }


    public void ShowQuest(bool force = false)
    {
        m_questReward.gameObject.SetActive(true);

        if (m_questAnimator)
        {
            // force replaces a running showing with one after 2 s. Without force, a running
            // showing is left alone.
            if (force)
            {
                if (ShowQuestCoroutine != null)
                    StopCoroutine(ShowQuestCoroutine);
                m_visualisationAcrive = false;
                ShowQuestCoroutine = StartCoroutine(ShowQuestCoroutinee(2f));
            }
                
            else if (ShowQuestCoroutine == null)
            {
                m_visualisationAcrive = false;
                ShowQuestCoroutine = StartCoroutine(ShowQuestCoroutinee());
            }
        }
    }

    /// <summary>
    /// Refreshes the hint from the current quest and replays the show unless one is already
    /// running.
    /// </summary>
    public void OnQuestHintChanged(object sender, System.EventArgs arg)
    {
        m_questHint.text = m_currentQuest.LocalizedQuestHint;
        ShowQuest();
    }

    private void OnDestroy()
    {
        if (m_currentQuest != null)
            m_currentQuest.QuestHintChangedEvent -= OnQuestHintChanged;
    }
}
