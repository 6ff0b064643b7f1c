/*
 * Shows a floating "+N" combo label at a given position and colours it with the UI colours of the
 * last collected ball type. It destroys itself once its animator's layer-0 state has played
 * through once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDComboMessage : MonoBehaviour
{
    private Animator m_animator;

    public Text m_text;

    public Outline m_outline;

    public float m_minMessageX = 10.0f;
    public float m_maxMessageX = 1000.0f;

    public void Initialize(Vector3 gameComboPosition, int comboAmount)
    {
        if (gameComboPosition.x < m_minMessageX)
        {
            gameComboPosition.x = m_minMessageX;
        }

        if (gameComboPosition.x > m_maxMessageX)
        {
            gameComboPosition.x = m_maxMessageX;
        }

        transform.position = gameComboPosition;

        // Initialize must run before the first Update, because Update reads m_animator.
        m_animator = GetComponentInChildren<Animator>();
        m_text.text = "+" + comboAmount.ToString();

        GameBall lastBallPrefab = GameBoard.Singleton.GetBallPrefab(GameBoard.Singleton.LastCollectionTpe);
        m_text.color = lastBallPrefab.m_uiTextBallColor;

        // The outline is optional, and without one only the text colour is set.
        if (m_outline != null)
        {
            m_outline.effectColor = lastBallPrefab.m_uiOutlineBallColor;
        }
    }

    private void Update()
    {
        if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0)
        {
            Destroy(gameObject);
        }
    }
}
