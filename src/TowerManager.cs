/*
 * Holds the tower's commercial and residential buildings as a scene singleton and routes
 * tower-wide requests to one or both of them by BuildingType. Start loads both buildings under
 * fixed save prefixes, seeds a new game with its first commercial floor, and only then initializes
 * quests. For choosing a worker, ChooseRabbitForWorkMode asks the residential building for workers
 * and then reads two candidate floors recorded through SetFloorToCenterCameraOn. It scrolls the
 * camera to the better of them and opens the workplace list.
 */
using UnityEngine;
using UnityEngine.Events;

public class TowerManager : MonoBehaviour {
	/// <summary>
	/// None is -1 and Count follows the real buildings; the lookups below return -1 or null for any
	/// value other than Commercial or Residential.
	/// </summary>
	public enum BuildingType {
		None = -1,
		Commercial = 0,
		Residential = 1,
		Count
	}
	[SerializeField] BuildingController m_residentialBuilding;
	[SerializeField] BuildingController m_commercialBuilding;
	public BuildingController ResidentialBuilding { get { return m_residentialBuilding; } }
	public BuildingController CommercialBuilding { get { return m_commercialBuilding; } }
	public int ReceptionLvl { set ; get ; }

	/// <summary>
	/// Vertical spacing of floors; TowerFloorHolder places floors with the same 245.
	/// </summary>
	public const float c_floorHeight = 245f;
	[SerializeField] TowerFloorHolder m_towerFloorPrefab;
	const string c_commercialBuildingSavePrefix = "Commercial";
	const string c_residentialBuildingSavePrefix = "Residential";

	/// <summary>
	/// Both candidate fields are filled only through SetFloorToCenterCameraOn and are cleared when
	/// a worker search ends.
	/// </summary>
	Transform m_floorToCenterCameraOn; // floor with rabbit waiting for work
	Transform m_floorToCenterCameraOnWIthTiredRabbit; // floor with tired rabbit

	#region Singleton
	private static TowerManager m_singleton;
	public static TowerManager Singleton {
		get {
			return m_singleton;
		}
	}
	/// <summary>
	/// The first instance becomes the singleton, and any later one destroys its whole GameObject.
	/// </summary>
	void Awake () {
		if ( m_singleton == null ) {
			m_singleton = this;
		} else if ( m_singleton != this ) {
			Destroy ( this.gameObject );
		}
	}
	#endregion

	/// <summary>
	/// Starts tower functions
	/// </summary>
	void Start () {
		// Commercial is loaded before residential, and only the commercial building gets the
		// add-floor button.
		m_commercialBuilding.LoadBuilding ( c_commercialBuildingSavePrefix, TowerManager.BuildingType.Commercial );
		m_residentialBuilding.LoadBuilding ( c_residentialBuildingSavePrefix, TowerManager.BuildingType.Residential );

		m_commercialBuilding.InitliazieAddFloorButton ();

		// Zero saved commercial floors marks a new game.
		if ( m_commercialBuilding.GetSavedNumberOfFloors () == 0 ) {
			//  add sales dept at begining
			AddBaseFloors ();
		}

		// Quests are initialized last, once both buildings and any base floor exist.
		QuestsManager.Singleton.Initialize ();

	}

	/// <summary>
	/// Adds the base floors.
	/// </summary>
	public void AddBaseFloors () {
		// first floor is decorated from start
		m_commercialBuilding.AddFloor ( FloorTypes.DecorateSalesDeptMinigameFloor, false );
	}

	/// <summary>
	/// Gets the building height.
	/// </summary>
	/// <returns>The building height.</returns>
	/// <param name="building">Building.</param>
	public float GetBuildingHeight ( TowerManager.BuildingType building ) {
		if ( building == BuildingType.Commercial ) {
			return m_commercialBuilding.GetBuildingHeight ();
		} else if ( building == TowerManager.BuildingType.Residential ) {
			return m_residentialBuilding.GetBuildingHeight ();
		}
		// Any other building value gives -1.
		return -1;
	}

	/// <summary>
	/// Returns the higher building height.
	/// </summary>
	/// <returns>The higher building height.</returns>
	public float GetHigherBuildingHeight () {
		// A tie returns the commercial height, which is the same value.
		if ( m_commercialBuilding.GetBuildingHeight () >= m_residentialBuilding.GetBuildingHeight () ) {
			return m_commercialBuilding.GetBuildingHeight ();
		}
		return m_residentialBuilding.GetBuildingHeight ();
	}

	/// <summary>
	/// Determines whether this instance is floor of type build the specified tpe.
	/// </summary>
	/// <returns><c>true</c> if this instance is floor of type build the specified tpe; otherwise, <c>false</c>.</returns>
	/// <param name="tpe">Tpe.</param>
	public bool IsFloorOfTypeBuild ( FloorTypes tpe ) {
		return m_commercialBuilding.IsFloorOfTypeBuild ( tpe ) || m_residentialBuilding.IsFloorOfTypeBuild ( tpe );
	}

	/// <summary>
	/// Returns number of building floors.
	/// </summary>
	/// <returns>The saved number of floors.</returns>
	/// <param name="building">Building.</param>
	public int GetSavedNumberOfFloors ( BuildingType building ) {
		if ( building == BuildingType.Commercial ) {
			return m_commercialBuilding.GetSavedNumberOfFloors ();
		} else if ( building == BuildingType.Residential ) {
			return m_residentialBuilding.GetSavedNumberOfFloors ();
		}
		return -1;
	}

	/// <summary>
	/// Starts the move floor mode.
	/// </summary>
	public void StartMoveFloorMode () {
		m_commercialBuilding.StartMoveFloorMode ();
		m_residentialBuilding.StartMoveFloorMode ();
	}

	public void ChooseRabbitForWorkMode ( Workplace workplace ) {
		// Only the ready field is reset before the search. The camera then goes to a floor with a
		// ready worker first, and to one with a tired worker only when there is none.
		m_floorToCenterCameraOn = null;
		m_residentialBuilding.ChooseRabbitToWork ( workplace );
		// With neither field filled, a no-rabbits popup is shown and the workplace window is not
		// opened.
		if ( m_floorToCenterCameraOn == null && m_floorToCenterCameraOnWIthTiredRabbit == null ) {
			ConfirmationPopup.Singleton.Show ( "no_rabbits_text", null, ConfirmationPopup.Mode.OK_Only );
			return;
		} else if ( m_floorToCenterCameraOn != null ) {
			TowerSlider.Singleton.ScrollToDestination ( m_floorToCenterCameraOn.position.y, TowerSlider.SliderPlace.Residential );
		} else if ( m_floorToCenterCameraOnWIthTiredRabbit != null ) {
			TowerSlider.Singleton.ScrollToDestination ( m_floorToCenterCameraOnWIthTiredRabbit.position.y, TowerSlider.SliderPlace.Residential );
		}
		// show avaliable workplaces
		UIManager.Singleton.OpenChooseWorkplaceForRabbitWindow ();
		// Both fields are cleared so the next search starts empty.
		m_floorToCenterCameraOn = null;
		m_floorToCenterCameraOnWIthTiredRabbit = null;
	}

	public void EndChooseWorkForRabbitMode ( Transform cameraFocusPlace ) {
		// Scrolls to the given place in the commercial building before closing the window.
		TowerSlider.Singleton.ScrollToDestination ( cameraFocusPlace.position.y, TowerSlider.SliderPlace.Commercial );

		UIManager.Singleton.OnCloseChooseWorkplaceForRabbitWindow ();
	}

	// only callback
	public void OnCloseChooseWorkForRabbitMode () {
		// Called when the window closes: lets the residential building leave choose mode and
		// clears both fields.
		m_residentialBuilding.EndChooseWorkForRabbitMode ();
		m_floorToCenterCameraOn = null;
		m_floorToCenterCameraOnWIthTiredRabbit = null;
	}

	public void SetFloorToCenterCameraOn ( Transform trans, bool rabbitReadyToWorkInFloor ) {
		// The first call marked ready takes the ready field, and any other call fills the tired
		// field only while it is empty. Calls (A, ready), (B, ready), (C, tired) leave A as ready
		// and B as tired.
		if ( m_floorToCenterCameraOn == null && rabbitReadyToWorkInFloor ) {
			m_floorToCenterCameraOn = trans;
		} else if ( m_floorToCenterCameraOnWIthTiredRabbit == null ) {
			m_floorToCenterCameraOnWIthTiredRabbit = trans;
		}
	}

	public void BuildResidentialRoom () {
		// A new residential room is added as ResidentialFloor with false for the second argument,
		// as the base commercial floor is.
		m_residentialBuilding.AddFloor ( FloorTypes.ResidentialFloor, false );
	}

	public void SendRabbitToLoadedWorkplace ( RabbitController rabbit, int floorID, int workplaceID ) {
		// Loaded workers are routed to the commercial building only.
		m_commercialBuilding.SendRabbitToLoadedWorkplace ( rabbit, floorID, workplaceID );
	}

	public TowerFloor GetFloor ( int floorId, BuildingType buildingType ) {
		if ( buildingType == BuildingType.Commercial ) {
			return m_commercialBuilding.GetFloor ( floorId );
		} else if ( buildingType == BuildingType.Residential ) {
			return m_residentialBuilding.GetFloor ( floorId );
		}
		return null;
	}

	public int GetNumberOfRabbitInTower () {
		return m_residentialBuilding.GetNumberOfRabbitInTower ();
	}
}
