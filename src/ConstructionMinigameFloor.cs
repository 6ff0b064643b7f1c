/*
 * The construction minigame floor. Horizontal finger swipes reported by FingerFollower add up to a
 * distance, and each time it passes a threshold a brick is spawned and stacked into a wall. After
 * m_numberOfBricks slots, EndOfMinigame awards XP, waits a second and asks the floor holder to
 * build the saved m_constructedFloorType. A swipe hint reappears after a spell with no spawn or
 * touch, unless the game is ending or the floor is being destroyed. DestroySelf delays destruction
 * by 1.5 seconds and meanwhile blocks spawning and saving.
 */
using UnityEngine;
using System.Collections;

public class ConstructionMinigameFloor : TowerFloor, FingerFollower_listner
{
    FloorTypes m_constructedFloorType;
    public ConstructionMinigameBrick m_brickPrefab;
    public Sprite[] m_bricksGraphics;
    public float m_brickSpeed;
    /// <summary>
    /// Counts brick slots, not bricks: CountNextBrickPosition can skip a slot, and skipped slots
    /// still count toward m_numberOfBricks.
    /// </summary>
    int m_brickIndex;
    const float m_brickStartingPositionY = 400;
    public Transform m_bricksMaskingParent;
    public int m_numberOfBricks;

    Coroutine m_endMinigameCoroutine;
    Coroutine m_destroyCoroutine;

    public int m_xPForMinigame = 1;

    public float m_brickWidth = 5f;
    public float m_brickHeight = 5f;
    public int m_numBricksPerRow = 3;
    public float m_unevenRowBrickOffset = 0.5f;

    public float m_movmentNeededForBrickToFall = 200f;
    float m_xMovment = 0;

    [SerializeField]
    FingerFollower m_fingerFol;

    [SerializeField]
    Transform m_swipeMovmentHintPrefab;
    [SerializeField]
    float m_timeOfSwipeMovmentHintReturnWhenNoAction = 5;
    float m_timeSwipeMovmentHintDisabled = 0;

    private void Start()
    {
        m_fingerFol.SetListner(this);
    }

    private void Update()
    {
        // Shows the hint once more than m_timeOfSwipeMovmentHintReturnWhenNoAction seconds have
        // passed since the last spawn or touch.
        if (m_destroyCoroutine == null && m_endMinigameCoroutine == null && m_timeOfSwipeMovmentHintReturnWhenNoAction < Time.time - m_timeSwipeMovmentHintDisabled)
        {
            m_swipeMovmentHintPrefab.gameObject.SetActive(true);
        }
    }

    public void SpawnBrick()
    {
        m_timeSwipeMovmentHintDisabled = Time.time;
        m_swipeMovmentHintPrefab.gameObject.SetActive(false);
        if (m_destroyCoroutine == null)
        {
            if (m_brickIndex < m_numberOfBricks)
            {
                ConstructionMinigameBrick b = Instantiate(m_brickPrefab, m_bricksMaskingParent);
                // CountNextBrickPosition may advance m_brickIndex before the increment below.
                b.SetBrickPositions(CountNextBrickPosition(), m_brickStartingPositionY);
                b.Speed = m_brickSpeed * Random.Range(0.9f, 1.1f);
                b.SetBrickGraphic(m_bricksGraphics[Random.Range(0, m_bricksGraphics.Length)]);
                m_brickIndex++;
            }
            // Starts at most once; after that further swipes spawn nothing and start nothing.
            if (m_endMinigameCoroutine == null && m_brickIndex >= m_numberOfBricks)
            {
                m_endMinigameCoroutine = StartCoroutine(EndOfMinigame());
            }
        }
    }

    Vector3 CountNextBrickPosition()
    {


        // Trace with 3 per row, width 5, offset 0.5: index 0 opens a two-row cycle and is skipped
        // to 1, giving x (3-1-1)*5-5 = 0, y 0; index 3 is in odd row 1, x 0-2.5-5 = -7.5, y 5;
        // index 6 is skipped to 7.
        bool isCurrRowEven = (m_brickIndex % (2 * m_numBricksPerRow) == 0);
        if (isCurrRowEven && m_unevenRowBrickOffset > 0)
        {
            m_brickIndex++;
        }

        float x;
        // Even rows fill right to left, odd rows left to right shifted by the offset, so joints
        // alternate between rows.
        if (Mathf.FloorToInt(m_brickIndex / m_numBricksPerRow) % 2 == 0)
        {
            x = PositionXForEvenBrickRows();
        }
        else
        {
            x = PositionXForUnevenBrickRows();
        }

        x -= m_brickWidth;

        float y = Mathf.FloorToInt(m_brickIndex / m_numBricksPerRow) * m_brickHeight;

        return new Vector3(x, y, transform.localPosition.z);
    }

    private float PositionXForEvenBrickRows()
    {
        return (m_numBricksPerRow - m_brickIndex % m_numBricksPerRow -1) * m_brickWidth;
    }

    private float PositionXForUnevenBrickRows()
    {
        return (m_brickIndex % (m_numBricksPerRow)) * m_brickWidth - m_unevenRowBrickOffset * m_brickWidth;
    }

    IEnumerator EndOfMinigame()
    {
        // XP is granted when the last slot is used, one second before the floor is built.
        ResourceManager.Singleton.AddResource(m_xPForMinigame, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Floor, "ConstrutionFloorMinigame");
        ResourceManagerVisual.Singleton.VisualizeEarn(gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), ResourceManager.ResourcesTypes.XP, m_xPForMinigame);


        yield return new WaitForSeconds(1f);
        BuildFloorOnMinigameFinished();
    }
    public void BuildFloorOnMinigameFinished()
    {
        m_floorHolder.DelayedBuildFloor(m_constructedFloorType);
    }

    public void SetConstructedFloorType(FloorTypes floorType)
    {
        m_constructedFloorType = floorType;
        // Saved at once so a reloaded minigame floor still builds the right type.
        GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_constructedFloorType", (int)m_constructedFloorType);
        GameSaveManager.Singleton.Resave();
    }

    public override void LoadFloor(int floorID)
    {
        base.LoadFloor(floorID);
        // Missing saves give -1 cast to FloorTypes.
        m_constructedFloorType = (FloorTypes)GameSaveManager.Singleton.GetInt(m_floorSavePrefix + "_constructedFloorType", -1);
    }

    public override void SaveFloor()
    {
        // A floor waiting to be destroyed no longer writes its state.
        if (m_destroyCoroutine == null)
        {
            base.SaveFloor();
            GameSaveManager.Singleton.SetInt(m_floorSavePrefix + "_constructedFloorType", (int)m_constructedFloorType);
            GameSaveManager.Singleton.Resave();
        }
    }

    public override void DestroySelf()
    {
        if (m_destroyCoroutine == null)
        {
            m_destroyCoroutine = StartCoroutine(DestroyCoroutine());
        }
    }

    IEnumerator DestroyCoroutine()
    {
        m_floorID = -1;
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }

    #region FingerMover

    public void OnFingerMoved(Vector2 moved_by, Vector2 curr_pos)
    {
        Camera cam = TowerSlider.Singleton.m_mainCamera;
        // The absolute horizontal pixel delta is scaled by 2 * orthographicSize / pixelWidth, so
        // both directions count; at size 5 and 1000 px wide, a 100 px swipe adds 1.
        m_xMovment += Mathf.Abs(2.0f * cam.orthographicSize * -moved_by.x / cam.pixelWidth);
        if (m_xMovment > m_movmentNeededForBrickToFall)
        {
            SpawnBrick();
            // Distance beyond the threshold is discarded rather than carried over.
            m_xMovment = 0;
        }
    }

    public void OnFingerDown(Vector2 position)
    {
        m_swipeMovmentHintPrefab.gameObject.SetActive(false);
        m_timeSwipeMovmentHintDisabled = Time.time;
    }

    public void OnFingerUp()
    {

    }

    #endregion

}
