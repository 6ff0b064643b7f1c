using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Minigame, fit new shape to old.
public class FitShapesMinigameWidnow : MinigameWindow
{
    // Animation for parts starting offset, usualy width of camera;
    private const float c_partsStartPreAnimationOffset = 600f;
    private const float c_partsEndPostAnimationOffset = -600f;
    private const float c_partsEndPostFailAnimationOffset = -600f;

    // Prefabs, just one
    [SerializeField] private FitShapePart m_fitShapepartPrefab;
    [SerializeField] private FitShapeMinigamePartToFit m_partToFit;

    // Parts Parent
    [SerializeField] private Transform m_fitShapePartsParent;
    [SerializeField] private Transform m_fitShapePartsParent2;
    [SerializeField] private Transform m_partsPlayPosition;

    // Array of all parts that can be in minigame, needs to be assigned in inspector
    [SerializeField] private ShapesOfParts[] m_Shapes;
    [SerializeField] private Transform[] m_placeForShape;

    // Generating data, 
    public float m_movmentAnimationSpeed;
    public float m_lvlClearedDelay = 0.2f;
    public float m_lvlFailedDelay = 1f;
    public int m_maxlevelsWithPrePlaced2Elements = 1;
    public int m_maxlevelsWithPrePlaced1Element = 2;

    private List<FitShapePart> m_fitShapeParts;
    private int m_nrOfShapesFilled;
    private int[] m_shapesOrderInLevel;
    private int m_currentShapeNrInLevel;
    private int m_currentLvl;
    private Coroutine m_animationCoroutine;

    // Init
    public override void Initialize(Workplace workplace)
    {
        gameObject.SetActive(true);
        m_minigameRewardScreen.gameObject.SetActive(false);
        // Gneerate shapesOrder in Level
        m_shapesOrderInLevel = Enumerable.Range(0, m_placeForShape.Length).ToArray();

        m_currentLvl = 1;
        m_timer = 0;
        m_points = 0;
        m_minigameHud.Initialize(m_maxTimeOfGame, m_pointsForDoubleRabbitBonus);

        // First level is built without animation because the window itself is still scaling in.
        GenerateLevel(true, true);

        // Hidden so the parent not used by level 1 stays out of view until a second level exists;
        // OnLevelCleared shows it again.
        m_fitShapePartsParent.gameObject.SetActive(false);


        // Base Call
        base.Initialize(workplace);
    }

    /// <summary>
    /// Also called with false on a wrong tap, which still advances to a new level but gives no
    /// point.
    /// </summary>
    private void OnLevelCleared(bool cleared = true)
    {
        m_fitShapePartsParent.gameObject.SetActive(true);
        // Clear old
        ClearOldLevel();
        if (cleared)
        {
            m_points++;
            // Sound
            if ((m_soundProducedItem != SharedSoundsManager.ESounds.None))
            {
                SharedSoundsManager.Singleton.PlaySound(m_soundProducedItem, 0, false);
            }
        }
        m_minigameHud.SetPointsVisual(m_points);
        // Incrementing the level flips which of the two parents is current, so the old parts stay
        // in the other parent while it slides away.
        m_currentLvl++;
        // Generate new
        GenerateLevel(cleared);
    }

    // Level Generation
    private void GenerateLevel(bool lvlCleared = true, bool noAnimation = false)
    {
        // Sprite pairs are drawn without replacement, so m_Shapes must hold at least as many
        // entries as m_placeForShape or the draw throws.
        List<int> l_avalibleShapes = Enumerable.Range(0, m_Shapes.Length).ToList();
        m_nrOfShapesFilled = 0;
        m_currentShapeNrInLevel = 0;
        m_fitShapeParts = new List<FitShapePart>();

        GetCurrentShapePartsParent().position = m_partsPlayPosition.position;
        // Randomly Select Shapes for the level, assigning it to a place on shape
        for (int i = 0; i < m_placeForShape.Length; i++)
        {
            FitShapePart l_fitShape = Instantiate(m_fitShapepartPrefab, GetCurrentShapePartsParent());
            l_fitShape.transform.position = m_placeForShape[i].position;
            // Example: with four shapes and three places, three distinct shapes are picked and one
            // is left unused.
            int l_remove = l_avalibleShapes[UnityEngine.Random.Range(0, l_avalibleShapes.Count)];
            l_fitShape.Initialize(m_Shapes[l_remove], i, this);
            l_avalibleShapes.Remove(l_remove);
            m_fitShapeParts.Add(l_fitShape);
        }

        if (!noAnimation)
        {
            // The new level starts offscreen to the right and NewLevelStartAnimation slides it
            // back to the play position.
            GetCurrentShapePartsParent().Translate(c_partsStartPreAnimationOffset, 0, 0);
        }
        else
        {
            GetCurrentShapePartsParent().position = m_partsPlayPosition.position;
            GetNotCurrentShapePartsParent().Translate(c_partsStartPreAnimationOffset, 0, 0);
        }

        // Randomly Generate Shape Order in Level
        RandomizeShapesOrderInLevel();
        // Level 1 (with defaults 1 and 2) gets two parts pre-placed, level 2 one, later levels
        // none.
        if (m_currentLvl <= m_maxlevelsWithPrePlaced1Element)
        {
            if (m_currentLvl <= m_maxlevelsWithPrePlaced2Elements)
            {
                // Place First
                PlacePartToFitShape();
            }
            // Place Second :)
            PlacePartToFitShape();
        }

        // Pre-placing above runs before this coroutine starts, so m_animationCoroutine is still
        // null and the auto presses are accepted.
        if (!noAnimation)
        {
            // Start animation
            m_animationCoroutine = StartCoroutine(NewLevelStartAnimation(lvlCleared));
        }
    }
    // DestroyOldObjects
    private void ClearOldLevel()
    {
        for (int i = 0; i < m_fitShapeParts.Count; i++)
        {
            m_fitShapeParts[i].DestoySelfWithDelay();
        }
    }

    private void RandomizeShapesOrderInLevel()
    {
        // Copy both arrays from generation, ther are used as pool, when pulled from, removed, unti array is empty
        List<int> l_avalibleCoords = new List<int>();
        l_avalibleCoords.AddRange(m_shapesOrderInLevel);
        // Linear through all spots in level gen
        for (int i = 0; i < m_shapesOrderInLevel.Length; i++)
        {
            // Get random from avaliable shapeNr
            int l_fillChosen = l_avalibleCoords[UnityEngine.Random.Range(0, l_avalibleCoords.Count)];
            // Set it
            m_shapesOrderInLevel[i] = l_fillChosen;
            // Remove, so duplicates are not present
            l_avalibleCoords.Remove(l_fillChosen);
        }
    }

    private void PlacePartToFitShape()
    {
        // Get Shape part by index, shap part contains information about emptyShape and full shape.
        // Check if partIndex is equal to current shape needed;
        m_fitShapeParts[m_shapesOrderInLevel[m_currentShapeNrInLevel]].OnShapePressed(true);
    }

    private IEnumerator NewLevelStartAnimation(bool lvlCleared = true)
    {
        if (lvlCleared)
        {
            yield return new WaitForSeconds(m_lvlClearedDelay);
        }
        else
        {
            yield return new WaitForSeconds(m_lvlFailedDelay);
        }

        // The next target is shown only after the delay, so the player cannot see it while the old
        // level leaves.
        PlaceNextShapeToFit(false);

        Transform l_shapePartsToAnimatedParent = GetCurrentShapePartsParent();
        Transform l_shapePartsToDestroyParent = GetNotCurrentShapePartsParent();

        Vector3 l_endPosition = m_partsPlayPosition.position;
        // Go towards left (positive is right)
        if (lvlCleared)
        {
            l_endPosition.x += c_partsEndPostAnimationOffset;
        }
        else
        {
            // On failure the old parts drop downward instead of leaving to the left.
            l_endPosition.y += c_partsEndPostFailAnimationOffset;
        }

        // Ends on x alone; the outgoing parent may not reach l_endPosition, which is fine since
        // its parts destroy themselves after one second.
        while (l_shapePartsToAnimatedParent.position.x > m_partsPlayPosition.position.x)
        {
            float l_step = m_movmentAnimationSpeed * Time.deltaTime;
            l_shapePartsToAnimatedParent.position = Vector3.MoveTowards(l_shapePartsToAnimatedParent.position, m_partsPlayPosition.position, l_step);
            l_shapePartsToDestroyParent.position = Vector3.MoveTowards(l_shapePartsToDestroyParent.position, l_endPosition, l_step);
            yield return null;
        }
        l_shapePartsToAnimatedParent.position = m_partsPlayPosition.position;
        // Clearing this reopens input, since OnShapePressed rejects every press while an animation
        // runs.
        m_animationCoroutine = null;
    }

    private void PlaceNextShapeToFit(bool noAnimation = false)
    {
        // Place image
        m_partToFit.ShowNewPartToFit(m_fitShapeParts[m_shapesOrderInLevel[m_currentShapeNrInLevel]].GetFilledShape, noAnimation);
    }

    /// <summary>
    /// True while a new level slides in; parts ignore taps until it is in place.
    /// </summary>
    public bool IsLevelAnimating
    {
        get { return m_animationCoroutine != null; }
    }

    // Returns succes or failure
    public bool OnShapePressed(int partIndex, bool noAnimation = false)
    {
        // If not started time turn it on.
        if (!m_timeRunning)
        {
            m_timeRunning = true;
        }

        // Parts ignore taps during the slide-in (FitShapePart), so none is rejected here.
        if (m_animationCoroutine != null)
        {
            return false;
        }

        // Get Shape part by index, shap part contains information about emptyShape and full shape.
        // Check if partIndex is equal to current shape needed;
        if (partIndex == m_shapesOrderInLevel[m_currentShapeNrInLevel])
        {
            m_currentShapeNrInLevel++;
            // Reaching the length means every place was filled in the shuffled order.
            if (m_currentShapeNrInLevel >= m_shapesOrderInLevel.Length)
            {
                // Level Complete
                OnLevelCleared();
            }
            else
            {
                PlaceNextShapeToFit(noAnimation);
            }

            return true;
        }
        else
        {
            // Wrong level, level cleared false;
            OnLevelCleared(false);
            return false;
        }
    }

    Transform GetCurrentShapePartsParent()
    {
        // Odd levels use the second parent, even levels the first; the two alternate each level.
        int l_mod = (m_currentLvl % 2);
        if (l_mod == 0)
        {
            return m_fitShapePartsParent;
        }
        else
        {
            return m_fitShapePartsParent2;
        }
    }

    Transform GetNotCurrentShapePartsParent()
    {
        int l_mod = (m_currentLvl % 2);
        if (l_mod == 0)
        {
            return m_fitShapePartsParent2;
        }
        else
        {
            return m_fitShapePartsParent;
        }
    }
    // close minigame
    public override void OnCloseMinigameClicked()
    {
        // Clear old
        for (int i = 0; i < m_fitShapeParts.Count; i++)
        {
            // Destroyed at once rather than with delay because the window closes now; parts of the
            // previous level that are already leaving are not in this list.
            Destroy(m_fitShapeParts[i].gameObject);
        }
        base.OnCloseMinigameClicked();
    }
    
    [System.Serializable]
    public struct ShapesOfParts
    {
        public Sprite m_emptyShape;
        public Sprite m_shape;
    }
}
