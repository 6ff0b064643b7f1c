/// <summary>
/// The kinds of rabbit; each has its RabbitData. Saves keep a rabbit's kind as its int, -1 for
/// none.
/// </summary>
public enum RabbitTypes
{
    None = -1,
    Rabbit1 = 0,
    Rabbit2,
    Rabbit3,
    Rabbit4,
    Count
}
