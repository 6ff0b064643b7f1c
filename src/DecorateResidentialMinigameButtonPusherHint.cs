/*
 * Shows a hint animation over a random target on the floor while HintActive is set, and the floor
 * classes turn that flag on and off. Update runs one hint cycle at a time and, when the flag
 * drops, stops the cycle and hides the animation at once. Each cycle shows the hint for two
 * seconds, hides it, waits m_timeBetwenHints seconds and then clears the handle, so the next
 * Update can start another cycle.
 */
using System.Collections;
using UnityEngine;

public class DecorateResidentialMinigameButtonPusherHint : MonoBehaviour
{
    [SerializeField]
    DecorateResidentialMinigameFloor m_floor;

    [SerializeField]
    Transform m_hintAnimatedTransfrom;

    Coroutine m_buttonPusherCoroutine;

    public float m_timeBetwenHints = 1.0f;

    public bool HintActive { get; set; }

    private void Awake()
    {
        HintActive = false;
    }

    private void Update()
    {
        if (HintActive)
        {
            if (m_buttonPusherCoroutine == null)
                m_buttonPusherCoroutine = StartCoroutine(ButtonPusherHintCoroutine());
        }
        else
        {
            if (m_buttonPusherCoroutine != null)
            {
                StopCoroutine(m_buttonPusherCoroutine);
                m_buttonPusherCoroutine = null;
                m_hintAnimatedTransfrom.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator ButtonPusherHintCoroutine()
    {
        m_hintAnimatedTransfrom.gameObject.SetActive(true);
        transform.position = m_floor.GetRandomButtonPosition();
        // The floor returns Vector3.zero when it has no targets left, so the hint is hidden rather
        // than shown at the origin.
        if (transform.position == Vector3.zero)
        {
            m_hintAnimatedTransfrom.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(2f);
        m_hintAnimatedTransfrom.gameObject.SetActive(false);
        yield return new WaitForSeconds(m_timeBetwenHints);
        m_buttonPusherCoroutine = null;
    }

    public void Initialize(DecorateResidentialMinigameFloor floor)
    {
        m_floor = floor;
        HintActive = false;
        m_hintAnimatedTransfrom.gameObject.SetActive(false);
    }
}
