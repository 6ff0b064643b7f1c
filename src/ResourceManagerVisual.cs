using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the on-screen effects for resources earned or spent, and relays the end of an earn
/// animation to registered listeners.
/// </summary>
public class ResourceManagerVisual : MonoBehaviour
{
    public interface ResourceVisualListener
    {
        void OnResourceEarnEndAnim(ResourceManager.ResourcesTypes type, int change);
    }

    /// <summary>
    /// Set by the first instance to wake; later instances stay alive but never replace it.
    /// </summary>
    public static ResourceManagerVisual Singleton { get { return m_singleton; } }
    private static ResourceManagerVisual m_singleton = null;

    // a list of all the ResourceVisualListener instances registered. used in BroadcastResourceUpdate.
    private List<ResourceVisualListener> m_resourceListeners = new List<ResourceVisualListener>();

    [SerializeField]
    GameObject m_effectsCanvas = null;

    [SerializeField]
    GameObject m_ResourceEarnPrefab = null;

    [SerializeField]
    private Transform m_coinsCollectPlace;
    [SerializeField]
    private Transform m_carrdogsCollectPlace;
    [SerializeField]
    private Transform m_gemsCollectPlace;
    [SerializeField]
    private Transform m_xpCollectPlace;
    [SerializeField]
    private Transform m_defaultCollectPlace;
    private GameObject m_magazinePopUp;

    private AnimationCurve m_collectResourceAnimCurve;

    public ResourceDecreasedVisual m_resourceDecreasedPrefab;

    void Awake()
    {
        if (m_singleton == null)
        {
            m_singleton = this;
        }
    }

    /// <summary>
    /// Adds a ResourceVisualListener instance to m_resourceListeners list that will be called by BroadcastResourceUpdate(...)
    /// </summary>
    /// <param name="listener">The listener to add</param>
    public void AddListener(ResourceVisualListener listener)
    {
        m_resourceListeners.Add(listener);
    }

    /// <summary>
    /// Removed the given ResourceVisualListener from the m_resourceListeners list that would have otherwise be called by BroadcastResourceUpdate(...)
    /// </summary>
    /// <param name="listener">The listener to remove</param>
    public void DestroyListener(ResourceVisualListener listener)
    {
        m_resourceListeners.Remove(listener);
    }

    /// <summary>
    /// Calls all registered ResourceVisualListener instances
    /// </summary>
    /// <param name="type">The type of the resource</param>
    /// <param name="change">the amount by which the resource has changed</param>
    public void BroadcastResourceUpdate(ResourceManager.ResourcesTypes type, int change)
    {
        // Index loop over the live list, so a listener that adds or removes listeners during its
        // callback changes which ones are reached.
        for (int i = 0; i < m_resourceListeners.Count; ++i)
        {
            m_resourceListeners[i].OnResourceEarnEndAnim(type, change);
        }
    }

    /// <summary>
    /// Gets the end point for the VisualizeEarn animation based on the type of resource
    /// </summary>
    /// <param name="type">The type of resource</param>
    public Vector3 GetTargetCollectPosition(ResourceManager.ResourcesTypes type)
    {
        // Every case assigns, so this zero start value is never returned; a collect place left
        // unassigned throws instead.
        Vector3 targetCollectPos = Vector3.zero;
        switch (type)
        {
            case ResourceManager.ResourcesTypes.Coins:
                // Local positions, so the result only lines up when the collect places share the
                // effects canvas's space.
                targetCollectPos = m_coinsCollectPlace.localPosition;
                break;
            case ResourceManager.ResourcesTypes.Carrdogs:
                targetCollectPos = m_carrdogsCollectPlace.localPosition;
                break;
            case ResourceManager.ResourcesTypes.Gems:
                targetCollectPos = m_gemsCollectPlace.localPosition;
                break;
            case ResourceManager.ResourcesTypes.XP:
                targetCollectPos = m_xpCollectPlace.localPosition;
                break;
            default:
                targetCollectPos = m_defaultCollectPlace.localPosition;
                break;
        }

        return targetCollectPos;
    }

    /// <summary>
    /// The animation to show when resources are being earned in the game. 
    /// </summary>
    /// <param name="startPosition">The start point for the animation. "mostly" the center of a gameobject that caused the resource gatehring.</param>
    /// <param name="endPosition">The end point for the visualisation. (Usually the center of the HUD element that represent the resource.)</param>
    /// <param name="resourceType">Type of resource that the animation will visualize.</param>
    /// <param name="amount">The amount that has been gathered.</param>
    public void VisualizeEarn(GameObject startPosition, Vector3 endPosition, ResourceManager.ResourcesTypes resourceType, int amount, bool isWorldPos = true)
    {
        // spawn the visual
        GameObject resourceCollectAnimationSpawn = GameObject.Instantiate(m_ResourceEarnPrefab, m_effectsCanvas.transform);
        ResourceEarnVisual resourceCollectAnimation = resourceCollectAnimationSpawn.GetComponent<ResourceEarnVisual>();

        Vector3 startPositionAssetOnEffectCanvas = Vector3.zero;
        // Converted into effects canvas space so the spawned visual starts over the object that
        // caused the gain.
        startPositionAssetOnEffectCanvas = WorldToEffectCanvas(startPosition, isWorldPos);


        resourceCollectAnimation.StartVisual(startPositionAssetOnEffectCanvas, endPosition, resourceType, amount, m_collectResourceAnimCurve);

        // Storage-limited resources also show the magazine pop-up with the gained amount.
        if (ResourceManager.Singleton.GetMagazineType(resourceType) != ResourceManager.StorageTypes.NoLimit)
        {
            SpawnMagazinePopUp(amount, resourceType);
        }
    }

    /// <summary>
    /// One pop-up instance is reused for all calls; it is loaded and created only the first time,
    /// or again if it has been destroyed.
    /// </summary>
    public MagazinePopUp SpawnPopUpMagazine()
    {
        if (m_magazinePopUp == null)
        {
            m_magazinePopUp = GameObject.Instantiate(Resources.Load("MagazinePopUp"), m_effectsCanvas.transform) as GameObject;
        }

        MagazinePopUp popUpMagazine = m_magazinePopUp.GetComponent<MagazinePopUp>();
        return popUpMagazine;
    }

    private void SpawnMagazinePopUp(int amount, ResourceManager.ResourcesTypes resourceType)
    {
        ResourceManager.StorageTypes storageType = ResourceManager.Singleton.GetMagazineType(resourceType);
        // Repeats the caller's check so this method also stands alone when called with an
        // unlimited resource.
        if (storageType == ResourceManager.StorageTypes.NoLimit)
        {
            return;
        }

        int currentResourceAmount = ResourceManager.Singleton.GetStorageFill(ResourceManager.Singleton.GetMagazineType(resourceType));

        MagazinePopUp popUpMagazine = SpawnPopUpMagazine();
        popUpMagazine.FillAndAnimate(amount, storageType);
    }

    private Vector3 WorldToEffectCanvas(GameObject startPosition, bool isWorldPos)
    {
        Canvas effectsCanvasInstance = m_effectsCanvas.GetComponent<Canvas>();
        Camera cam = effectsCanvasInstance.worldCamera;

        // get the position of the visualisation's spawn point in effects canvas space
        var canvasRectTransform = m_effectsCanvas.GetComponent<RectTransform>();

        Vector2 worldObject_ScreenPosition = Vector2.zero;
        if (isWorldPos)
        {
            // World objects are projected through the main camera, HUD objects through the
            // canvas's own camera.
            worldObject_ScreenPosition = Camera.main.WorldToScreenPoint(startPosition.transform.position);
        }
        else
        {
            worldObject_ScreenPosition = cam.WorldToScreenPoint(startPosition.transform.position);
        }
        var adjustedPoint = RectTransformUtility.PixelAdjustPoint(worldObject_ScreenPosition, startPosition.transform, effectsCanvasInstance);
        // Viewport coordinates run 0..1 from the bottom left of the camera view.
        var normalizedPoint = cam.ScreenToViewportPoint(new Vector3(adjustedPoint.x, adjustedPoint.y, 0));

        // Shifts to a centre origin: on a 1080 wide canvas, viewport x 0.75 gives 1080 * 0.75 -
        // 540 = 270.
        float eX = canvasRectTransform.rect.width * normalizedPoint.x - canvasRectTransform.rect.width * 0.5f;
        float eY = canvasRectTransform.rect.height * normalizedPoint.y - canvasRectTransform.rect.height * 0.5f;

        return new Vector3(eX, eY, 0f);
    }

    //SHOW MINUS EFFECT IN HUD - SCREEN POSITION
    public void ShowDecreaseEffect(Vector3 hudStartPosition, int amount, ResourceManager.ResourcesTypes resTpe)
    {
        var decreasedVisual = Instantiate(m_resourceDecreasedPrefab, hudStartPosition, Quaternion.identity, m_effectsCanvas.transform);
        decreasedVisual.Initialize(amount, resTpe);
    }

    //SHOW MINUS EFFECT IN HUD - THE CITY IS PLACED INTO THE CAMERA, WORLD POSITION
    public void ShowDecreaseEffectWorld(Vector3 worldStartPosition, int amount, ResourceManager.ResourcesTypes resTpe)
    {
        // The effect is skipped entirely while the main camera is not the active one.
        if (!TowerSlider.Singleton.MainCameraIsActive)
            return;

        // Moves the point from main camera space onto the HUD camera's plane at the effects canvas
        // depth.
        var pos = HUDCameraLogic.MainWorldPosToHUDWorldPos(worldStartPosition, m_effectsCanvas.transform.position.z);

        var decreasedVisual = Instantiate(m_resourceDecreasedPrefab, pos, Quaternion.identity, m_effectsCanvas.transform);
        decreasedVisual.Initialize(amount, resTpe);
    }
}
