/*
 * Runs the residential decoration minigame on a tower floor in two phases: painting, then pressing
 * buttons placed over hidden furniture. OnDecorateButton enables the paint texture, and Update
 * watches its filled amount and shows a swipe hint when the player is idle. Past the threshold,
 * EndPaintingPhase generates the interior and creates one button per large element plus one
 * ceiling button. Each press reaches MinigameButtonPushed, and after the last press XP is granted
 * and the residential floor is built. A saved seed lets SetFloorBackground and SetFloorVisual
 * replay the same random sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorateResidentialMinigameFloor : TowerFloor
{
    /// <summary>
    /// A value of -1 means no seed has been loaded yet. InitializeFloor builds the background only
    /// while the seed is negative.
    /// </summary>
    protected int m_floorVisualSeed = -1;
    protected FloorInteriorLayout m_floorVisual;

    public int m_xPForMinigame = 1;
    protected int m_buttonPressedCount;
    /// <summary>
    /// This is the number of buttons SetUpInteriorButtons creates. Pressing this many buttons ends
    /// the minigame.
    /// </summary>
    protected int m_buttonToPressNumber;

    public Transform m_placeForVisual;
    public Transform m_roomInfoBase;
    public Transform m_ceilingButtonPos;

    public PaintableTexture m_paintableTexture;
    public DecorateResidentialMinigameButton m_interiorButtonPrefab;

    protected bool m_randomizeVisual;

    protected List<Transform> m_interiorElementsWithButtons;

    [SerializeField]
    protected Transform m_swipeMovmentHintPrefab;

    [SerializeField]
    protected float m_timeOfHintsReturnWhenNoAction = 6.0f;

    [SerializeField]
    protected float m_partOfFloorPaintedNeededToEndPaintingPhase = 0.9f;

    protected float m_timeSwipeMovmentHintDisabled;
    /// <summary>
    /// Holds the time of the last button press. It starts at 0, so the first idle wait is measured
    /// from the start of play.
    /// </summary>
    protected float m_timeSincePushHintDisabled;

    [SerializeField]
    protected Transform m_decorateButtonObjectTransfrom;
    protected bool m_decorationStarted;

    protected List<DecorateResidentialMinigameButton> m_interiorDecorationButtons;

    [SerializeField]
    protected DecorateResidentialMinigameButtonPusherHint m_decorateButtonPusherHintPrefab;
    protected DecorateResidentialMinigameButtonPusherHint m_decorateButtonPusherHint;

    protected virtual void Start()
    {
        m_interiorDecorationButtons = new List<DecorateResidentialMinigameButton>();

        m_swipeMovmentHintPrefab.gameObject.SetActive(false);

        m_decorateButtonPusherHint = Instantiate(m_decorateButtonPusherHintPrefab, transform);
        m_decorateButtonPusherHint.transform.localPosition = Vector3.zero;
        m_decorateButtonPusherHint.Initialize(this);
    }

    protected virtual void Update()
    {
        if (m_decorationStarted && m_paintableTexture != null)
        {
            UpdateWhenPaintingFloor();
        }
        // The button hint turns on only after EndPaintingPhase has set m_paintableTexture to null.
        // With the default 6 seconds, a press at Time.time 10 brings the hint back after 16.
        if (m_paintableTexture == null && m_timeOfHintsReturnWhenNoAction < Time.time - m_timeSincePushHintDisabled)
        {
            m_decorateButtonPusherHint.HintActive = true;
        }
    }

    protected void UpdateWhenPaintingFloor()
    {
        // A difference from the amount at the last finger-up means the painted area has changed.
        // In that case the swipe hint hides and its idle timer restarts.
        if (m_paintableTexture.FilledAmountOnLastFingerUp != m_paintableTexture.FilledAmount)
        {
            m_swipeMovmentHintPrefab.gameObject.SetActive(false);
            m_timeSwipeMovmentHintDisabled = Time.time;
        }
        else
        {
            if (m_timeOfHintsReturnWhenNoAction < Time.time - m_timeSwipeMovmentHintDisabled)
            {
                m_swipeMovmentHintPrefab.gameObject.SetActive(true);
            }
        }

        // The check uses the amount recorded at the last finger-up. With the default 0.9, an
        // amount of 0.92 ends the phase but exactly 0.9 does not.
        if (m_paintableTexture.FilledAmountOnLastFingerUp > m_partOfFloorPaintedNeededToEndPaintingPhase)
        {
            EndPaintingPhase();
        }
    }

    protected virtual void EndPaintingPhase()
    {
        Destroy(m_paintableTexture.gameObject);
        // Setting the reference to null stops the painting checks in Update and starts the
        // button-hint timer.
        m_paintableTexture = null;

        // The interior must be generated first. Generation replaces the placeholder elements, and
        // the buttons are then placed on those replacements.
        SetFloorVisual();
        SetUpInteriorButtons();
        Destroy(m_swipeMovmentHintPrefab.gameObject);
    }

    public override void InitializeFloor(int floorID, FloorTypes floorType, int floorlvl, TowerFloorHolder floorHolder)
    {
        base.InitializeFloor(floorID, floorType, floorlvl, floorHolder);

        m_randomizeVisual = FloorDataManager.Singleton.GetFloorData(floorType).m_randomVisualization;

        if (m_randomizeVisual)
        {
            if (m_floorVisualSeed < 0)
                SetFloorBackground();
        }
    }

    protected virtual void SetFloorBackground()
    {
        m_floorVisualSeed = GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "Seed", -1);

        if (m_floorVisualSeed < 0)
        {
            // Random.Range with int bounds excludes the maximum, so the seed falls between 0 and
            // 2147483646. It is saved at once so later sessions reuse it.
            m_floorVisualSeed = Random.Range(0, 2147483647);

            GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "Seed", m_floorVisualSeed);
            GameSaveManager.Singleton.Resave();
        }

        System.Random rand = new System.Random(m_floorVisualSeed);
        // The first draw picks the layout, and the rest of the sequence drives the background
        // choices.
        Transform interior = Instantiate(FloorVisualElementsManager.Singleton.GetFloorLayout(rand.Next()), m_placeForVisual, false);
        interior.localPosition = Vector3.zero;

        m_floorVisual = interior.GetComponent<FloorInteriorLayout>();
        m_floorVisual.LoadBackgroundForMinigame(rand, m_roomInfoBase);
    }

    protected virtual void SetFloorVisual()
    {
        System.Random rand = new System.Random(m_floorVisualSeed);
        // Discarding the first draw lines the sequence up with SetFloorBackground. As a result,
        // GenerateFloorInterrior's background, door and right-wall draws get the same values that
        // LoadBackgroundForMinigame got.
        rand.Next(); // for generation of layout.
        m_floorVisual.GenerateFloorInterrior(m_floorLvl, rand, m_roomInfoBase);
    }

    public void SetUpInteriorButtons()
    {
        m_interiorElementsWithButtons = m_floorVisual.GetLargeElementsForButtonsForDecorationMinigame();

        m_buttonToPressNumber = 0;

        foreach (Transform item in m_interiorElementsWithButtons)
        {
            DecorateResidentialMinigameButton instance = Instantiate(m_interiorButtonPrefab, m_placeForVisual);

            instance.gameObject.transform.position = item.position;
            // Button IDs are the list index at creation: 0, 1, 2 and so on, with the ceiling
            // button last.
            instance.Initialize(item, this, m_interiorDecorationButtons.Count);

            m_interiorDecorationButtons.Add(instance);

            m_buttonToPressNumber++;
        }

        //Celling button
        DecorateResidentialMinigameButton newInstanceCelling = Instantiate(m_interiorButtonPrefab, m_placeForVisual);

        newInstanceCelling.transform.position = m_ceilingButtonPos.position;

        // One ceiling button covers every ceiling and small wall element. For example, with five
        // large-element buttons, six presses in total are needed.
        newInstanceCelling.Initialize(m_floorVisual.GetElementsForCeilingButtonForDecorationMinigame(), this, m_interiorDecorationButtons.Count);

        m_interiorDecorationButtons.Add(newInstanceCelling);

        m_buttonToPressNumber++;
    }

    protected virtual void BuildFloorOnMinigameFinished()
    {
        m_floorHolder.BuildFloor(FloorTypes.ResidentialFloor);
    }



    public void MinigameButtonPushed(DecorateResidentialMinigameButton button)
    {
        m_timeSincePushHintDisabled = Time.time;
        m_decorateButtonPusherHint.HintActive = false;

        // Removing pressed buttons keeps GetRandomButtonPosition from pointing the hint at them.
        m_interiorDecorationButtons.Remove(button);

        m_buttonPressedCount++;

        if (m_buttonPressedCount >= m_buttonToPressNumber)
        {
            StartCoroutine(EndOfMinigame());
        }
    }

    protected IEnumerator EndOfMinigame()
    {
        ResourceManager.Singleton.AddResource(m_xPForMinigame, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Floor, "DecorateFloorMinigame", ResourceManager.AddMode.UpToLimt, true);
        ResourceManagerVisual.Singleton.VisualizeEarn(gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), ResourceManager.ResourcesTypes.XP, m_xPForMinigame, true);

        yield return new WaitForSeconds(0.5f);

        BuildFloorOnMinigameFinished();
    }

    public virtual void OnDecorateButton()
    {
        // This begins the painting phase. From here on, Update runs UpdateWhenPaintingFloor.
        m_swipeMovmentHintPrefab.gameObject.SetActive(true);
        m_decorateButtonObjectTransfrom.gameObject.SetActive(false);

        m_decorationStarted = true;
        m_paintableTexture.enabled = true;
    }

    public virtual Vector3 GetRandomButtonPosition()
    {
        if (m_interiorDecorationButtons.Count > 0)
        {
            int rand = Random.Range(0, m_interiorDecorationButtons.Count);

            return m_interiorDecorationButtons[rand].transform.position;
        }

        // Returning Vector3.zero signals that no buttons remain, and the pusher hint hides itself
        // on that value.
        return Vector3.zero;
    }
}
