/*
 * Runs one production slot on a floor: it shows the button that starts a worker search, places a
 * rabbit there, starts the minigame and spawns a collectable for the produced resource. The
 * pending-collectable flag and the "new" mark are saved under the prefix set by InitializeSelf,
 * which must run before the other calls. It listens to collections, matched by an ID built from
 * building, floor ID and workplace ID, and to order changes, which refresh the pending-order
 * marker on its button. When a collectable is taken, the rabbit is sent home and the button
 * reappears.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Workplace : MonoBehaviour, CollectablesManager.CollectedResourceListner, OrderManager.OrderListner {
	private const int c_hurryProductionCost = 5;

	[SerializeField] [Header ( "Production" )] ResourceManager.AddMode m_collectResourceMode;
	public Transform m_resourcesUsedVisualPrefab;
	public Transform m_placeForRabbit;
	public Transform glowEffect;

	[Header ( "Work" )]
	public Transform m_workplaceButton;
	public Transform m_workplaceButtonPendingAnim;
	public Transform m_workProgresVisualization;
	public Image m_workProgressBar;
	public Text m_workTimeText;
	public Image WorkOutputIcon;
	public Text WorkOutputText;

	CollectableResource m_collectableResource;
	RabbitController m_rabbitController;
	ProductionFloor m_productionFloor;

	int m_floorID;
	int m_workplaceID;

	float m_productionTime;
	int m_productionOutput;
	ResourceManager.ResourcesTypes m_productionOutputType;

	const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Workplace;

	string m_savePrefix;

	[SerializeField] Transform [] m_rewardSpawnPositionsGroup1;
	[SerializeField] Transform [] m_rewardSpawnPositionsGroup2;
	[SerializeField] float m_rewardSpawnPositionXMaxChange;
	[SerializeField] float m_rewardSpawnPositionYMaxChange;
	/// <summary>
	/// Saved under the bare save prefix and used as a flag: SpawnCollectable sets it to 1 and
	/// collecting sets it to 0.
	/// </summary>
	int m_numberOfCollectablesReadyToCollect;

	FloorTypes m_floorType;

	bool m_newFloor = true;
	[SerializeField] Transform m_newImage;

	/// <summary>
	/// Initializes the self.
	/// </summary>
	/// <param name="productionTime">Production time.</param>
	/// <param name="productionOutput">Production output.</param>
	/// <param name="productionOutputType">Production output type.</param>
	/// <param name="newSavePrefix">New save prefix.</param>
	/// <param name="floorID">Floor I.</param>
	/// <param name="workplaceID">Workplace I.</param>
	public void InitializeSelf ( FloorTypes floorType, float productionTime, int productionOutput, ResourceManager.ResourcesTypes productionOutputType, string newSavePrefix, int floorID, int workplaceID, ProductionFloor productionFloor ) {
		m_floorType = floorType;
		m_workProgresVisualization.gameObject.SetActive ( false );
		m_workplaceID = workplaceID;
		m_floorID = floorID;
		m_productionTime = productionTime;
		m_productionOutputType = productionOutputType;
		m_productionOutput = productionOutput;
		m_productionFloor = productionFloor;
		// The button is shown on every initialisation; LoadRabbitToWorkplace hides it again when a
		// saved worker is restored.
		EnableWorkplaceButton ();
		m_savePrefix = newSavePrefix;

		// Registers as a listener once, however often it is initialised; OnUpgradeBeforeDestroy
		// takes it off again.
		CollectablesManager.Singleton.AddCollectedResourceListner ( this );
		OrderManager.Singleton.AddOrderListner ( this );
	}

	public void LoadWorkplace () {
		// A missing key (-1) means no worker search has been made here, so the new mark shows.
		// OnSearchForWorkerRabbit saves 1, which hides it for good.
		if ( GameSaveManager.Singleton.GetInt ( m_savePrefix + "newImage", -1 ) == -1 ) {
			m_newImage.gameObject.SetActive ( true );
			m_newFloor = true;
		} else {
			m_newImage.gameObject.SetActive ( false );
		}
		m_numberOfCollectablesReadyToCollect = GameSaveManager.Singleton.GetInt ( m_savePrefix, 0 );
	}

	/// <summary>
	/// After a floor move: the new floor ID and keys; the "new" mark, a waiting collectable and the
	/// worker here (the button is hidden while one is) follow to them.
	/// </summary>
	public void UpdateWorkplaceToNewPosition ( int floorID, string newSavePrefix ) {
		// The old ID is taken before the floor ID changes, so the collectables manager can move
		// its entry from the old ID to the new one.
		string oldListnerId = GetListnerId ();
		m_floorID = floorID;
		m_savePrefix = newSavePrefix;
		// An active mark is saved as -1, the same as a missing key, so LoadWorkplace shows it
		// again.
		GameSaveManager.Singleton.SetInt ( m_savePrefix + "newImage", m_newImage.gameObject.activeSelf ? -1 : 1 );
		CollectablesManager.Singleton.ChangeListnerId ( oldListnerId, GetListnerId (), m_productionOutputType );
		// Only a rabbit already at work, shown by the hidden button, is walked to the new place.
		if ( m_rabbitController != null && !m_workplaceButton.gameObject.activeSelf ) {
			m_rabbitController.MoveRabbitToWorkplace ( m_placeForRabbit, this, m_workplaceID, m_floorID );
		}
	}

	public void SaveWorkplace () {
		GameSaveManager.Singleton.SetInt ( m_savePrefix, m_numberOfCollectablesReadyToCollect );
		GameSaveManager.Singleton.Resave ();
	}

	/// <summary>
	/// Sends the rabbit to workplace.
	/// </summary>
	/// <param name="rabbitController">Rabbit controller.</param>
	public void SendRabbitToWorkplace ( RabbitController rabbitController ) {
		rabbitController.SendRabbitToWorkplace ( m_placeForRabbit, this, m_workplaceID, m_floorID );
		m_rabbitController = rabbitController;
		m_workplaceButton.gameObject.SetActive ( false );
		// The minigame starts one second after the rabbit is sent, through StarMinigameDelayed.
		StartCoroutine ( StarMinigameDelayed () );
	}
	IEnumerator StarMinigameDelayed () {
		yield return new WaitForSeconds ( 1.0f );
		StarMinigame ();
	}
	public void LoadRabbitToWorkplace ( RabbitController rabbitController ) {
		m_rabbitController = rabbitController;
		m_rabbitController.MoveRabbitToWorkplace ( m_placeForRabbit, this, m_workplaceID, m_floorID );
		m_workplaceButton.gameObject.SetActive ( false );
		m_numberOfCollectablesReadyToCollect = GameSaveManager.Singleton.GetInt ( m_savePrefix, 0 );
		// With no collectable pending, the loaded rabbit's work is over: it is sent home with the
		// production time and the button comes back. With one pending, the rabbit stays and the
		// button remains hidden.
		if ( m_numberOfCollectablesReadyToCollect == 0 ) {
			m_rabbitController.SendRabbitHomeFromWorkplace ( ( int ) m_productionTime );
			EnableWorkplaceButton();
		}
	}

	/// <summary>
	///  enable button to collect pancakes and deneble rabbit text
	/// </summary>
	void EnableWorkplaceButton () {
		m_workplaceButton.gameObject.SetActive ( true );
		UpdatePendingOrderIndicator ();
	}

	void UpdatePendingOrderIndicator () {
		// Returns early while a rabbit is working, so the marker keeps whatever state it had.
		if ( !m_workplaceButton.gameObject.activeSelf ) {
			return;
		}

		int amount = OrderManager.Singleton.GetTotalOrderedAmount ( m_productionOutputType );
		bool showIndicator = false;
		// The marker shows only when orders exceed stock: 10 ordered with 4 in stock shows it,
		// while 10 ordered with 10 in stock does not.
		if ( amount > 0 && amount > ResourceManager.Singleton.GetResourceAmount ( m_productionOutputType ) ) {
			showIndicator = true;
		}
		m_workplaceButtonPendingAnim.gameObject.SetActive ( showIndicator );
	}

	#region EventsAndCallbacks

	/// <summary>
	/// Gets the listner identifier.
	/// </summary>
	/// <returns>The listner identifier.</returns>
	public string GetListnerId () {
		// The building comes from the production floor's floor data, so m_productionFloor must be
		// set by InitializeSelf first. Building Commercial, floor 3 and workplace 1 give
		// "Commercial 3_1".
		TowerManager.BuildingType building = FloorDataManager.Singleton.GetFloorData ( m_productionFloor.GetFloorType () ).m_buildingTpe;

		string id = building.ToString () + " " + m_floorID.ToString () + "_" + m_workplaceID;
		return id;
	}

	public void OnListnersResourceCollected () {
		//SaveData
		m_numberOfCollectablesReadyToCollect = 0;

		// The flag is cleared and saved before the rabbit is sent home, so a restart does not
		// bring back a collected reward.
		GameSaveManager.Singleton.SetInt ( m_savePrefix, m_numberOfCollectablesReadyToCollect );
		GameSaveManager.Singleton.Resave ();

		if ( m_rabbitController != null ) {
			m_rabbitController.SendRabbitHomeFromWorkplace ( ( int ) m_productionTime );
		}
		EnableWorkplaceButton ();
	}

	public void ResourcesUsedVisual ( int resourcesAmount, ResourceManager.ResourcesTypes resType ) {
	}

	// for quest to get production resource type
	public ResourceManager.ResourcesTypes GetWorkplaceProductionType () {
		return m_productionOutputType;
	}
	public int GetWorkplaceProductionAmount () {
		return m_productionOutput;
	}
	/// <summary>
	/// Raises the upgrade before destroy event.
	/// before upgrade send rabbit home
	/// </summary>
	public void OnUpgradeBeforeDestroy () {
		CollectablesManager.Singleton.RemoveCollectedResourceListner ( this );
		OrderManager.Singleton.RemoveOrderListner ( this );
		if ( m_rabbitController != null ) {
			m_rabbitController.WorkplaceUpdatedResendRabbit ();
		}
	}
	public void OnSearchForWorkerRabbit () {
		m_newImage.gameObject.SetActive ( false );
		m_newFloor = false;
		GameSaveManager.Singleton.SetInt ( m_savePrefix + "newImage", 1 );
		GameSaveManager.Singleton.Resave ();
		TowerManager.Singleton.ChooseRabbitForWorkMode ( this );
	}
	#endregion

	public void SpawnCollectable ( int resourceAmount ) {

		EventManager.Singleton.OnProducedResourcesInOfficeEvent ( m_productionOutputType );

		// Set to 1 rather than to the amount; only zero or non-zero is read back.
		m_numberOfCollectablesReadyToCollect = 1;
		// Save resources ready
		GameSaveManager.Singleton.SetInt ( m_savePrefix, m_numberOfCollectablesReadyToCollect );
		GameSaveManager.Singleton.Resave ();

		m_collectableResource = CollectableResource.CreateNewCollectableResource ();
		// The XP is the amount times the type's ratio, truncated, so 7 at a ratio of 1.5 gives 10.
		int resourceToXPRewardRatio = ( int ) ( resourceAmount * ResourceManager.Singleton.ResourceToXPRatio ( m_productionOutputType ) );
		// Spawns at the first position of group 1. The listener ID ties the collectable back to
		// this workplace, so collecting it reaches OnListnersResourceCollected.
		m_collectableResource.Initialize ( resourceAmount, m_productionOutputType, resourceToXPRewardRatio, m_collectResourceMode, m_rewardSpawnPositionsGroup1 [ 0 ].position, ResourceSourceCategory.Workplace, "UpgFloor", GetListnerId() );
	}

	/// <summary>
	/// Gets current rabbit type and how much bonus production it gives.
	/// 0 stands for no rabbit
	/// </summary>
	public int GetCurrentRabbitProductionBonus () {
		if ( m_rabbitController == null ) {
			return 0;
		}
		// Otherwise this is the rabbit's skill level for this workplace's output type.
		return m_rabbitController.GetSkillsController ().GetSkillLevelForReasourceType ( m_productionOutputType );
	}

	/// <summary>
	/// gets current rabbit type
	/// </summary>
	/// <returns>current rabbit type</returns>
	public RabbitTypes GetCurrentRabbitType () {
		if ( m_rabbitController == null ) {
			// With no rabbit, the type reported is Rabbit1.
			return RabbitTypes.Rabbit1;
		}
		return m_rabbitController.GetRabbitType ();
	}

	public void OnNewOrderGenerated () {
		UpdatePendingOrderIndicator ();
	}

	public void OnOrderCompleted () {
		UpdatePendingOrderIndicator ();
	}

	void StarMinigame () {
		// The minigame UI receives this workplace.
		UIManager.Singleton.OnPlayMinigame ( this );
	}

	public float GetTiredTimeInMinutes () {
		// Returns the production time given to InitializeSelf; the same value, truncated to int,
		// is used when the rabbit is sent home.
		return m_productionTime;
	}
}
