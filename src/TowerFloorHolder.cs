/*
 * Manages one floor slot of a building. It keeps the slot's type, level and build state in the
 * save under a per-slot key prefix, instantiates the matching floor prefab from Resources under
 * its canvas, and passes floor-specific calls on to that TowerFloor. InitializeSelf must run
 * before LoadFloorHolder or any build call, because every save key is formed from the prefix it
 * sets. A timed build swaps in a construction floor and stores the type to come and an end date;
 * once server time is synced, Update counts down and then builds the stored type. The details
 * window enlarges and recentres the slot and freezes that countdown until it closes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class TowerFloorHolder : MonoBehaviour {
	public RectTransform m_upDownButtons;
	public Canvas m_towerFloorHolderCanvas;
	public Transform m_infoButton;

	/// <summary>
	/// The floor object currently shown. It is null until the first build and is replaced on every
	/// build or upgrade; the forwarding methods at the end assume it is set.
	/// </summary>
	TowerFloor m_towerFloor;
	BuildingController m_buildingController;

	TowerManager.BuildingType m_holderBuilding;
	const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;
	/// <summary>
	/// Key under which the floor type is saved. "_Lvl", "floorTypeAfterBuild" and "_buildEndDate"
	/// are appended to it for the level, the type to build and the build end date, so every save
	/// and load site must use the same suffix spelling.
	/// </summary>
	string m_floorSavePrefix;
	int m_floorID;
	FloorTypes m_floorType;
	int m_floorlvl;

	/// <summary>
	/// Stays default(DateTime) when a build starts before server time is synced; Update treats that
	/// value as "no end date yet".
	/// </summary>
	DateTime m_endBuildTime;
	FloorTypes m_floorTypeAfterBuild;
	bool m_buildingFloor = false;
	/// <summary>
	/// Set while the details window is open. Update skips the build countdown meanwhile, so a build
	/// cannot complete under the open window.
	/// </summary>
	bool m_freezeTimersAndActions = false;

	Vector3 m_normalPosition;

	const string c_floorsFolder = "Floors\\";

	public Transform m_detailsBackground;  // dim background image
	public Transform m_detailsButton;  // button to disable when open details panel
	public Text m_upgradePrice;
	public Transform m_upgradeFloorButton;

	const float c_scaleOnDetailsWindow = 1.15f;
	const float c_translateOnDetailsWindow = 20f;

	/// <summary>
	/// Both overlays start hidden; SetMoveFloorMode and OnOpenDetailsWindow show them later.
	/// </summary>
	void Start () {
		if ( m_detailsBackground ) {
			m_detailsBackground.gameObject.SetActive ( false );
		}
		if ( m_upDownButtons ) {
			m_upDownButtons.gameObject.SetActive ( false );
		}
	}

	public void SetMoveFloorMode( bool mode ) {
		if ( m_upDownButtons ) {
			m_upDownButtons.gameObject.SetActive ( mode );
		}
	}

	void Update () {
		if ( GameVersionManager.Singleton.IsDebugOptionEnabled ( GameVersionManager.EDebugOptions.DEBUG_KEYS_ENABLED ) && Input.GetKeyDown ( "space" ) ) {
			m_upDownButtons.gameObject.SetActive ( true );
		}


		// Nothing below runs until server time is synced, because the build end date is computed
		// from server time.
		if ( ! TimeManagerTD.Singleton.IsTimeSyncedWithServer ) {
			return;
		}

		// building floors
		if ( m_buildingFloor && ! m_freezeTimersAndActions ) {
			// A build started before the sync gets its end date now, from its full build time.
			if ( m_endBuildTime == default ( DateTime ) ) {
				SetDelayedBuildEndDate ( FloorDataManager.Singleton.GetTowerData ( m_holderBuilding ).GetFloorInfo ( m_floorID ).buildTime );
			}
			m_towerFloor.SetBuildTimer ( m_endBuildTime );
			// The floor's timer display is refreshed every frame from the end date, and the build
			// finishes on the first frame whose server time is past it.
			if ( TimeManagerTD.Singleton.GetCurrDateTime () > m_endBuildTime ) {
				EndDelayedBuildFloor ();
			}
		}
	}

	/// <summary>
	/// Loads the floor holder.
	/// </summary>
	public void LoadFloorHolder () {
		// The type defaults to -1 when nothing is saved for this slot. A saved construction type
		// resumes a timed build, and any other type except None is rebuilt at its saved level.
		m_floorType = ( FloorTypes ) GameSaveManager.Singleton.GetInt ( m_floorSavePrefix, -1 );

		if ( m_floorType == FloorTypes.ResidentialFloor ) {
			m_infoButton.gameObject.SetActive ( false );
		}

		m_floorlvl = GameSaveManager.Singleton.GetInt ( m_floorSavePrefix + "_Lvl", 0 );
		if ( m_floorType == FloorTypes.InConstruction || m_floorType == FloorTypes.InConstructionResidential ) {
			LoadDelayedBuildFloor ();
		} else if ( m_floorType != FloorTypes.None ) {
			BuildLeveledFloor ( m_floorType );
		}
	}

	public TowerManager.BuildingType BuildingType{ get{ return m_holderBuilding; } }

	/// <summary>
	/// Initializes the self.
	/// </summary>
	public void InitializeSelf ( int floorID, string buildingSavePrefix, BuildingController buildingController ) {
		// The level starts at 0 here and LoadFloorHolder later reads the saved one. Example
		// prefix: building prefix "B" and ID 4 give "B_floor_4".
		m_floorlvl = 0;
		m_buildingController = buildingController;
		m_holderBuilding = buildingController.BuildingType;
		m_floorID = floorID;
		m_floorSavePrefix = buildingSavePrefix + "_floor_" + m_floorID.ToString ();
	}

	/// <summary>
	/// Places the floor in position of ID.
	/// </summary>
	/// <param name="newFloorID">New floor I.</param>
	public void PlaceFloorInPositionOfID ( int newFloorID ) {
		// Floors are 245 units apart in local space, the same as TowerManager.c_floorHeight, so ID
		// 3 sits at y = 735.
		this.transform.localPosition = new Vector3 ( 0, 245 * newFloorID, 0 );
		m_floorID = newFloorID;
		// The holder's keys move with it: the prefix takes the new ID and the type and level are
		// saved under it.
		m_floorSavePrefix = m_floorSavePrefix.Substring ( 0, m_floorSavePrefix.LastIndexOf ( '_' ) + 1 ) + m_floorID.ToString ();
		GameSaveManager.Singleton.SetInt ( m_floorSavePrefix, ( int ) m_floorType );
		GameSaveManager.Singleton.SetInt ( m_floorSavePrefix + "_Lvl", m_floorlvl );
		// A floor being built takes its type-to-be and end time along.
		if ( m_buildingFloor ) {
			GameSaveManager.Singleton.SetInt ( m_floorSavePrefix + "floorTypeAfterBuild", ( int ) m_floorTypeAfterBuild );
			PeriodicFeatureTimerCharges.SaveDateTimeNoResave ( m_floorSavePrefix + "_buildEndDate", m_endBuildTime );
		}
		// The floor updates its own position state last, after the holder's keys have moved.
		m_towerFloor.UpdateFloorToNewPosition ( newFloorID );
	}

	public void MoveFloorUP () {
		// Both move methods pass the pair to SwapFloors as (higher ID, lower ID).
		m_buildingController.SwapFloors ( m_floorID + 1, m_floorID );
	}

	public void MoveFloorDown () {
		m_buildingController.SwapFloors ( m_floorID, m_floorID - 1 );
	}

	#region BuildFloor

	public FloorTypes FloorTpe{ get{ return m_floorType; } }

	/// <summary>
	/// Builds the floor.
	/// </summary>
	/// <param name="floorType">Floor type.</param>
	public void BuildFloor ( FloorTypes floorType ) {
		// clean old floor
		m_floorType = floorType;

		// destroy prev floor
		if ( m_towerFloor != null ) {
			// The old floor is destroyed here without OnUpgradeBeforeDestroy, unlike in
			// BuildLeveledFloor.
			Destroy ( m_towerFloor.gameObject );
		}
		// build new floor
		if ( floorType != FloorTypes.None ) {
			// Builds the level-0 prefab of the type under the holder's canvas, then saves the type
			// at once with a resave, so a construction or minigame floor is what reloads after a
			// restart. With None, nothing is instantiated or saved.
			GameObject newFloor = ( GameObject ) Instantiate ( Resources.Load ( FloorDataManager.Singleton.GetFloorPrefabString ( floorType ) ), m_towerFloorHolderCanvas.transform, false );
			newFloor.transform.localPosition = Vector3.zero;
			m_towerFloor = newFloor.GetComponent<TowerFloor> ();
			m_towerFloor.InitializeFloor ( m_floorID, floorType, m_floorlvl, this );

			GameSaveManager.Singleton.SetInt ( m_floorSavePrefix, ( int ) floorType );
			GameSaveManager.Singleton.Resave ();
		}

		if ( m_floorType == FloorTypes.ResidentialFloor ) {
			m_infoButton.gameObject.SetActive ( false );
		}

		// Runs for every type, None included, so the upgrade button follows the new type and
		// current level.
		SetUpgradeFloorButton ();
	}

	/// <summary>
	/// Used on load and on upgrade: builds the prefab for the current level and lets it restore its
	/// saved state through LoadFloor. The new floor is created before the old one is notified and
	/// destroyed.
	/// </summary>
	void BuildLeveledFloor ( FloorTypes floorType ) {
		TowerFloor prevFloor = null;
		if ( m_towerFloor != null ) {
			prevFloor = m_towerFloor;
		}

		GameObject newFloor;
		// Level 0 uses the base prefab of the type; higher levels use the per-level prefab of
		// m_floorType, which the callers keep equal to floorType.
		if ( m_floorlvl == 0 ) {
			newFloor = ( GameObject ) Instantiate ( Resources.Load ( FloorDataManager.Singleton.GetFloorPrefabString ( floorType ) ), m_towerFloorHolderCanvas.transform, false );
		} else {
			newFloor = ( GameObject ) Instantiate ( Resources.Load ( FloorDataManager.Singleton.GetFloorPrefabString ( m_floorType, m_floorlvl ) ), m_towerFloorHolderCanvas.transform, false );
		}
		newFloor.transform.localPosition = Vector3.zero;
		m_towerFloor = newFloor.GetComponent<TowerFloor> ();
		m_towerFloor.InitializeFloor ( m_floorID, m_floorType, m_floorlvl, this );
		m_towerFloor.LoadFloor ( m_floorID );

		if ( m_floorType == FloorTypes.ResidentialFloor ) {
			m_infoButton.gameObject.SetActive ( false );
		}

		SetUpgradeFloorButton ();

		// after upgrade notify prev floor ( to deltete all workers avaliable to work in it )
		if ( prevFloor != null ) {
			prevFloor.OnUpgradeBeforeDestroy ();
			Destroy ( prevFloor.gameObject );
		}
	}

	public void UpgradeFloorAndPayResources ( bool fromGems = false ) {
		FloorData floorData = FloorDataManager.Singleton.GetFloorData ( m_floorType );

		// The cost is charged for the current level, before the level rises, and is passed to
		// AddResource as a negative amount. At level 1, GetFloorUpgradeCost(type, 1) is subtracted
		// and the floor becomes level 2.
		ResourceManager.Singleton.AddResource ( -FloorDataManager.Singleton.GetFloorUpgradeCost ( m_floorType, m_floorlvl ), floorData.m_upgradeCostResourceType, ResourceSourceCategory.Floor, "UpgFloor", ResourceManager.AddMode.UpToLimt, true );
		if ( FloorDataManager.Singleton.GetFloorMaxUpgradeLevel ( m_floorType ) > m_floorlvl ) {
			m_floorlvl++;
			BuildLeveledFloor ( m_floorType );

			// The new level is saved only after the floor has been rebuilt at it.
			GameSaveManager.Singleton.SetInt ( m_floorSavePrefix + "_Lvl", m_floorlvl );
			GameSaveManager.Singleton.Resave ();
		}
	}

	public void DelayedBuildFloorWithMinigame ( FloorTypes floorType ) {
		// destroy prev floor
		if ( m_towerFloor != null ) {
			GameObject.Destroy ( m_towerFloor.gameObject );
		}
		// The cast needs the ConstructionMinigameFloor prefab to carry that component; the type to
		// build is handed to that floor, not kept by this holder.
		BuildFloor ( FloorTypes.ConstructionMinigameFloor );
		( ( ConstructionMinigameFloor ) m_towerFloor ).SetConstructedFloorType ( floorType );
	}


	public void DelayedBuildFloor ( FloorTypes floorType ) {
		if ( m_towerFloor != null ) {
			m_towerFloor.DestroySelf ();
			m_towerFloor = null;
		}

		// The build time depends on the slot's floor ID in this building's tower data, not on the
		// floor type being built.
		float buildTime = FloorDataManager.Singleton.GetTowerData( m_holderBuilding ).GetFloorInfo ( m_floorID ).buildTime;
		// The flag is set before SetDelayedBuildEndDate, so when time is not yet synced the holder
		// is still in build state for Update to finish.
		m_buildingFloor = true;
		if ( m_holderBuilding == TowerManager.BuildingType.Residential ) {
			BuildFloor ( FloorTypes.InConstructionResidential );
		} else {
			BuildFloor ( FloorTypes.InConstruction );
		}
		( ( ConstructionFloor ) m_towerFloor ).StartingFloorAlpha ();
		m_floorTypeAfterBuild = floorType;
		// BuildFloor has already saved the construction type under the prefix; this key keeps the
		// type to build, which EndDelayedBuildFloor later reads back from the save.
		GameSaveManager.Singleton.SetInt ( m_floorSavePrefix + "floorTypeAfterBuild", ( int ) floorType );
		GameSaveManager.Singleton.Resave ();
		SetDelayedBuildEndDate ( buildTime );
	}

	void SetDelayedBuildEndDate ( float delay ) {
		// cannot build floors until online; Update sets the end date once synced
		if ( ! TimeManagerTD.Singleton.IsTimeSyncedWithServer ) {
			return;
		}
		// The delay is in seconds and truncated to whole seconds, so 90.7 gives an end 90 s after
		// the current server time.
		m_endBuildTime = TimeManagerTD.Singleton.GetCurrDateTime () + new TimeSpan ( 0, 0, ( int ) delay );

		// cant use player prefs for date time, using save file instead
		PeriodicFeatureTimerCharges.SaveDateTimeNoResave ( m_floorSavePrefix + "_buildEndDate", m_endBuildTime );
		m_buildingFloor = true;
		GameSaveManager.Singleton.Resave ();
	}

	void LoadDelayedBuildFloor () {
		// logic for live building:
		// get end time
		m_endBuildTime = PeriodicFeatureTimerCharges.LoadDateTime ( m_floorSavePrefix + "_buildEndDate" );
		// Reads -1 when the key is missing.
		m_floorTypeAfterBuild = ( FloorTypes ) GameSaveManager.Singleton.GetInt ( m_floorSavePrefix + "floorTypeAfterBuild", -1 );
		// Reloads as the construction floor of its building, as DelayedBuildFloor built it.
		if ( m_holderBuilding == TowerManager.BuildingType.Residential ) {
			BuildFloor ( FloorTypes.InConstructionResidential );
		} else {
			BuildFloor ( FloorTypes.InConstruction );
		}
		m_buildingFloor = true;
	}
	// button for paying to end delayed build
	public void OnSpeedUpBtnClick () {
		// Ends the build at once, without checking m_endBuildTime.
		EndDelayedBuildFloor ();
	}

	void EndDelayedBuildFloor () {
		m_buildingFloor = false;
		// The target type comes from the save rather than from m_floorTypeAfterBuild.
		m_floorType = ( FloorTypes ) GameSaveManager.Singleton.GetInt ( m_floorSavePrefix + "floorTypeAfterBuild", -1 );
		// load floor that should build after
		if ( m_floorType != FloorTypes.None ) {
			//residential has minigame to build decorations before rabbit will be avaliable
			if ( m_floorType == FloorTypes.ResidentialFloor ) {
				// BuildFloor saves this minigame type as the slot's type, so a restart reloads the
				// decoration minigame.
				BuildFloor ( FloorTypes.DecorateResidentialMinigameFloor );
			} else {
				BuildFloor ( m_floorType );
			}
		}
	}
	#endregion

	public void OnOpenDetailsWindow () {
		// The normal position is stored before moving so OnCloseDetailsWindow can restore it. The
		// slot is scaled by 1.15, moved to the camera's height and shifted 20 units toward
		// negative z.
		m_normalPosition = this.transform.localPosition;

		m_detailsBackground.gameObject.SetActive ( true );
		m_detailsButton.gameObject.SetActive ( false );

		gameObject.transform.localScale = new Vector3 ( c_scaleOnDetailsWindow, c_scaleOnDetailsWindow, 1 );
		this.transform.localPosition = new Vector3 ( this.transform.localPosition.x , Camera.main.transform.localPosition.y, this.transform.localPosition.z - c_translateOnDetailsWindow);

		m_freezeTimersAndActions = true;
		m_towerFloor.OnOpenDetailsWindow ();
	}

	public void OnOpenFloorShop () {
		UIManager.Singleton.OpenFloorShop ( this );
	}

	public void OnCloseDetailsWindow () {
		m_detailsButton.gameObject.SetActive ( true );
		m_detailsBackground.gameObject.SetActive ( false );

		gameObject.transform.localScale = Vector3.one;
		this.transform.localPosition = m_normalPosition;
		m_freezeTimersAndActions = false;
	}

	public void OnUpgradeFloorButton () {
		FloorData floorData = FloorDataManager.Singleton.GetFloorData ( m_floorType );
		// With enough of the cost resource, the upgrade is paid at once. Otherwise the shortage
		// window gets UpgradeFloorAndPayResources as its callback, together with the cost and the
		// resource type.
		if ( ResourceManager.Singleton.GetResourceAmount ( floorData.m_upgradeCostResourceType ) >= FloorDataManager.Singleton.GetFloorUpgradeCost ( m_floorType, m_floorlvl ) ) {
			UpgradeFloorAndPayResources ();
		} else {
			UIManager.Singleton.OpenNotEnoughtresourcesWindow ( new UnityAction<bool> ( UpgradeFloorAndPayResources ), FloorDataManager.Singleton.GetFloorUpgradeCost ( m_floorType, m_floorlvl ), floorData.m_upgradeCostResourceType );
		}
	}

	/// <summary>
	/// This and the forwarders below require a floor to exist in m_towerFloor.
	/// </summary>
	public void ChooseRabbitForWorkMode ( Workplace workplace ) {
		m_towerFloor.ChooseRabbitForWorkMode ( workplace );
	}

	public void EndChooseRabbitForWorkMode () {
		m_towerFloor.EndChooseRabbitForWorkMode ();
	}

	public void SetUpgradeFloorButton () {
		// At max level the button is hidden; otherwise it shows, its price the cost of the next level.
		if ( FloorDataManager.Singleton.GetFloorMaxUpgradeLevel ( m_floorType ) <= m_floorlvl ) {
			m_upgradeFloorButton.gameObject.SetActive ( false );
		} else {
			m_upgradeFloorButton.gameObject.SetActive ( true );
			m_upgradePrice.text = FloorDataManager.Singleton.GetFloorUpgradeCost ( m_floorType, m_floorlvl ).ToString ();
		}
	}

	public void SendRabbitToLoadedWorkplace ( RabbitController rabbit, int workplaceID ) {
		m_towerFloor.SendRabbitToLoadedWorkplace ( rabbit, workplaceID );
	}

	public TowerFloor GetFloor () {
		return m_towerFloor;
	}

	public bool CheckForRabbitOnFloor () {
		return m_towerFloor.GetIfRabbitOnFloor ();
	}
}
