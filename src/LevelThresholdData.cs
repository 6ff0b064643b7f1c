/*
 * Asset data: diamonds per level plus a list of branch thresholds, each naming the rabbits,
 * floors, resources and residential floor count it unlocks.
 */
using UnityEngine;
using System;

public class LevelThresholdData : ScriptableObject
{
	[Serializable]
	public struct LevelUnlockData
	{
		public string branchNameId;
		/// <summary>
		/// Level threshold of this branch.
		/// </summary>
		public int levelThreshold;
		public RabbitTypes[] rabbitsUnlocked;
		public FloorTypes[] floorsUnlocked;
		public ResourceManager.ResourcesTypes[] resourcesUnlocked;
		public int residentialFloorsNumberUnlocked;
	}
	
	public int diamondsPerLevel;
	public LevelUnlockData[] levelThresholdData;

}
