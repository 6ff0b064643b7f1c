/*
 * Holds one interior layout's placeholder slots and fills them with elements chosen by
 * FloorVisualElementsManager using a seeded System.Random. Each slot goes through
 * LoadElementOfType, which takes one random value and picks an allowed element. It then places a
 * new instance where the placeholder was and destroys the placeholder, and callers store the
 * returned instance back in the slot. LoadBackgroundForMinigame and GenerateFloorInterrior begin
 * with the same draws in the same order, so equally seeded sequences give both methods matching
 * values for the background, door and right wall. The two Get methods then group the filled slots
 * for the decoration buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorInteriorLayout : MonoBehaviour
{
    public Transform m_floorInteriorBackground;
    public Transform m_floorInteriorDoor;

    public Transform[] m_floorInteriorLargeElements;
    public Transform[] m_floorInteriorCeilingElements;
    public Transform[] m_floorInteriorWindows;
    public Transform m_rightWallObject;
    public Transform[] m_floorInteriorWallPictures;
    public Transform[] m_floorInteriorMediumElements;
    public Transform m_floorInteriorUniqueWallDecoration;

    [Header("Objects Forbidden for this Layout")]
    public Transform[] m_elementsUnavabileForThisLayout; // Elements assigned here can not be loaded in this layout.

    [Header("References to objecs for decoration minigame")]
    public Transform[] m_additionalElementsWithButtonsInDecorationMinigame; // Add furniture to this array if you want it to be button in decoration minigame (on this layout)
    public Transform[] m_smallElementsWitchShowAfterCeilingButtonInDecorationMinigame; // On this array put all small elements (that normally located on the top of wall)

    /// <param name="floorLvl">Needed to select what setof designs is are avabile for this floor</param>
    /// <param name="rand">Seed for pseudo random generator</param>
    public void GenerateFloorInterrior(int floorLvl, System.Random rand, Transform roomInfoBase)
    {
        // The draw order is fixed: background, door, right wall, then every ceiling, large,
        // window, medium and wall-picture slot, then the unique decoration. Changing this order
        // changes which value a saved seed gives each slot.
        LoadBackground(rand, roomInfoBase);

        // A null single slot is skipped without using up a draw.
        if (m_floorInteriorDoor != null)
        {
            m_floorInteriorDoor = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorDoor, m_floorInteriorDoor, rand);
        }

        if (m_rightWallObject != null)
        {
            m_rightWallObject = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorRightWallElement, m_rightWallObject, rand);
        }

        // Replace elements on place
        for (int i = 0; i < m_floorInteriorCeilingElements.Length; i++)
        {
            // Storing the returned instance matters because the placeholder is destroyed, and the
            // button setup reads these arrays afterwards.
            m_floorInteriorCeilingElements[i] = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorCeilingElement, m_floorInteriorCeilingElements[i], rand);
        }

        for (int i = 0; i < m_floorInteriorLargeElements.Length; i++)
        {
            m_floorInteriorLargeElements[i] = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorLargeElement, m_floorInteriorLargeElements[i], rand);
        }

        for (int i = 0; i < m_floorInteriorWindows.Length; i++)
        {
            m_floorInteriorWindows[i] = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorWindowElement, m_floorInteriorWindows[i], rand);
        }

        for (int i = 0; i < m_floorInteriorMediumElements.Length; i++)
        {
            m_floorInteriorMediumElements[i] = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorMediumElement, m_floorInteriorMediumElements[i], rand);
        }

        for (int i = 0; i < m_floorInteriorWallPictures.Length; i++)
        {
            m_floorInteriorWallPictures[i] = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorLayoutWallPicture, m_floorInteriorWallPictures[i], rand);
        }

        if (m_floorInteriorUniqueWallDecoration != null)
        {
            m_floorInteriorUniqueWallDecoration = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorUniqueWallDecoration, m_floorInteriorUniqueWallDecoration, rand);
        }
    }

    private void LoadBackground(System.Random rand, Transform roomInfoBase)
    {
        bool isDifferentColorBackground = false;

        // System.Random.Next is never negative, so the remainder is 0 or 1. An odd draw such as 7
        // picks a random-color background, and an even draw such as 4 picks the predefined one.
        if ((rand.Next() % 2) == 1)
        {
            isDifferentColorBackground = true;
        }

        if (isDifferentColorBackground)
        {
            m_floorInteriorBackground = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorBackgroundRandomColor, m_floorInteriorBackground, rand);

            // This branch uses three draws (parity, element and color), while the other branch
            // uses two, which shifts the value of every later slot.
            Color color = FloorVisualElementsManager.Singleton.GetColorOfBackground(rand.Next());
            m_floorInteriorBackground.GetComponent<SpriteRenderer>().color = color;
            // The room info base gets the same color, so both objects need a SpriteRenderer.
            roomInfoBase.GetComponent<SpriteRenderer>().color = color;
        }
        else
        {
            m_floorInteriorBackground = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorBackgroundPredefinedColor, m_floorInteriorBackground, rand);
        }
    }

    public void LoadBackgroundForMinigame(System.Random rand, Transform roomInfoBase)
    {
        bool isDifferentColorBackground = false;

        // These are the same draws in the same order as LoadBackground, so GenerateFloorInterrior
        // later repeats these values when it is given an equally seeded sequence.
        if ((rand.Next() % 2) == 1)
        {
            isDifferentColorBackground = true;
        }

        if (isDifferentColorBackground)
        {
            m_floorInteriorBackground = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorBackgroundRandomColor, m_floorInteriorBackground, rand);

            Color color = FloorVisualElementsManager.Singleton.GetColorOfBackground(rand.Next());
            m_floorInteriorBackground.GetComponent<SpriteRenderer>().color = color;
            roomInfoBase.GetComponent<SpriteRenderer>().color = color;
        }
        else
        {
            m_floorInteriorBackground = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorBackgroundPredefinedColor, m_floorInteriorBackground, rand);
        }

        if (m_floorInteriorDoor != null)
        {
            m_floorInteriorDoor = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorDoor, m_floorInteriorDoor, rand);
        }

        if (m_rightWallObject != null)
        {
            m_rightWallObject = LoadElementOfType(FloorVisualElementsManager.ElementType.FloorRightWallElement, m_rightWallObject, rand);
        }

        // Button-revealed furniture and small wall items start hidden until the minigame buttons
        // show them.
        HideItemsForDecorationMinigame(roomInfoBase);
    }

    public void HideItemsForDecorationMinigame(Transform roomInfoBase)
    {
        foreach (Transform placeholder in m_additionalElementsWithButtonsInDecorationMinigame)
        {
            if (placeholder != null)
            {
                placeholder.gameObject.SetActive(false);
            }
        }

        foreach (Transform placeholder in m_smallElementsWitchShowAfterCeilingButtonInDecorationMinigame)
        {
            if (placeholder != null)
            {
                placeholder.gameObject.SetActive(false);
            }
        }
    }

    private bool CheckIfElementIsAvabileinThisLayout(Transform element)
    {
        // The check compares references, so it matches only the very objects listed in
        // m_elementsUnavabileForThisLayout.
        for (int i = 0; i < m_elementsUnavabileForThisLayout.Length; i++)
        {
            if (element == m_elementsUnavabileForThisLayout[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Loads element to parent "elementPlace" in scene and returns loaded object.
    /// </summary>
    public Transform LoadElementOfType(FloorVisualElementsManager.ElementType elType, Transform elementPlace, System.Random rand)
    {
        int maxTries = 100;
        int tries = 0;
        // Each call takes exactly one draw however many retries follow, so retries never shift the
        // values of later slots.
        int value = rand.Next();

        Transform elementToLoad = FloorVisualElementsManager.Singleton.GetElementOfType(elType, value);
        while (!CheckIfElementIsAvabileinThisLayout(elementToLoad))
        {
            tries++;

            // Retries step forward from the drawn value: value+1, value+2 and so on.
            elementToLoad = FloorVisualElementsManager.Singleton.GetElementOfType(elType, value + tries);

            // After more than 100 retries, the loop stops with a log and the last candidate is
            // used as it is.
            if (tries > maxTries)
            {
                Debug.Log("All elements unavabile");
                break;
            }
        }

        elementToLoad = Object.Instantiate(elementToLoad, gameObject.transform, false);
        // The instance is parented to the layout root, so copying the local position lines it up
        // only when the placeholder is also a direct child of the layout.
        elementToLoad.localPosition = elementPlace.localPosition;

        Destroy(elementPlace.gameObject);

        return elementToLoad;
    }

    public List<Transform> GetLargeElementsForButtonsForDecorationMinigame()
    {
        List<Transform> allBigElements = new List<Transform>();

        // Each entry becomes its own button, so the button count is the sum of these four array
        // lengths.
        allBigElements.AddRange(m_floorInteriorLargeElements);
        allBigElements.AddRange(m_floorInteriorMediumElements);
        allBigElements.AddRange(m_floorInteriorWindows);
        allBigElements.AddRange(m_additionalElementsWithButtonsInDecorationMinigame);

        return allBigElements;
    }

    public List<Transform> GetElementsForCeilingButtonForDecorationMinigame()
    {
        List<Transform> allElements = new List<Transform>();

        // All of these elements are revealed together by the single ceiling button.
        allElements.AddRange(m_floorInteriorCeilingElements);
        allElements.AddRange(m_floorInteriorWallPictures);
        allElements.AddRange(m_smallElementsWitchShowAfterCeilingButtonInDecorationMinigame);

        if (m_floorInteriorUniqueWallDecoration != null)
        {
            allElements.Add(m_floorInteriorUniqueWallDecoration);
        }

        return allElements;
    }
}
