/*
 * Keeps the player's companion unlock states and crystal count in one persistent instance, built
 * from a Resources prefab on first access to Singleton. Initialize loads both from
 * GameSaveManager, and every method that changes them writes the whole set back through Resave.
 * Companions are looked up by type: the order of the prefabs gives each companion its save index,
 * while price and use interval come from GameConfigManager's companion data, with fixed fallbacks.
 * An Awake check removes any copy that the Singleton getter did not create.
 */
using System;
using UnityEngine;

public class CompanionManager : MonoBehaviour
{
	/// <summary>
	/// True only while the Singleton getter instantiates the prefab, so Awake can tell that
	/// instance apart from any other copy.
	/// </summary>
	private static bool s_CreatingInstance = false;

	private static CompanionManager m_Singleton = null;

	public CompanionManager.CompanionInfo[] m_companionPrefabs;

	[Serializable]
	public class CompanionInfo
	{
		public CompanionBase gamePrefab;

		public CompanionInfo()
		{
		}
	}

	public enum ECompanionState
	{
		Locked,
		UnlockedUsed,
		UnlockedNotUsed
	}

	/// <summary>
	/// Holds one entry per element of m_companionPrefabs, at the same index; LoadFromSave sizes and
	/// fills it.
	/// </summary>
	private CompanionManager.ECompanionState[] m_companionUnlockState;

	private int m_numCrystals;

	public int NumCrystals
	{
		get
		{
			return this.m_numCrystals;
		}
	}

	public static CompanionManager Singleton
	{
		get
		{
			if (CompanionManager.m_Singleton == null)
			{
				// Set before Instantiate because Awake runs inside that call and would otherwise
				// destroy the new object.
				CompanionManager.s_CreatingInstance = true;
				GameObject original = (GameObject)Resources.Load("CompanionManager");
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
				CompanionManager.m_Singleton = (CompanionManager)gameObject.GetComponent(typeof(CompanionManager));
				CompanionManager.s_CreatingInstance = false;
				CompanionManager.m_Singleton.Initialize();
			}
			return CompanionManager.m_Singleton;
		}
	}

	private void Awake()
	{
		// Keeps the object made by the getter; any other copy, such as one placed in a scene, is
		// destroyed.
		if (!CompanionManager.s_CreatingInstance && CompanionManager.m_Singleton != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			return;
		}
	}

	private void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.LoadFromSave();
	}

	private void OnDrawGizmos()
	{
		// OnDrawGizmos is called by the Editor; outside Play mode it deletes the object, so no
		// instance stays in a scene being edited.
		if (!Application.isPlaying)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	private void LoadFromSave()
	{
		this.m_companionUnlockState = new CompanionManager.ECompanionState[this.m_companionPrefabs.Length];
		for (int i = 0; i < this.m_companionUnlockState.Length; i++)
		{
			// Saved states are keyed by prefab index, e.g. the third prefab reads "_comp_unl_2",
			// and a missing key gives 0, which is Locked. Reordering m_companionPrefabs therefore
			// moves saved states onto other companions.
			this.m_companionUnlockState[i] = (CompanionManager.ECompanionState)GameSaveManager.Singleton.GetInt("_comp_unl_" + i, 0);
		}
		this.m_numCrystals = GameSaveManager.Singleton.GetInt("_cns_", 0);
		if (GameVersionManager.Singleton.IsDebugOptionEnabled(GameVersionManager.EDebugOptions.UNLIMITED_CRYSTALS))
		{
			// The debug value replaces only the in-memory count, but the next Resave writes it
			// into the save.
			this.m_numCrystals = 10000;
		}
	}

	/// <summary>
	/// Writes every unlock state and the crystal count, then asks GameSaveManager to persist them;
	/// each change calls this.
	/// </summary>
	private void Resave()
	{
		for (int i = 0; i < this.m_companionUnlockState.Length; i++)
		{
			GameSaveManager.Singleton.SetInt("_comp_unl_" + i, (int)this.m_companionUnlockState[i]);
		}
		GameSaveManager.Singleton.SetInt("_cns_", this.m_numCrystals);
		GameSaveManager.Singleton.Resave();
	}

	public CompanionBase GetCompanionPrefab(CompanionBase.Tpe tpe)
	{
		for (int i = 0; i < this.m_companionPrefabs.Length; i++)
		{
			if (this.m_companionPrefabs[i].gamePrefab.CompanionTpe == tpe)
			{
				return this.m_companionPrefabs[i].gamePrefab;
			}
		}
		return null;
	}

	private GameConfigData.CompanionData GetCompanionDataFromConfig(CompanionBase.Tpe tpe)
	{
		for (int i = 0; i < GameConfigManager.Singleton.ConfigData.CompanionsData.Length; i++)
		{
			if (GameConfigManager.Singleton.ConfigData.CompanionsData[i].tpe == tpe)
			{
				return GameConfigManager.Singleton.ConfigData.CompanionsData[i];
			}
		}
		Debug.LogError("No companion of tpe " + tpe.ToString() + " found");
		return null;
	}

	public int GetCompanionCost(CompanionBase.Tpe tpe)
	{
		GameConfigData.CompanionData companionDataFromConfig = this.GetCompanionDataFromConfig(tpe);
		if (companionDataFromConfig != null)
		{
			return companionDataFromConfig.price;
		}
		// Fallback when the config has no entry for tpe; the lookup has already logged an error.
		return 60;
	}

	public int GetCompanionUseInterval(CompanionBase.Tpe tpe)
	{
		GameConfigData.CompanionData companionDataFromConfig = this.GetCompanionDataFromConfig(tpe);
		if (companionDataFromConfig != null)
		{
			return companionDataFromConfig.useInterval;
		}
		return 3;
	}

	public void AddCrystals(int addNum)
	{
		this.m_numCrystals += addNum;
		this.Resave();
	}

	public void SubtractCrystals(int amount)
	{
		this.m_numCrystals -= amount;
		// Clamped at zero: 5 crystals minus 8 leaves 0, not -3. AddCrystals has no such bound.
		if (this.m_numCrystals < 0)
		{
			this.m_numCrystals = 0;
		}
		this.Resave();
	}

	private int GetCompanionIdx(CompanionBase.Tpe tpe)
	{
		for (int i = 0; i < this.m_companionPrefabs.Length; i++)
		{
			if (this.m_companionPrefabs[i].gamePrefab.CompanionTpe == tpe)
			{
				return i;
			}
		}
		return -1;
	}

	public void UnlockCompanion(CompanionBase.Tpe tpe)
	{
		int companionIdx = this.GetCompanionIdx(tpe);
		// Unlocking also marks the companion as used.
		this.m_companionUnlockState[companionIdx] = CompanionManager.ECompanionState.UnlockedUsed;
		this.Resave();
	}

	public bool IsAnyCompanionUnlocked()
	{
		bool flag = false;
		for (int i = 0; i < this.m_companionUnlockState.Length; i++)
		{
			// Unlocked means either UnlockedUsed or UnlockedNotUsed; an empty array yields false.
			flag |= (this.m_companionUnlockState[i] != CompanionManager.ECompanionState.Locked);
		}
		return flag;
	}

	public bool IsCompanionUnlocked(CompanionBase.Tpe tpe)
	{
		int companionIdx = this.GetCompanionIdx(tpe);
		return this.m_companionUnlockState[companionIdx] != CompanionManager.ECompanionState.Locked;
	}

	public bool IsCompanionUsed(CompanionBase.Tpe tpe)
	{
		int companionIdx = this.GetCompanionIdx(tpe);
		return this.m_companionUnlockState[companionIdx] == CompanionManager.ECompanionState.UnlockedUsed;
	}

	public void SetCompanionUsed(CompanionBase.Tpe tpe, bool used)
	{
		int companionIdx = this.GetCompanionIdx(tpe);
		// A locked companion keeps its state, and nothing is saved.
		if (this.m_companionUnlockState[companionIdx] == CompanionManager.ECompanionState.Locked)
		{
			Debug.LogError("Cannot set used for locked companion");
			return;
		}
		if (used)
		{
			this.m_companionUnlockState[companionIdx] = CompanionManager.ECompanionState.UnlockedUsed;
		}
		else
		{
			this.m_companionUnlockState[companionIdx] = CompanionManager.ECompanionState.UnlockedNotUsed;
		}
		this.Resave();
	}

	public string GetLocalizedCompanionDescription(CompanionBase.Tpe tpe)
	{
		// The key puts the enum name of tpe between "comp_" and "_desc".
		return LocalizationSystem.m_Singleton.GetLocalizedString("comp_" + tpe.ToString() + "_desc");
	}
}
