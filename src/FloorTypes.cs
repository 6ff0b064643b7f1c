/// <summary>
/// The kinds of tower floor. The 17 kinds 0..16 index FloorDataManager's floor data; saves keep a
/// floor's kind as its int, -1 for none.
/// </summary>
public enum FloorTypes
{
    None = -1,
    ResidentialFloor = 0,
    SalesDeptFloor,
    InConstruction,
    InConstructionResidential,
    ConstructionMinigameFloor,
    DecorateResidentialMinigameFloor,
    DecorateSalesDeptMinigameFloor,
    CarrdogsProductionFloor,
    CookiesProductionFloor,
    BlueprintsProductionFloor,
    PatentsProductionFloor,
    TravelTicketsProductionFloor,
    HomeStorageFloor,
    OfficeStorageFloor,
    CarrdogsMinigameFloor,
    CoinsMinigameFloor,
    CookiesMinigameFloor,
    Length
}
