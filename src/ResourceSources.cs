/*
 * Holds the string constants that name where a resource change came from. Callers pass one of them
 * as the source name when adding a resource, as RocketPart does with
 * c_resourceSourceNameRocketConstruction for the XP it awards.
 */
using UnityEngine;

/// <summary>
/// The constants are read through the class name, so no instance of this MonoBehaviour is needed to
/// use them.
/// </summary>
public class ResourceSources : MonoBehaviour
{
    /// <summary>
    /// A value need not match its constant's name: c_resourceSourceNameRerollRabbit holds
    /// "RerollRabbits" and c_resourceSourceNameDoubleRewardMinigame holds "DoubleReward". Compare
    /// against the constant rather than a typed string.
    /// </summary>
    public const string c_resourceSourceNameHurryProd = "HurryProd";
    public const string c_resourceSourceNameRerollFloor = "RerollFloor";
    public const string c_resourceSourceNameCompanyLvlUp = "CompLvlUp";
    public const string c_resourceSourceNamePayForResources = "PayForResources";
    public const string c_resourceSourceNameBoughtWithGems = "BoughtWithGems";
    public const string c_resourceSourceNameOrderReward = "OrderReward";
    public const string c_resourceSourceNameOrderCost = "OrderCost";
    public const string c_resourceSourceNameStartMinigame = "StartMinigame";
    public const string c_resourceSourceNameBuyRabbit = "BuyRabbit";
    public const string c_resourceSourceNameAddResidentialF = "AddResidentialF";
    public const string c_resourceSourceNameAddCommercialF = "AddCommercialF";
    public const string c_resourceSourceNameConstrSpeedUp = "ConstrSpeedUp";
    public const string c_resourceSourceNameRechMinigame = "RechMinigame";
    public const string c_resourceSourceNameMinigReward = "MinigReward";
    public const string c_resourceSourceNameHireRabb = "HireRabb";
    public const string c_resourceSourceNameRestRabb = "RestRabb";
    public const string c_resourceSourceNameProblemSolved = "ProblemSolved";
    public const string c_resourceSourceNameUpgFloor = "UpgFloor";
    public const string c_resourceSourceNameWorkOutput = "WorkOutput";
    public const string c_resourceSourceNameContinueMinig = "ContinueMinig";
    public const string c_resourceSourceNameDoubleRewardMinigame = "DoubleReward";
    public const string c_resourceSourceNameTutorialReward = "TutorialReward";
    public const string c_resourceSourceNameRerollRabbit = "RerollRabbits";
    public const string c_resourceSourceNameDecorateFloorMinigame = "DecorateFloorMinigame";
    public const string c_resourceSourceNameConstrutionFloorMinigame = "ConstrutionFloorMinigame";
    /// <summary>
    /// RocketPart.BuildRocketManageResources passes this with ResourceSourceCategory.Rocket when a
    /// rocket part's build awards XP.
    /// </summary>
    public const string c_resourceSourceNameRocketConstruction = "RocketConstruction";
}
