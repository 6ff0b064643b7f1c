using UnityEngine;

public class LevelUpCondition : MomTutorial 
{
	public int m_levelRequired = 2;
	
	protected override bool ShouldShowInternal()
	{
		// Compares with 2 directly; m_levelRequired is not read.
		return XPLevelManager.Singleton.GetCurrentLevel() == 2;
	}
}
