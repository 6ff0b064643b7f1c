/// <summary>
/// Where a resource gain or cost comes from; its name is the category sent to analytics.
/// </summary>
public enum ResourceSourceCategory
{
    None = 0,
    StartResources,
    Floor,
    Workplace,
    Rabbit,
    RabbitShop,
    Order,
    QuestReward,
    Awards,
    Rocket,
    NotEnoughtResourceWindow,
    Minigame,
    MinigameFloor
}
