/*
 * Marks a background layout and lists the game modes that must not show it.
 */
using UnityEngine;

public class BackgroundBoardLayout : MonoBehaviour
{
    public GameModeBase.GameModeType[] m_excludeForModes;

    public void ShowLayout()
    {
    }
}
