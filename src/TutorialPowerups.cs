/*
 * Answers whether powerups may be offered, based on the coming game type and on the level
 * m_showOnLevelIdx.
 */
using UnityEngine;

public class TutorialPowerups : Tutorial {
    public bool DoesUserKnowPowerups() {
        //allow by default
        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Contest) {
            return true;
        }

        if (InformationExchanger.Singleton.m_nextContestTpe == InformationExchanger.ContestTypes.Tutorial) {
            return false;
        }

        // For other game types the answer is yes once that level has been played or is the one now
        // loading. For example, with m_showOnLevelIdx 3, loading level 3 returns true.
        if(CampaignManager.Singleton.GetLevel(m_showOnLevelIdx).WasEverPlayed) {
            return true;
        }

        if(InformationExchanger.Singleton.m_nextContestOrLevelId == m_showOnLevelIdx) {
            return true;
        }

        return false;
    }
}
