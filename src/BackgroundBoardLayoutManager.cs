/*
 * On start, picks one child background layout from those not excluded for the current game mode,
 * activates only that one and deactivates the rest. Both the layout choice and the heavy-snow
 * switch are derived from the next contest or level id. The layout index is a fixed function of
 * that id, and the snow roll comes from a generator seeded with it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackgroundBoardLayoutManager : MonoBehaviour
{
    public Transform m_heavySnow;

	void Start()
	{
        CreateRandomLayout();
	}

    void CreateRandomLayout()
    {
        // Passing true also collects layouts on inactive children, so layouts hidden by an earlier
        // choice stay candidates.
        List<BackgroundBoardLayout> chlidLayouts = new List<BackgroundBoardLayout>(GetComponentsInChildren<BackgroundBoardLayout>(true));

        for (int i = 0; i < chlidLayouts.Count; ++i )
        {
            if (chlidLayouts[i].m_excludeForModes.Contains(GameModeManager.Singleton.CurrGameMode.Tpe))
            {
                chlidLayouts.RemoveAt(i);
                // Stepping back re-checks index i, because RemoveAt shifts the next layout into
                // that slot.
                --i;
            }
        }
        
        // Example: id 4 gives 4 * 2 + 3 = 11, and with 3 remaining layouts 11 % 3 = 2, so the
        // third one is chosen.
        int chosenId = (InformationExchanger.Singleton.m_nextContestOrLevelId * 2 + 3) % chlidLayouts.Count; // this gives us a new and interesting series

        for (int i = 0; i < chlidLayouts.Count; ++i)
        {
            chlidLayouts[i].gameObject.SetActive(chosenId == i);
        }

        chlidLayouts[chosenId].ShowLayout();
        
        RandomGenerator ranGen = new RandomGenerator();
        // The seed differs from the layout formula by 2, so snow and layout use separate numbers
        // from the same id.
        ranGen.Initialize(InformationExchanger.Singleton.m_nextContestOrLevelId * 2 + 5);

        m_heavySnow.gameObject.SetActive( ranGen.Range(0, 3) == 0 );
    }


}
