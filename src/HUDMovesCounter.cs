/*
 * Shows either the remaining moves or the remaining time in one text field. The text switches to a
 * warning colour at 5 moves or fewer, or at 20 seconds or fewer. The normal colour is captured in
 * Awake so that it can be restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDMovesCounter : MonoBehaviour
{
    public static HUDMovesCounter Singleton
    {
        get;
        private set;
    }

    public Text m_movesText;

    private const int c_smallMovesStartAmount = 5;

    private const float c_smallSecondsStartAmount = 20f;

    public Transform m_powerupFXPlace;

    public Color m_smallMovesTextColor = Color.red;

    private Color m_orgMovesColor = Color.white;

    public Vector3 EarlyWinterfestCarrierStartPos
    {
        get
        {
            // The text's world position moved one unit along negative z.
            return m_movesText.transform.position - Vector3.forward;
        }
    }

    private void Awake()
    {
        Singleton = this;
        // The colour set in the inspector, restored when the count rises above the threshold
        // again.
        m_orgMovesColor = m_movesText.color;
    }

    private void Start() 
    {
    }


    private void OnDestroy()
    {
        Singleton = null;
    }

    public void SetNumMoves(int moves)
    {
        m_movesText.text = moves.ToString();

        if (moves <= c_smallMovesStartAmount)
        {
            m_movesText.color = m_smallMovesTextColor;
        }
        else
        {
            m_movesText.color = m_orgMovesColor;
        }
    }

    public void SetNumSeconds(float seconds)
    {
        // Example with 83.4 seconds: seconds % 60 is 23.4, so minutes is 1, msecs is (23.4 - 3.4)
        // / 10 = 2 and dix is 3.4, which gives "1:23". With 125.7 seconds the text is "2:05".
        float minutes = (seconds - (seconds % 60)) / 60;
        float msecs = (seconds % 60 - (seconds % 60) % 10) / 10;
        float dix = (seconds % 60 % 10);
        m_movesText.text = ((int)minutes).ToString() + ":" + (int)msecs + "" + (int)dix;
        
        if (seconds <= c_smallSecondsStartAmount)
        {
            m_movesText.color = m_smallMovesTextColor;
        }
        else
        {
            m_movesText.color = m_orgMovesColor;
        }
    }
}
