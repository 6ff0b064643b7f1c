/*
 * Adapts the decoration minigame to the sales department floor by adding a cleaning phase before
 * painting. Every garbage bag must be pressed, and removing the last one starts painting the same
 * way OnDecorateButton does. The floor uses one fixed layout instead of a seeded random one and
 * adds nothing when the interior would be generated. It reports each phase end to the event and
 * analytics managers before building the sales department floor.
 */
using System.Collections.Generic;
using UnityEngine;


public class DecorateSalesDeptMinigameFloor : DecorateResidentialMinigameFloor
{
    [SerializeField]
    FloorInteriorLayout m_salesDeptLayout;

    public enum DecorationPhase
    {
        Cleaninig, Painting, Decorating
    }

    public List<DecorateSalesDeptMinigameGarbageBag> m_garbageBags;

    private bool m_rabbitChosen = false;

    [SerializeField]
    RabbitAssistant m_rabAssistant;

    protected override void Start()
    {
        base.Start();
        m_decorateButtonPusherHint.HintActive = false;

        PlayerAnalyticsManager.Singleton.OnSalesDeptDecoration("Start");
    }

    protected override void Update()
    {
        base.Update();

        // This call runs every frame. Once the assistant reports Assistant as true, the button
        // hint is kept on.
        m_rabAssistant.InitializeDecorateSalesDeptMinigameAssistant();
        if (m_rabAssistant.Assistant && !m_decorateButtonPusherHint.HintActive)
        {
            m_decorateButtonPusherHint.HintActive = true;
        }
    }

    protected override void SetFloorBackground()
    {
        // Uses the serialized layout directly and hides its button-revealed items, so those items
        // appear only through the buttons.
        m_floorVisual = Instantiate(m_salesDeptLayout, m_placeForVisual, false);
        m_floorVisual.transform.localPosition = Vector3.zero;
        m_floorVisual.HideItemsForDecorationMinigame(m_roomInfoBase);
    }

    protected override void SetFloorVisual()
    {
        // in Sales department floor, most of what is gebuilded on start is actually all the visuals.
        // But in other cases, backgroun elements are the visual elements that is not leading the player to his action, 
        // and after completing minigame stage, a lot of cool visual elements appear.

    }

    protected override void EndPaintingPhase()
    {
        base.EndPaintingPhase();
        EventManager.Singleton.OnDecorationSalesDeptPhaseEndEvent(DecorationPhase.Painting);

        PlayerAnalyticsManager.Singleton.OnSalesDeptDecoration("WallPainted");
    }

    protected override void BuildFloorOnMinigameFinished()
    {
        EventManager.Singleton.OnDecorationSalesDeptPhaseEndEvent(DecorationPhase.Decorating);

        PlayerAnalyticsManager.Singleton.OnSalesDeptDecoration("DecorationFinished");

        m_floorHolder.BuildFloor(FloorTypes.SalesDeptFloor);
    }

    public void OnGarbagePressed(DecorateSalesDeptMinigameGarbageBag garbageBag)
    {
        garbageBag.gameObject.SetActive(false);
        m_garbageBags.Remove(garbageBag);

        if (m_garbageBags.Count <= 0)
        {
            // These are the same steps as OnDecorateButton, plus turning the hint off and
            // reporting that the cleaning phase has ended.
            m_swipeMovmentHintPrefab.gameObject.SetActive(true);
            m_decorateButtonObjectTransfrom.gameObject.SetActive(false);

            m_decorationStarted = true;
            m_paintableTexture.enabled = true;

            m_decorateButtonPusherHint.HintActive = false;

            PlayerAnalyticsManager.Singleton.OnSalesDeptDecoration("GarbageCleared");

            EventManager.Singleton.OnDecorationSalesDeptPhaseEndEvent(DecorationPhase.Cleaninig);
        }
    }

    public override Vector3 GetRandomButtonPosition()
    {
        // Before painting starts, the hint points at a remaining bag. During painting the base
        // button list is still empty, so the base returns Vector3.zero and the hint hides itself.
        if (m_decorationStarted)
            return base.GetRandomButtonPosition();

        return m_garbageBags[Random.Range(0, m_garbageBags.Count)].transform.position;
    }
}
