/*
 * Tutorial condition that shows only while the player has less than one XP point.
 */
using UnityEngine;

public class FirstSessionEverCondition : MomTutorial
{
    protected override bool ShouldShowInternal()
	{
        if (XPLevelManager.Singleton.GetXP() < 1)
        {
            return true;
        }
        else
        {
            return false;
        }
	}
}
