/*
 * Moves the main camera rig across three buildings laid out on x (Residential 0, Commercial 520,
 * Rocket 1040) and up each one between the starting height and its roof. Finger drags from
 * FingerFollower move the rig directly, damped by m_offsetBlockCurve past the allowed edges. On
 * release it picks a building, starts a horizontal snap coroutine, and then either starts a
 * vertical return coroutine or lets Update play out an inertia glide. m_inputBlocked gates drag
 * handling and all of Update, and a finishing scroll coroutine clears it unless BlockCameraMovment
 * forced it. Entry animations zoom and scroll the rig down with input blocked, and listeners hear
 * each building change when its snap begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerSlider : FingerFollower {
    public float m_inertionSmoothTime = 1f;
    /// <summary>
    /// Update divides the glide's elapsed time by this value to get each frame's Lerp factor toward
    /// zero.
    /// </summary>
    public float m_inertionFactor = 10;       // higher = smaller curve length
    /// <summary>
    /// Set on each move event and reset to none on release.
    /// </summary>
    private SlideDirection m_direction;
    public Camera m_mainCamera;

    /// <summary>
    /// Recomputed in each unblocked Update as the current building's height plus m_verticalOffset;
    /// a glide is clamped to this y.
    /// </summary>
    Vector3 m_overRoofPosition;
    /// <summary>
    /// Captured in Awake. Its y is the bottom of the vertical range and the target of returns from
    /// below.
    /// </summary>
    Vector3 m_startingPosition;

    /// <summary>
    /// True after a release that starts a glide, so the next drag move calls FirstTouch to reset
    /// glide state and stop the snaps.
    /// </summary>
    bool m_firstTouch = true;

    float m_YlastVelocity;
    /// <summary>
    /// After a drag event it holds the world units just moved, until that is divided by deltaTime
    /// into units per second. During a glide Update treats it as the speed.
    /// </summary>
    float m_Yvelocity;

    float m_XLastVelocity;
    float m_Xvelocity;

    /// <summary>
    /// Exponential averages of per-second drag speed, 0.8 old plus 0.2 new. For example 0 and then
    /// 100 gives 20, and another 100 gives 36.
    /// </summary>
    float m_YAveargeVelocity;
    float m_XAveargeVelocity;
    /// <summary>
    /// Seconds the current glide has run; reset to zero whenever no glide is moving.
    /// </summary>
    float m_time;
    bool m_underInertia = false;
    bool m_buildingChangeBlocked = false;
    /// <summary>
    /// Orthographic size read in Awake; the entry zoom returns the camera to it.
    /// </summary>
    float m_mainCameraSize;

    public enum SlideDirection { none, vertical, horizontal };
    public enum SliderPlace { Commercial, Residential, Rocket };

    /// <summary>
    /// Sets both flags, so scroll coroutines that finish later leave input blocked; only
    /// UnBlockCameraMovment lifts it again.
    /// </summary>
    public void BlockCameraMovment() {
        m_inputBlocked = true;
        m_forceInputBlocket = true;
    }
    public void UnBlockCameraMovment() {
        m_inputBlocked = false; 
        m_forceInputBlocket = false;
    }

    public AnimationCurve m_returningCurve;
    public AnimationCurve m_offsetBlockCurve;    // y axis is multiplayer for speed, x axis is offset from default possition
    private SliderPlace m_currentPlace = SliderPlace.Commercial;

    /// <summary>
    /// Camera x of each building, left to right. CurrentBuildingXPos, CurrentBuilingXPosition and
    /// ScrollToBuildingCoroutine map places onto these values.
    /// </summary>
    private const float c_comercialBuildingCameraHorizontalPosition = 520.0f;
    private const float c_residentialBuildingCameraHorizontalPosition = 0.0f;
    private const float c_rocketCameraHorizontalPosition = 1040.0f;

    /// <summary>
    /// Fixed top of the vertical range while at the rocket, used in place of a tower height.
    /// </summary>
    private const float c_rocketHeight = 100;

    private const float c_startingCameraOffsetY = 0; 

    private const float c_timeOfScrollBuildingCoroutine = 0.5f;

    /// <summary>
    /// In the entry animation the rig starts 600 below the tallest building's height measured from
    /// the starting y, and never below y 450. The plain animation also opens at camera size 850,
    /// and the first-ever one starts 2000 higher.
    /// </summary>
    private const float c_preStartingAnimationOffsetY = -600;
    private const float c_preStartingAnimationMinimumY = 450;
    private const float c_preStartingAnimationCameraSize = 850;
    private const float c_firstStartOffsetY = 2000;

    /// <summary>
    /// Handle of whichever vertical coroutine is running, either a return or
    /// ScrollToDestinationCoroutine. While it is non-null, Update skips its clamping and OnFingerUp
    /// starts no glide.
    /// </summary>
    private Coroutine m_scrollBackToPlayAreaCoroutine;
    /// <summary>
    /// Handle of the horizontal snap. Each starter stops the previous snap first, so two snaps
    /// never fight over x.
    /// </summary>
    private Coroutine m_buildingChangeCoroutine;

    private bool m_forceInputBlocket = false;

    /// <summary>
    /// Listeners are only ever added. Each one hears the target place when a horizontal snap
    /// starts.
    /// </summary>
    private List<TowerChangerListener> m_towerChangerListeners = new List<TowerChangerListener>(3);

    public interface TowerChangerListener {
        void TowerWasChanged(SliderPlace targetTpe);
    }

    // Editor properties
    //Tower change sensitivity 
    public float m_towerOffset = 100;
    //Maximum offset X axis
    public float m_generalOffset = 120;
    //Maximum offset on sides (before residential and after rocket)
    public float m_sideBuildingsOffset = 20;

    // Scroll back time
    public float m_scrollBackTime = 0.6f;

    //Vertical offset of slide
    public float m_verticalOffset = 120;
    //Direction checker angle (lover = easier Y azis activation / harder X axio activation)
    public float m_horizontalAngle = 40;

    /// <summary>
    /// Set to the newest instance in Awake.
    /// </summary>
    public static TowerSlider Singleton = null;
    /// <summary>
    /// Starts true. Only a finishing scroll coroutine or UnBlockCameraMovment clears it.
    /// </summary>
    private bool m_inputBlocked = true;

    public bool MainCameraIsActive { get; set; }

    public SliderPlace CurrentPlace {
        get {
            return m_currentPlace;
        }
    }
    
    /***** PROPERTIES  *****/  
    private float CurrentBuildingXPos {
        get {
            // Same mapping as CurrentBuilingXPosition; the final return covers values outside the
            // three places.
            if (m_currentPlace == SliderPlace.Residential) {
                return c_residentialBuildingCameraHorizontalPosition;
            }
            else if (m_currentPlace == SliderPlace.Commercial) {
                return c_comercialBuildingCameraHorizontalPosition;
            }
            else if (m_currentPlace == SliderPlace.Rocket) {
                return c_rocketCameraHorizontalPosition;
            }
            return c_comercialBuildingCameraHorizontalPosition;
        }
    }

    /// <summary>
    /// Top of the vertical range: a tower's height from TowerManager, raised to at least 245, so
    /// 180 gives 245 and 300 gives 300. The rocket uses c_rocketHeight.
    /// </summary>
    private float CurrentBuildingHeight {
        get {
            if (m_currentPlace == SliderPlace.Residential) {
                if (TowerManager.Singleton.GetBuildingHeight(TowerManager.BuildingType.Residential) > 245) {
                  return TowerManager.Singleton.GetBuildingHeight(TowerManager.BuildingType.Residential);
                }else {
                  return 245;
                }
            }
            else if (m_currentPlace == SliderPlace.Commercial) {
                if (TowerManager.Singleton.GetBuildingHeight(TowerManager.BuildingType.Commercial) > 245) {
                  return TowerManager.Singleton.GetBuildingHeight(TowerManager.BuildingType.Commercial);
                }else { return 245; }
                    
            }
            return c_rocketHeight;
        }
    }

    public bool InputBlocked {
        get { return m_inputBlocked; }
    }

    public float GetCameraBaseSize {
        get {
            return m_mainCameraSize;
        }
    }

    //  -   Monobehaviour base methods

    public override void Awake() {
        // Read before any entry animation changes the size, because it becomes the zoom target and
        // the value of GetCameraBaseSize.
        m_mainCameraSize = m_mainCamera.orthographicSize;

        Singleton = this;
        m_inputBlocked = true;

        // Fixed for the object's life; the bounds and returns below all measure from it.
        m_startingPosition = transform.position + new Vector3(0,0,0);

        base.Awake();
    }

    public override void Start() {
        base.Start();

        // A first launch is no saved assistant (None) and no XP. It starts at the rocket and plays
        // the cutscene; input stays blocked here because no scroll coroutine runs.
        RabbitAssistant.AssistantType loadedType = (RabbitAssistant.AssistantType)GameSaveManager.Singleton.GetInt("AssistantSavePrefix", (int)RabbitAssistant.AssistantType.None);
        if (loadedType == RabbitAssistant.AssistantType.None && ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.XP) < 1) {
            m_currentPlace = SliderPlace.Rocket;
            gameObject.transform.position = new Vector3(c_rocketCameraHorizontalPosition, transform.position.y, -100f);

            UIManager.Singleton.StartCutSceene();
        }else if (InformationExchanger.Singleton.m_FirstTimeInMainBuildingThisSession) {
            StartingCameraAnimation();
            InformationExchanger.Singleton.m_FirstTimeInMainBuildingThisSession = false;
        }
    }

    private void Update() {
        CheckIfBlockInputIsStillValid();

        // Blocked input also freezes glides and clamping, because both run only after this check.
        if (m_inputBlocked)
            return;
        m_overRoofPosition = new Vector3(transform.position.x, CurrentBuildingHeight + m_verticalOffset, transform.position.z);
        // A glide is clamped only while no vertical coroutine owns y. Crossing either bound snaps
        // to it and ends the glide.
        if (m_underInertia && m_scrollBackToPlayAreaCoroutine == null)
        {
            if (transform.position.y < m_startingPosition.y) {
                m_underInertia = false;
                gameObject.transform.localPosition = new Vector3(gameObject.transform.position.x,m_startingPosition.y,m_startingPosition.z);
            }
            if (transform.position.y > m_overRoofPosition.y) {
                m_underInertia = false;
                gameObject.transform.localPosition = new Vector3(gameObject.transform.position.x, m_overRoofPosition.y, m_overRoofPosition.z);
            }
        }
        // Each frame the glide moves by speed times frame time, then pulls speed toward zero by
        // m_time / m_inertionFactor. With factor 10 and 1 s elapsed, each frame keeps 90% of the
        // speed, and because Lerp clamps at 1 the speed is zero by 10 s. Below 0.05 units per
        // second the glide ends.
        if (m_underInertia && Mathf.Abs(m_Yvelocity) >= 0.05f) {
            gameObject.transform.Translate(0, m_Yvelocity * Time.deltaTime, 0);
            m_Yvelocity = Mathf.Lerp(m_Yvelocity, 0, m_time / m_inertionFactor);
            m_time += Time.deltaTime;
       } else {
            m_time = 0;
            m_underInertia = false;
        }
    }
    public void AddToTowerChangerListener(TowerChangerListener listener) {
        m_towerChangerListeners.Add(listener);
    }

    /// <summary>
    /// Moves along local y; OnFingerMoved calls it for vertical drags.
    /// </summary>
    public void TranslateHorizontalBy(float destination) {
        gameObject.transform.Translate(0, destination, 0);
    }

    /// <summary>
    /// Moves along local x; OnFingerMoved calls it for horizontal drags.
    /// </summary>
    public void TranslateVerticalBy(float destination) {
        gameObject.transform.Translate(destination, 0, 0);
    }

    /// <summary>
    /// Cancels both correction coroutines, then runs the destination scroll under the vertical
    /// handle. That coroutine starts its own horizontal snap with the same fixed 0.5 s.
    /// </summary>
    public void ScrollToDestination(float destination, SliderPlace building) {
        if (m_scrollBackToPlayAreaCoroutine != null) {
            StopCoroutine(m_scrollBackToPlayAreaCoroutine);
            m_scrollBackToPlayAreaCoroutine = null;
        }
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
            m_buildingChangeCoroutine = null;
        }
        m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollToDestinationCoroutine(destination, c_timeOfScrollBuildingCoroutine, building));
    }

    /// <summary>
    /// Each frame moves to scrollDest - scrollDist * curve(time / m_scrollBackTime), so
    /// m_returningCurve must map 0 to 1 and 1 to 0 for the path to begin at the current y and end
    /// at scrollDest. It finishes only when within 2 units and past m_scrollBackTime, then snaps
    /// exactly and clears its handle.
    /// </summary>
    IEnumerator ScrollBackToPlayAreaCoroutine(float scrollDest) {
        float StartTime = m_scrollBackTime;
        float time = 0;
        // Stops any glide so Update does not also move y.
        m_underInertia = false;
        float scrollDist =  scrollDest - gameObject.transform.position.y;

        while (true) {
            time += Time.deltaTime;
            //actual movement
            if (time < 0) {
                time = 0;
            }

            // A per-frame delta to the curve's target position, not a speed, so frame rate does
            // not change the path.
            float move = scrollDest - scrollDist * m_returningCurve.Evaluate(time / StartTime) - transform.position.y;
            //if distance beetwen scroll destination and current transform is lesser than 2 units, we should stop couritne and be happy : D
            if ( Mathf.Abs(scrollDest - transform.position.y) <= 2.0f && time > StartTime) {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, scrollDest, gameObject.transform.position.z);
                m_scrollBackToPlayAreaCoroutine = null;
                m_Yvelocity = 0;
                // stop coroutine
                yield break;
            }
            gameObject.transform.Translate(0, move, 0);
            yield return null;
        }
    }

    /// <summary>
    /// Vertical scroll used by ScrollToDestination and the entry animations. It blocks input,
    /// starts a horizontal snap of equal length to targetBuilding, and moves y with a triangular
    /// speed profile.
    /// </summary>
    IEnumerator ScrollToDestinationCoroutine(float scrollDestY, float scrolltime, SliderPlace targetBuilding){
        m_inputBlocked = true;
        m_currentPlace = targetBuilding;

        Debug.Log(scrollDestY);
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
        }
        m_buildingChangeCoroutine = StartCoroutine(ScrollToBuildingCoroutine(m_currentPlace, scrolltime));

        float time = 0;
        m_underInertia = false;

        // Peak speed is the distance over half the time, since the triangle's area, peak *
        // scrolltime / 2, equals the distance. For example, going from y 1000 to 0 in 0.5 s peaks
        // at -4000 units per second.
        float scrollDistY = (scrollDestY - gameObject.transform.position.y) / (scrolltime / 2);
        Debug.Log(scrollDistY);

        while (true)
        {
            time += Time.deltaTime;
            // |-1 + 2t/T| is 1 at t = 0 and at t = T and 0 at T/2, so speed rises from zero to the
            // peak and falls back.
            float moveY = Mathf.Lerp(scrollDistY, 0, Mathf.Abs(-1 + 2 * time / scrolltime));
            moveY *= Time.deltaTime;
            if (time > scrolltime)
            {
                // Snaps to the exact target to absorb per-frame rounding, reopens input unless
                // forced, and lets the tutorial start.
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, scrollDestY, gameObject.transform.position.z);
                m_scrollBackToPlayAreaCoroutine = null;
                m_Yvelocity = 0;
                if (!m_forceInputBlocket) {
                    m_inputBlocked = false;
                }
                MomTutorialManager.Singleton.StartTutorialIfNeeded();
                yield break;
            }
            gameObject.transform.Translate(0, moveY, 0);
            yield return null;
        }
    }

    /// <summary>
    /// Horizontal snap with the same triangular profile as the vertical scroll. Listeners are told
    /// the new place before any movement, and input reopens at the end unless forced.
    /// </summary>
    IEnumerator ScrollToBuildingCoroutine(SliderPlace targetBuilding, float scrollTime) {
        float scrollDest;
        if (targetBuilding == SliderPlace.Commercial) {
            scrollDest = c_comercialBuildingCameraHorizontalPosition;
        } else if (targetBuilding == SliderPlace.Residential) {
            scrollDest = c_residentialBuildingCameraHorizontalPosition;
        } else {
            scrollDest = c_rocketCameraHorizontalPosition;
        }


        float time = 0;
        m_underInertia = false;
        float scrollDist = (scrollDest - gameObject.transform.position.x) / (scrollTime / 2);

        m_currentPlace = targetBuilding;
        SendInfoToTowerChangerListeners();
        while (true) {
            time += Time.deltaTime;
            //actual movement
            float move =  Mathf.Lerp(scrollDist, 0, Mathf.Abs(-1 + 2 * time / scrollTime));
            move *= Time.deltaTime;
            if (time > scrollTime) {
                gameObject.transform.position = new Vector3(scrollDest, transform.position.y, gameObject.transform.position.z);
                m_scrollBackToPlayAreaCoroutine = null;
                // A vertical glide released with this snap keeps its speed.
                if (!m_underInertia) {
                    m_Yvelocity = 0;
                }
                m_buildingChangeCoroutine = null;
                if (!m_forceInputBlocket) {
                    m_inputBlocked = false;
                }

                // stop coroutine
                yield break;
            }
            gameObject.transform.Translate(move, 0, 0);
            yield return null;
        }
    }

    /// <summary>
    /// Called on finger down and on the first move after a glide. It zeroes the speeds and stops
    /// both correction coroutines so the finger takes over at once.
    /// </summary>
    void FirstTouch(Vector2 position) {
        m_Yvelocity = 0;
        m_YAveargeVelocity = 0;

        m_firstTouch = false;
        m_underInertia = false;
        m_time = 0;

        // Stop correction copoutines
        if (m_scrollBackToPlayAreaCoroutine != null) {
            StopCoroutine(m_scrollBackToPlayAreaCoroutine);
            m_scrollBackToPlayAreaCoroutine = null;
        }
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
            m_buildingChangeCoroutine = null;
        }
    }

    protected override void OnFingerDown(Vector2 position) {
        if (InputBlocked) {
            return;
        }
        FirstTouch(position);
    }

    /// <summary>
    /// Converts the pixel delta to world units and moves the rig opposite to the finger, damped
    /// past the range. Vertically that is 2 * orthographicSize / pixelHeight units per pixel, so
    /// size 500 on 1000 px gives 1 unit per pixel; horizontally it uses orthographicSize /
    /// pixelWidth.
    /// </summary>
    protected override void OnFingerMoved(Vector2 moved_by, Vector2 curr_pos) {
        if (InputBlocked) {
            return;
        }
        if (MomTutorialManager.Singleton != null && MomTutorialManager.Singleton.CurrentTutorialBlocksSliderNow) {
            return;
        }
        if (m_firstTouch)
            FirstTouch(curr_pos);

        // The direction is decided per move event, so one drag can switch between axes.
        m_direction = CheckSlideDirection(moved_by);

        if (m_direction == SlideDirection.vertical) {
            m_YlastVelocity = m_Yvelocity;
            m_Yvelocity = (2 * m_mainCamera.orthographicSize * -moved_by.y) / m_mainCamera.pixelHeight;
            // Above roof plus offset, the curve is sampled at the depth into the next offset band.
            // With offset 120 and height 300, y 480 samples 0.5 and anything at 540 or above
            // samples 1.
            if (transform.position.y >= m_verticalOffset + CurrentBuildingHeight) {
                if (transform.position.y < CurrentBuildingHeight + m_verticalOffset * 2) {    // n * camera height
                    m_Yvelocity *= m_offsetBlockCurve.Evaluate((transform.position.y - (CurrentBuildingHeight + m_verticalOffset)) / m_verticalOffset);
                }else {
                    m_Yvelocity *= m_offsetBlockCurve.Evaluate(1);
                }
            }
            else if (transform.position.y <= m_startingPosition.y - m_verticalOffset) {
                // The same damping applies below the starting y, measured downward from start
                // minus offset.
                if (transform.position.y > m_startingPosition.y - m_verticalOffset * 2) {    // n * camera height
                    m_Yvelocity *= m_offsetBlockCurve.Evaluate(((m_startingPosition.y - m_verticalOffset) - transform.position.y) / (m_verticalOffset));
                }else {
                    m_Yvelocity *= m_offsetBlockCurve.Evaluate(1);
                }
            }
            TranslateHorizontalBy(m_Yvelocity);
            // Turns the frame's displacement into units per second for the average; a zero
            // deltaTime leaves it as a displacement.
            if(Time.deltaTime>0)
                m_Yvelocity = m_Yvelocity / Time.deltaTime;
            m_YAveargeVelocity = m_YAveargeVelocity * 0.8f + (m_Yvelocity * 0.2f);
        } else if (m_direction == SlideDirection.horizontal) {
            m_XLastVelocity = m_Xvelocity;
            m_Xvelocity = (m_mainCamera.orthographicSize * -moved_by.x) / m_mainCamera.pixelWidth;
            // Beyond m_sideBuildingsOffset past the rocket, or left of the residential tower,
            // horizontal drag stops in either direction until release snaps back.
            if ((m_currentPlace == SliderPlace.Rocket && transform.position.x - CurrentBuildingXPos >= m_sideBuildingsOffset) ||
                (m_currentPlace == SliderPlace.Residential && CurrentBuildingXPos - transform.position.x >= m_sideBuildingsOffset)) {
                m_Xvelocity = 0;
            }else if (Mathf.Abs(transform.position.x - CurrentBuildingXPos) >= m_generalOffset)
            {
                // Between one and two m_generalOffset from the current building's x, the curve is
                // sampled from 0 to 1; beyond that it stays at 1.
                if ( Mathf.Abs (transform.position.x - CurrentBuildingXPos) < m_generalOffset * 2) {    // n * camera height
                    m_Xvelocity *= m_offsetBlockCurve.Evaluate((Mathf.Abs(transform.position.x - CurrentBuildingXPos) - m_generalOffset) / m_generalOffset);
                } else { 

                    m_Xvelocity *= m_offsetBlockCurve.Evaluate(1);
                }
            }
            TranslateVerticalBy(m_Xvelocity);
            if (Time.deltaTime > 0)
                m_Xvelocity = m_Xvelocity / Time.deltaTime;
            m_XAveargeVelocity = m_XAveargeVelocity * 0.8f + (m_Xvelocity * 0.2f);
        }
    }

    /// <summary>
    /// Picks at most one neighbouring building. At Commercial (x 520) with m_towerOffset 100, x
    /// above 620 picks Rocket and x below 420 picks Residential. It then always starts a snap, even
    /// back to the same building, and settles y.
    /// </summary>
    protected override void OnFingerUp() {
        if (InputBlocked) {
            return;
        }
        if (MomTutorialManager.Singleton != null && MomTutorialManager.Singleton.CurrentTutorialBlocksSliderNow) {
            return;
        }

        if (m_currentPlace == SliderPlace.Residential) {
            if (transform.position.x > CurrentBuildingXPos + m_towerOffset) {
                m_currentPlace = SliderPlace.Commercial;
            }
        }else if (m_currentPlace == SliderPlace.Commercial) {
            if (transform.position.x < CurrentBuildingXPos - m_towerOffset) {
                m_currentPlace = SliderPlace.Residential;
            }else if (transform.position.x > CurrentBuildingXPos + m_towerOffset) {
                m_currentPlace = SliderPlace.Rocket;
            }
        }else if (m_currentPlace == SliderPlace.Rocket) {
            if (transform.position.x < CurrentBuildingXPos - m_towerOffset) {
                m_currentPlace = SliderPlace.Commercial;
            }
        }
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
        }
        m_buildingChangeCoroutine = StartCoroutine(ScrollToBuildingCoroutine(m_currentPlace, m_scrollBackTime));

        // Uses the newly chosen building's height. Below the start it returns up to the start;
        // above the building height it returns down to that height, not to height plus
        // m_verticalOffset.
        if (transform.position.y < m_startingPosition.y) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(m_startingPosition.y));
        } else if (transform.position.y > CurrentBuildingHeight){
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(CurrentBuildingHeight));
        }
        // With no vertical return, the averaged drag speed becomes the glide speed, and the next
        // move goes through FirstTouch.
        if (m_scrollBackToPlayAreaCoroutine == null) {
            if (Mathf.Abs(m_Yvelocity) < 0.0001f && Mathf.Abs(m_YlastVelocity) == 0.0001f) {
                m_Yvelocity = 0;
            } else {
                m_Yvelocity = m_YAveargeVelocity;
            }
            m_underInertia = true;
            m_firstTouch = true;
        }
        m_direction = SlideDirection.none;
    }

    /// <summary>
    /// Uses the angle from the right axis. With m_horizontalAngle 40, angles strictly between 40
    /// and 140 are vertical, while 30, 40 or 150 count as horizontal.
    /// </summary>
    SlideDirection CheckSlideDirection(Vector2 vector) {
        float angle = Vector2.Angle(vector, Vector2.right);
        if ((angle > m_horizontalAngle && angle < 180 - m_horizontalAngle) || (angle > 180 + m_horizontalAngle && angle < 360 - m_horizontalAngle)) {
            return SlideDirection.vertical;
        } else {
            return SlideDirection.horizontal;
        }
    }

    /// <summary>
    /// Longer first-ever entry: it lasts 2 s, starts 2000 units higher, and clears the session
    /// flag.
    /// </summary>
    public void FirstTimeCameraAnimation() {
        StartingCameraAnimation(2, true);
        InformationExchanger.Singleton.m_FirstTimeInMainBuildingThisSession = false;
    }
	
    /// <summary>
    /// Places the rig above the tallest building, then starts a zoom back to the base size and a
    /// vertical scroll down to the starting y, which also snaps x to Commercial and blocks input
    /// until done. With tallest 1200 and start y 0, the plain animation starts at y 600, x 260 and
    /// size 850; the first-ever one starts at y 2600, x 520.
    /// </summary>
    public void StartingCameraAnimation(float scrolltime = 1, bool firstTimeEver = false) {
        Vector3 transformVector;
        if (firstTimeEver) {
            transformVector = new Vector3(c_comercialBuildingCameraHorizontalPosition, TowerManager.Singleton.GetHigherBuildingHeight() + c_firstStartOffsetY - m_startingPosition.y + c_preStartingAnimationOffsetY , -100f);
        }else {
            m_mainCamera.orthographicSize = c_preStartingAnimationCameraSize;
            transformVector = new Vector3(c_comercialBuildingCameraHorizontalPosition-260, TowerManager.Singleton.GetHigherBuildingHeight()  - m_startingPosition.y + c_preStartingAnimationOffsetY , -100f);
        }
        if (transformVector.y < c_preStartingAnimationMinimumY) {
            transformVector.y = c_preStartingAnimationMinimumY;
        }
        gameObject.transform.position = transformVector;

        StartCoroutine(ZoomInCoroutine(m_mainCameraSize, scrolltime));

        m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollToDestinationCoroutine(m_startingPosition.y, scrolltime, SliderPlace.Commercial));
    }

    /// <summary>
    /// Linear zoom: step is the size change per second, so the target is reached after
    /// animationLength, for example 850 to 500 over 1 s shrinks 350 per second. The last step snaps
    /// to the target instead of overshooting.
    /// </summary>
    IEnumerator ZoomInCoroutine(float startCamersize, float animationLength) {
        float time = 0;
        float step = (m_mainCamera.orthographicSize - startCamersize) / animationLength;

        while (time < animationLength) {
            time += Time.deltaTime;
            if (m_mainCamera.orthographicSize - step * Time.deltaTime > startCamersize) {
                m_mainCamera.orthographicSize = m_mainCamera.orthographicSize - step * Time.deltaTime;
            } else {
                m_mainCamera.orthographicSize = startCamersize;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Like CurrentBuildingXPos, but any value other than Residential or Commercial maps to the
    /// rocket.
    /// </summary>
    float CurrentBuilingXPosition() {
        if (m_currentPlace == SliderPlace.Residential) {
            return c_residentialBuildingCameraHorizontalPosition;
        } else if (m_currentPlace == SliderPlace.Commercial) {
            return c_comercialBuildingCameraHorizontalPosition;
        } else {
            return c_rocketCameraHorizontalPosition;
        }
    }
    /// <summary>
    /// Moves one building right; at the rocket the place stays and the rig re-snaps. Vertical
    /// handling matches OnFingerUp, and input blocking is not checked here.
    /// </summary>
    public void ChangeToRightTower() {
        if (m_currentPlace == SliderPlace.Residential) {
            m_currentPlace = SliderPlace.Commercial;
        } else if (m_currentPlace == SliderPlace.Commercial) {
            m_currentPlace = SliderPlace.Rocket;
        }
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
        }
        m_buildingChangeCoroutine = StartCoroutine(ScrollToBuildingCoroutine(m_currentPlace, m_scrollBackTime));

        if (transform.position.y < m_startingPosition.y) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(m_startingPosition.y));
        } else if (transform.position.y > CurrentBuildingHeight) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(CurrentBuildingHeight));
        }
    }

    /// <summary>
    /// Mirror of ChangeToRightTower; at the residential tower the place stays.
    /// </summary>
    public void ChangeToLeftTower() {
        if (m_currentPlace == SliderPlace.Commercial) {
            m_currentPlace = SliderPlace.Residential;
        } else if (m_currentPlace == SliderPlace.Rocket) {
            m_currentPlace = SliderPlace.Commercial;
        }
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
        }
        m_buildingChangeCoroutine = StartCoroutine(ScrollToBuildingCoroutine(m_currentPlace, m_scrollBackTime));

        if (transform.position.y < m_startingPosition.y) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(m_startingPosition.y));
        } else if (transform.position.y > CurrentBuildingHeight) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(CurrentBuildingHeight));
        }
    }
    /// <summary>
    /// Jumps straight to any place. The snap still takes m_scrollBackTime, so longer jumps move
    /// faster.
    /// </summary>
    public void ChangeTower(SliderPlace m_place) {
        m_currentPlace  = m_place;
        if (m_buildingChangeCoroutine != null) {
            StopCoroutine(m_buildingChangeCoroutine);
        }
        m_buildingChangeCoroutine = StartCoroutine(ScrollToBuildingCoroutine(m_currentPlace, m_scrollBackTime));

        if (transform.position.y < m_startingPosition.y) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(m_startingPosition.y));
        } else if (transform.position.y > CurrentBuildingHeight) {
            m_scrollBackToPlayAreaCoroutine = StartCoroutine(ScrollBackToPlayAreaCoroutine(CurrentBuildingHeight));
        }
    }

    void SendInfoToTowerChangerListeners() {
        foreach (TowerChangerListener listener in m_towerChangerListeners) {
            listener.TowerWasChanged(m_currentPlace);
        }
    }

    public Vector3 GetCameraPosition() {
        return transform.position;
    }
    public float GetCameraSize() {
        return m_mainCamera.orthographicSize;
    }
    void CheckIfBlockInputIsStillValid() {
    }

    /// <summary>
    /// Commercial and Residential map directly; every other building type, None included, maps to
    /// Rocket.
    /// </summary>
    public SliderPlace BuildingTypeTOSliderPlace(TowerManager.BuildingType buildingType) {
        switch (buildingType) {
            case TowerManager.BuildingType.Commercial:
                return SliderPlace.Commercial;
            case TowerManager.BuildingType.Residential:
                return SliderPlace.Residential;
        }
        return SliderPlace.Rocket;
    }
	/// <summary>
	/// Only flips MainCameraIsActive; the camera component is not touched here.
	/// </summary>
	public void TurnOffCamera()
	{
		MainCameraIsActive = false;
	}

	public void TurnOnCamera()
	{
		MainCameraIsActive = true;
	}
}
