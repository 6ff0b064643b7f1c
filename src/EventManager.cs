/*
 * A lazily created hub of C# events for game milestones such as floor builds, rabbit purchases,
 * office production, pickups, minigame ends, decoration phase ends and completed orders. Each
 * public On...Event method packs its arguments into a matching EventArgs subclass and passes it to
 * a protected raiser. The raiser invokes the event with this manager as sender, but only when the
 * event has subscribers. Order completion also reports to analytics after the event has been
 * raised.
 */
using System;
using UnityEngine;

public class EventManager : MonoBehaviour {
    public class DecorationSalesDeptPhaseEndEventArgs : EventArgs {
        public DecorateSalesDeptMinigameFloor.DecorationPhase   decophase;
    }

    public class BuildFloorEventArgs : EventArgs {
        public int                  floorID;
        public FloorTypes           floorType;
        public TowerManager.BuildingType building;
    }

    public class MinigameFinishedEventArgs : EventArgs {
        public ResourceManager.ResourcesTypes   minigameResourceType { get; set; }
        public int                              minigameRewardAmount { get; set; }
    }

    public class ProducedResourcesInOfficeEventArgs : EventArgs {
        public ResourceManager.ResourcesTypes   resourceTpe;
    }

    public class CollectableCollectEventArgs : EventArgs {
        public ResourceManager.ResourcesTypes   resourceTpe;
    }

    /// <summary>
    /// Every event is a plain EventHandler, so a handler gets EventArgs and must cast it to the
    /// nested class named after the event, for example BuildFloorEventArgs for BuildFloorEvent.
    /// </summary>
    public event EventHandler                                       DecorationSalesDeptPhaseEndEvent;
    public event EventHandler                                       BuildFloorEvent;
    public event EventHandler                                       BuyRabbitEvent;
    public event EventHandler                                       ProducedResourcesInOfficeEvent;
    public event EventHandler                                       CollectableCollect;
    public event EventHandler                                       MinigameFinished;
    public event EventHandler                                       OrderCompleted;

    private static EventManager                                     m_singleton = null;

    /// <summary>
    /// On first access it instantiates the "EventManager" prefab from Resources and caches its
    /// component; the cached field is assigned nowhere else.
    /// </summary>
    public static EventManager Singleton {
        get {
            if (m_singleton == null) {
                GameObject inst = (GameObject)Instantiate(Resources.Load("EventManager"));
                m_singleton = inst.GetComponent<EventManager>();
            }

            return m_singleton;
        }
    }

    protected void OnDecorationSalesDeptPhaseEnd(DecorationSalesDeptPhaseEndEventArgs args) {
        // The null check skips raising when nobody subscribed, because invoking a null delegate
        // throws NullReferenceException; the other raisers follow the same pattern.
        if (DecorationSalesDeptPhaseEndEvent != null)
            DecorationSalesDeptPhaseEndEvent(this, args);
    }

    protected void OnBuildFloor(BuildFloorEventArgs argd) {
        if (BuildFloorEvent != null)
            BuildFloorEvent(this, argd);
    }

    protected void OnBuyRabbit(EventArgs args) {
        if (BuyRabbitEvent != null)
            BuyRabbitEvent(this, args);
    }

    protected void OnProducedResourcesInOffice(ProducedResourcesInOfficeEventArgs args) {
        if (ProducedResourcesInOfficeEvent != null)
            ProducedResourcesInOfficeEvent(this, args);
    }

    protected void OnCollectableCollect(CollectableCollectEventArgs args) {
        if (CollectableCollect != null)
            CollectableCollect(this, args);
    }

    protected void OnMinigameFinished(MinigameFinishedEventArgs args) {
        if (MinigameFinished != null)
            MinigameFinished(this, args);
    }

    protected void OnOrderCompleted(EventArgs args) {
        if (OrderCompleted != null)
            OrderCompleted(this, args);
    }

    public void OnDecorationSalesDeptPhaseEndEvent(DecorateSalesDeptMinigameFloor.DecorationPhase phase) {
        var argd                = new DecorationSalesDeptPhaseEndEventArgs();
        argd.decophase          = phase;
        OnDecorationSalesDeptPhaseEnd(argd);
    }

    public void OnBuildFloorEvent(int floorID, FloorTypes floorType, TowerManager.BuildingType building) {
        var argd                = new BuildFloorEventArgs();
        argd.floorID            = floorID;
        argd.floorType          = floorType;
        argd.building           = building;
        OnBuildFloor(argd);
    }

    public void OnBuyRabbitEvent() {
        // The event carries no data, so the shared EventArgs.Empty is passed instead of a new
        // object.
        OnBuyRabbit(EventArgs.Empty);
    }

    public void OnProducedResourcesInOfficeEvent(ResourceManager.ResourcesTypes resourceTpe) {
        var argd                = new ProducedResourcesInOfficeEventArgs();
        argd.resourceTpe        = resourceTpe;
        OnProducedResourcesInOffice(argd);
    }

    public void OnCollectableCollectEvent(ResourceManager.ResourcesTypes resourceTpe) {
        var argd                = new CollectableCollectEventArgs();
        argd.resourceTpe        = resourceTpe;
        OnCollectableCollect(argd);
    }

    public void OnMinigameFinishedEvent(ResourceManager.ResourcesTypes minigameResourceType, int minigameRewardAmount) {
        var argd                    = new MinigameFinishedEventArgs();
        argd.minigameResourceType   = minigameResourceType;
        argd.minigameRewardAmount   = minigameRewardAmount;
        OnMinigameFinished(argd);
    }

    public void OnOrderCompletedEvent() {
        OnOrderCompleted(EventArgs.Empty);
        // Analytics runs after the handlers, with whatever executed-order count OrderManager
        // reports at that point.
        PlayerAnalyticsManager.Singleton.OnOrderCompleted(OrderManager.Singleton.GetExecutedOrdersAmount());
    }
}
