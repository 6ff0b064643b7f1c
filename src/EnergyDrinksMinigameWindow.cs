using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the energy drink minigame. A queue of fruit elements sits on fixed belt positions, and the
/// player must press the button whose index matches the type of the front element, index 0. A
/// correct press adds the fruit to the current bottle, animates the fill, sends the front element
/// into the bottle, shifts the rest forward and spawns a random fruit in the last slot. A wrong
/// press locks all buttons, destroys the front element, and after a delay unlocks the buttons and
/// shifts the queue. Each filled bottle scores a point, takes its size from m_fruitsToFillBottle
/// and is replaced by a new bottle.
/// </summary>
public class EnergyDrinksMinigameWindow : MinigameWindow
{

    [Header("Minigame setup")]
    [SerializeField]
    private EnergyDrinksMinigameElement m_energydDrinksElementPrefab;
    [SerializeField]
    private EnergyDrinkMinigameBottle m_energyDrinkBottlePrefab;
    [SerializeField]
    private Transform m_energyDrinkMinigameElementsParent;
    [SerializeField]
    private Transform m_placeforEnergyDrinkBottle;
    [SerializeField]
    private Animator m_beltAnimator;
    /// <summary>
    /// Fruits needed per bottle, indexed by points scored. After the last entry that last value
    /// repeats. It needs at least one entry, because Initialize reads index 0.
    /// </summary>
    public int[] m_fruitsToFillBottle;

    [Header("Element Positioning")]
    [SerializeField]
    private Transform m_energyDrinksMinigameFinalPosition;
    [SerializeField]
    private Transform[] m_energyDrinksMinigamePositions;
    /// <summary>
    /// A sprite's index is its element's type ID and must match the index of the button that
    /// accepts it.
    /// </summary>
    [SerializeField]
    private Sprite[] m_energyDrinksElementsSpriteTypes;
    [SerializeField]
    private EnergyDrinksMinigameButton[] m_energyDrinksElementsButtons;

    [Header("Animation")]
    [SerializeField]
    private float m_animationSpeed = 1000;
    [SerializeField]
    private float m_timeOfButtonsNotInteractableAfterError = 0.5f;

    /// <summary>
    /// Position in the list is position on the belt: element i sits at
    /// m_energyDrinksMinigamePositions[i], and only element 0 is checked.
    /// </summary>
    private List <EnergyDrinksMinigameElement> m_energyDrinksElements;
    private int m_fruitsInBottle;
    private int m_currentfruitsToFillBottle;
    private EnergyDrinkMinigameBottle m_energyDrinkBottle;

    public override void Initialize(Workplace workplace)
    {
        // The belt stays still until an element starts moving.
        m_beltAnimator.speed = 0f;

        gameObject.SetActive(true);
        m_minigameRewardScreen.gameObject.SetActive(false);

        m_points = 0;
        m_fruitsInBottle = 0;
        m_currentfruitsToFillBottle = m_fruitsToFillBottle[0];
        SpawnEmptyBottle();
        m_minigameHud.Initialize(m_maxTimeOfGame, m_pointsForDoubleRabbitBonus);

        // Each button gets its array index as its type ID, so button i accepts sprite type i.
        for (int i = 0; i < m_energyDrinksElementsButtons.Length; i++)
        {
            m_energyDrinksElementsButtons[i].Instantiate(i, this);
        }

        m_energyDrinksElements = new List<EnergyDrinksMinigameElement>(); ;
        // Fills every belt slot, so the list length equals the number of positions.
        for (int i = 0; i < m_energyDrinksMinigamePositions.Length; i++)
        {
            CreateEnergyDrinksElement(i);
        }

        base.Initialize(workplace);
    }

    void CreateEnergyDrinksElement(int id = -1)
    {
        // The default of -1 means the last slot, which is where new fruit appears after a shift.
        if (id < 0)
        {
            id = m_energyDrinksMinigamePositions.Length - 1;
        }

        // Integer Random.Range excludes its upper bound, so type runs from 0 to the sprite count
        // minus 1.
        var type = Random.Range(0, m_energyDrinksElementsSpriteTypes.Length);
        var instElement = Instantiate(m_energydDrinksElementPrefab, m_energyDrinkMinigameElementsParent);
        instElement.transform.position = m_energyDrinksMinigamePositions[id].position;

        instElement.Initialize(m_energyDrinksElementsSpriteTypes[type], type, this);

        m_energyDrinksElements.Add(instElement);
    }

    public bool OnEnergyDrinkMinigameButtonPressed(int ID)
    {
        // The first press of a game starts the timer.
        if (!m_timeRunning)
        {
            m_timeRunning = true;
        }

        if (ID == m_energyDrinksElements [0].GetTypeID)
        {
            m_fruitsInBottle++;
            // For a 3-fruit bottle, the first two presses fill to 1/3 and 2/3. The third gives 1.0
            // and sets the full flag, and that flag sends the bottle away.
            if (m_currentfruitsToFillBottle <= m_fruitsInBottle)
            {
                // The full bottle animates and leaves on its own. BottleFilled replaces
                // m_energyDrinkBottle at once, so the next press goes to the new bottle.
                m_energyDrinkBottle.FillBottle((float)m_fruitsInBottle / (float)m_currentfruitsToFillBottle, true);
                BottleFilled();
            }
            else
            {
                m_energyDrinkBottle.FillBottle((float)m_fruitsInBottle / (float)m_currentfruitsToFillBottle);
            }
            
            MoveElements(true);
            return true;
        }
        else
        {
            // Returning false makes the pressed button show its fail mark.
            StartCoroutine(WrongButtonPressed());
        }
        return false;
    }

    private void BottleFilled()
    {
        m_fruitsInBottle = 0;
        m_points++;
        if (m_soundProducedItem != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundProducedItem);
        }
        m_minigameHud.SetPointsVisual(m_points);
        // With sizes {3, 4, 5}: after 1 point a bottle needs 4 fruits, after 2 points it needs 5,
        // and from 3 points on it stays at 5.
        if (m_points < m_fruitsToFillBottle.Length)
        {
            m_currentfruitsToFillBottle = m_fruitsToFillBottle[m_points];
        }
        else
        {
            m_currentfruitsToFillBottle = m_fruitsToFillBottle[m_fruitsToFillBottle.Length -1];
        }
        SpawnEmptyBottle();
    }

    private IEnumerator WrongButtonPressed()
    {
        for (int i = 0; i < m_energyDrinksElementsButtons.Length; i++)
        {
            m_energyDrinksElementsButtons[i].SetButtonIneractable(false);
        }
        // The fail effect lasts exactly as long as the buttons stay locked. The element leaves the
        // list at once, so the next front element is the one checked.
        m_energyDrinksElements[0].DestroyElementAfterItDidntFit(m_timeOfButtonsNotInteractableAfterError);
        m_energyDrinksElements.RemoveAt(0);
        yield return new WaitForSeconds(m_timeOfButtonsNotInteractableAfterError);
        for (int i = 0; i < m_energyDrinksElementsButtons.Length; i++)
        {
            m_energyDrinksElementsButtons[i].SetButtonIneractable(true);
        }
        // The front element is already gone, so nothing goes into the bottle. The others shift
        // forward and one new fruit is added, which keeps the list length equal to the slot count.
        MoveElements(false);
    }

    void MoveElements(bool lastElementFit)
    {
        if (lastElementFit)
        {
            m_energyDrinksElements[0].MoveElementToBottle(m_energyDrinksMinigameFinalPosition.position, m_animationSpeed);
            // Removing the element before the shift lets every remaining element move up one slot.
            m_energyDrinksElements.RemoveAt(0);
        }
        for (int i = 0; i < m_energyDrinksElements.Count; i++)
        {
            // Element i moves to slot i, one slot ahead of where it was.
            m_energyDrinksElements[i].MoveElement(m_energyDrinksMinigamePositions[i].position, m_animationSpeed);
        }
        CreateEnergyDrinksElement();
    }

    private void SpawnEmptyBottle()
    {
        m_energyDrinkBottle = Instantiate(m_energyDrinkBottlePrefab, m_placeforEnergyDrinkBottle);
        m_energyDrinkBottle.transform.position = m_placeforEnergyDrinkBottle.position;
        m_energyDrinkBottle.Initialize();
        // Becoming the first sibling draws the new bottle behind the other children of the bottle
        // place, such as a bottle that is still leaving.
        m_energyDrinkBottle.transform.SetAsFirstSibling();
    }

    public override void OnCloseMinigameClicked()
    {
        // Only the current bottle is destroyed here. Bottles that are leaving destroy themselves.
        Destroy(m_energyDrinkBottle.gameObject);
        for (int i = 0; i < m_energyDrinksElements.Count; i++)
        {
            Destroy(m_energyDrinksElements[i].gameObject);
        }
        base.OnCloseMinigameClicked();
    }

    /// <summary>
    /// True stops the belt animator and false runs it at normal speed. Elements call this when they
    /// start and end a move.
    /// </summary>
    public void FreezeAndUnfreezeBeltAnimation(bool freeze)
    {
        if (freeze)
        {
            m_beltAnimator.speed = 0f;
        } else
        {
            m_beltAnimator.speed = 1f;
        }
    }
}
