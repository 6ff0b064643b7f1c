/*
 * Runs a colour-matching grid minigame. Each level picks a template allowed at the current level
 * and fills a grid with parts that all show one sprite. A random number of parts then switch to a
 * second sprite, and the level clears once every part shows the same sprite. Two containers
 * alternate by the parity of the level number. The new grid is built in one, offset along x, while
 * NewLevelStartAnimation slides the old grid out. The timer starts on the first part press, and
 * the score equals the number of levels cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PaintMinigameWindow : MinigameWindow
{
    [SerializeField] Transform m_paintMinigamePartsPlace;
    [SerializeField] Transform m_paintMinigamePartsPlace2;
    [SerializeField] Transform m_partsPlayPosition;

    [SerializeField] PaintMinigamePart m_paintMinigamePrefab;
    /// <summary>
    /// Distance per second passed to Vector3.MoveTowards during the slide.
    /// </summary>
    public float m_movmentAnimationSpeed;

    [SerializeField] PaintMinigameTemplate[] m_paintMinigamesTemplates;
    [SerializeField] public Sprite[] m_partSprites;

    List<PaintMinigamePart> m_paintMinigameParts;

    public float m_lvlClearedDelay = 0.1f;

    /// <summary>
    /// The new grid starts this far along x from the play position. The old grid slides to the play
    /// position shifted by the end offset.
    /// </summary>
    const float c_partsStartPreAnimationOffset = 600.0f;
    const float c_partsEndPostAnimationOffset = -600.0f;

    /// <summary>
    /// Grid spacing between neighbouring parts in world units.
    /// </summary>
    const float c_paintPartWidth = 60;
    const float c_paintPartHeight = 60;

    int m_currentLvl;

    /// <summary>
    /// m_Width and m_Height set the grid size. The sprite-2 counts form an inclusive random range.
    /// A template is eligible from minimumLevelAvabile up to maxLevelAvabile.
    /// </summary>
    [System.Serializable]
    public struct PaintMinigameTemplate
    {
        public bool m_canFlip;
        public int m_Width;
        public int m_Height;
        public int m_minNrOfElementsWithSprite2;
        public int m_maxNrOfElementsWithSprite2;
        [Header("0 or less means all Levels")]
        public int minimumLevelAvabile;
        public int maxLevelAvabile;
    }


    public override void Initialize(Workplace workplace)
    {
        gameObject.SetActive(true);
        // The reward screen stays hidden until a game ends.
        m_minigameRewardScreen.gameObject.SetActive(false);

        m_minigameHud.Initialize(m_maxTimeOfGame, m_pointsForDoubleRabbitBonus);
        // Levels start at 1, so the score (level - 1) counts the levels cleared; a new game starts
        // from no points.
        m_currentLvl = 1;
        m_points = 0;
        // The first grid is placed directly at the play position without a slide.
        GenerateLevel(true);

        m_timer = 0;

        // Level 1 uses the second container, so the first stays hidden until OnLevelCleared
        // reactivates it for level 2.
        m_paintMinigamePartsPlace.gameObject.SetActive(false);

        base.Initialize(workplace);
    }

    public void OnStartMinigame()
    {

    }

    public void OnAnyPartPressed()
    {
        // The clock starts with the first press, not when the window opens.
        if (!m_timeRunning)
            m_timeRunning = true;

        // Counts parts showing Sprite1. Example: with 9 parts, a count of 0 or 9 means every part
        // matches.
        int passedParts = 0;
        for (int i = 0; i < m_paintMinigameParts.Count; i++)
        {
            if (m_paintMinigameParts[i].GetCurrentSprite == PaintMinigamePart.CurretnSprite.Sprite1)
                passedParts++;
        }

        if (passedParts == 0 || passedParts == m_paintMinigameParts.Count)
        {
            OnLevelCleared();
        }
    }

    void OnLevelCleared()
    {
        m_paintMinigamePartsPlace.gameObject.SetActive(true);

        // Example: clearing level 1 moves to level 2 and scores 1 point.
        m_currentLvl++;
        m_points = m_currentLvl -1;

        if (m_soundProducedItem != SharedSoundsManager.ESounds.None)
            SharedSoundsManager.Singleton.PlaySound(m_soundProducedItem);

        m_minigameHud.SetPointsVisual(m_points);

        // The old parts must be told to destroy themselves before GenerateLevel replaces the list
        // that holds them.
        ClearOldPartsWithDelay();
        GenerateLevel();
    }

    void ClearOldPartsWithDelay()
    {
        for (int i = 0; i < m_paintMinigameParts.Count; i++)
        {
            m_paintMinigameParts[i].DestoySelfWithDelay();
        }
    }

    void GenerateLevel(bool noAnimation = false)
    {
        // Eligible means the minimum is at most the level, and the maximum is at least the level
        // or is 0 or less. Example at level 3: min 2 / max 0 qualifies, but min 1 / max 2 does
        // not. At least one template must qualify for the random pick.
        List<int> availableTemplates = new List<int>();
        for (int i = 0; i < m_paintMinigamesTemplates.Length; i++)
        {
            if (m_paintMinigamesTemplates[i].minimumLevelAvabile <= m_currentLvl)
            {
                if (m_paintMinigamesTemplates[i].maxLevelAvabile >= m_currentLvl || m_paintMinigamesTemplates[i].maxLevelAvabile <= 0)
                {
                    availableTemplates.Add(i);
                }
            }


        }

        int treesTemplateNr = availableTemplates[UnityEngine.Random.Range(0, availableTemplates.Count)];
        GenerateParts(treesTemplateNr, noAnimation);
        PaintPartsInColorTo2(treesTemplateNr);

        if (!noAnimation)
        {
            StartCoroutine(NewLevelStartAnimation());
        }
    }

    void GenerateParts(int templateNR, bool noAnimation = false)
    {
        // The container follows the level's parity. Even levels use the first container, odd
        // levels the second.
        Transform placeForParts = GetCurrentPlaceForParts();

        placeForParts.position = m_partsPlayPosition.position;
        // Translate moves along the container's own x axis. Without animation, the other container
        // is pushed aside instead so it does not overlap the play position.
        if (!noAnimation)
        {
            placeForParts.Translate(c_partsStartPreAnimationOffset, 0, 0);
        }
        else
        {
            GetNotCurrentPlaceForParts().Translate(c_partsStartPreAnimationOffset, 0, 0);
        }

        int m_totalParts = m_paintMinigamesTemplates[templateNR].m_Height * m_paintMinigamesTemplates[templateNR].m_Width;
        m_paintMinigameParts = new List<PaintMinigamePart>();

        bool isFlipped = false;
        if (m_paintMinigamesTemplates[templateNR].m_canFlip)
        {
            // Random.Range(0, 100) returns 0 to 99, so the flip chance is 51 in 100.
            isFlipped = UnityEngine.Random.Range(0, 100) <= 50; // CHANCE for flip  
        }


        int gridWidth = m_paintMinigamesTemplates[templateNR].m_Width;
        int gridHeight = m_paintMinigamesTemplates[templateNR].m_Height;
        // A flipped grid swaps rows and columns; the part count stays the same.
        if (isFlipped)
        {
            gridWidth = m_paintMinigamesTemplates[templateNR].m_Height;
            gridHeight = m_paintMinigamesTemplates[templateNR].m_Width;
        }


        // Columns run leftwards from startX and rows downwards from startY. Example, width 3:
        // columns sit at centre +90, +30 and −30. Part 4 falls in column 1, row 1.
        float startX = placeForParts.position.x + (((float)gridWidth / 2) * c_paintPartWidth);
        float startY = placeForParts.position.y + (((float)gridHeight / 2) * c_paintPartHeight);

        // The second index differs from the first. This needs at least two sprites, or the retry
        // loop never ends.
        int firstSpriteIndex = RandomizeNewSpriteIndex();
        int secondSpriteIndex = RandomizeNewSpriteIndex(firstSpriteIndex);

        for (int i = 0; i < m_totalParts; i++)
        {
            float x = startX - (i % gridWidth) * c_paintPartWidth;
            float y = startY - Mathf.FloorToInt(((float)i / gridWidth)) * c_paintPartHeight;

            // Parenting to the container makes each part move with the slide.
            PaintMinigamePart instantiatedPart = Instantiate(m_paintMinigamePrefab, placeForParts);
            instantiatedPart.transform.position = new Vector3(x, y, placeForParts.position.z);
            instantiatedPart.Initialize(this);
            // Every part starts on Sprite1. PaintPartsInColorTo2 then switches some of them.
            instantiatedPart.SetSprites(m_partSprites[firstSpriteIndex], m_partSprites[secondSpriteIndex], PaintMinigamePart.CurretnSprite.Sprite1);
            m_paintMinigameParts.Add(instantiatedPart);
        }
    }

    void PaintPartsInColorTo2(int templateNR)
    {
        // The +1 makes the maximum inclusive; min 2 / max 4 gives 2, 3 or 4.
        int amountSprites2 = UnityEngine.Random.Range(m_paintMinigamesTemplates[templateNR].m_minNrOfElementsWithSprite2, m_paintMinigamesTemplates[templateNR].m_maxNrOfElementsWithSprite2 + 1);
        // Picked indices are removed from the pool so no part switches twice. The count must not
        // exceed the number of parts.
        List<int> availableIndexes = Enumerable.Range(0, m_paintMinigameParts.Count).ToList();

        for (int i = 0; i < amountSprites2; i++)
        {
            int index = availableIndexes[UnityEngine.Random.Range(0, availableIndexes.Count)];
            m_paintMinigameParts[index].SetPartColorTo2();
            availableIndexes.Remove(index);
        }
    }

    IEnumerator NewLevelStartAnimation()
    {
        yield return new WaitForSeconds(m_lvlClearedDelay);

        Transform currentPlaceForParts = GetCurrentPlaceForParts();
        Transform notCurrentPlaceForParts = GetNotCurrentPlaceForParts();

        Vector3 endPosition = m_partsPlayPosition.position;
        endPosition.x += c_partsEndPostAnimationOffset;

        // Both containers move by the same step each frame until the new one reaches the play
        // position's x.
        while (currentPlaceForParts.position.x > m_partsPlayPosition.position.x)
        {
            float step = m_movmentAnimationSpeed * Time.deltaTime;
            currentPlaceForParts.position = Vector3.MoveTowards(currentPlaceForParts.position, m_partsPlayPosition.position, step);
            notCurrentPlaceForParts.position = Vector3.MoveTowards(notCurrentPlaceForParts.position, endPosition, step);

            yield return null;
        }

        // Snaps to the exact position after the last step.
        currentPlaceForParts.position = m_partsPlayPosition.position;
    }

    Transform GetCurrentPlaceForParts()
    {
        int switchNr = m_currentLvl % 2;
        if (switchNr == 0)
        {
            return m_paintMinigamePartsPlace;
        }
        else
        {
            return m_paintMinigamePartsPlace2;
        }
    }

    Transform GetNotCurrentPlaceForParts()
    {
        int switchNr = m_currentLvl % 2;
        if (switchNr == 0)
        {
            return m_paintMinigamePartsPlace2;
        }
        else
        {
            return m_paintMinigamePartsPlace;
        }
    }

    /// <summary>
    /// The default of -1 matches no real index, so any sprite is accepted.
    /// </summary>
    int RandomizeNewSpriteIndex(int otherSpriteIndex = -1)
    {
        int nextSprite = -1;
        do
        {
            nextSprite = UnityEngine.Random.Range(0, m_partSprites.Length);
        }
        while (nextSprite == otherSpriteIndex);

        return nextSprite;
    }

    public override void OnCloseMinigameClicked()
    {
        for (int i = 0; i < m_paintMinigameParts.Count; i++)
        {
            // Parts destroyed after the delay compare equal to null through Unity's overloaded ==
            // operator, so they are skipped.
            if (m_paintMinigameParts[i] != null)
            {
                Destroy(m_paintMinigameParts[i].gameObject);
            }
        }

        base.OnCloseMinigameClicked();
    }
}
