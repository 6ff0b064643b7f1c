/*
 * Each button keeps the interior elements it is given hidden until it is pressed. A press hides
 * the button, shows those elements and reports to the floor, which counts presses toward the end
 * of the minigame.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorateResidentialMinigameButton : MonoBehaviour
{
    List<Transform> m_interiorElements;
    DecorateResidentialMinigameFloor m_floor;

    private int m_buttonID;

    /// <summary>
    /// This is the single-element form, used for one piece of furniture. The element stays hidden
    /// until OnButtonPressed runs.
    /// </summary>
    public void Initialize(Transform interiorElement, DecorateResidentialMinigameFloor floor, int buttonID)
    {
        m_buttonID = buttonID;

        m_interiorElements = new List<Transform>();

        m_floor = floor;

        m_interiorElements.Add(interiorElement);
        m_interiorElements[0].gameObject.SetActive(false);
    }

    public void Initialize(List<Transform> interiorElement, DecorateResidentialMinigameFloor floor, int buttonID)
    {
        m_buttonID = buttonID;

        m_interiorElements = new List<Transform>();

        m_floor = floor;

        // A list of its own, so the caller's list is neither doubled nor changed.
        m_interiorElements.AddRange(interiorElement);

        foreach (Transform el in m_interiorElements)
        {
            el.gameObject.SetActive(false);
        }
    }

    public void OnButtonPressed()
    {
        gameObject.SetActive(false);

        foreach (Transform el in m_interiorElements)
        {
            el.gameObject.SetActive(true);
        }

        // The floor removes this button from its list, so hints stop pointing at it, and may end
        // the minigame.
        m_floor.MinigameButtonPushed(this);
    }
}
