using UnityEngine;

/// <summary>
/// Tutorial condition that holds only while the current level equals m_levelRequired.
/// </summary>
public class LevelUpCondition : MomTutorial 
{
	public int m_levelRequired = 2;
	
	protected override bool ShouldShowInternal()
	{
		return XPLevelManager.Singleton.GetCurrentLevel() == m_levelRequired;
	}
}
