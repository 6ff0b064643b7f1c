/*
 * Popup listing companions in a horizontal snapping list, with a detailed view for the centered
 * one and the player's crystal count. Show hooks itself up as listener on every companion below
 * it, inactive ones included. It then opens the window, scrolls back to the first companion one
 * frame later and refreshes the crystal text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CompanionsWindow : MonoBehaviour, CompanionsWindowCompanion.Listner, PopupWindow.Listner {

    public PopupWindow m_window;
    public CuteHorizontalList m_list;

    public CompanionsWindowDetailedView m_detailedView;

    public Text m_numCrystals;
    public void Show()
    {
        CompanionsWindowCompanion[] allCompanions = GetComponentsInChildren<CompanionsWindowCompanion>(true);
        
        for(int i = 0; i < allCompanions.Length; ++i)
        {
            allCompanions[i].SetListner(this);
        }

        m_window.Show("companion_window_header", this);
        StartCoroutine(SetListToStart());

        RefreshNumCrystals();
    }

    IEnumerator SetListToStart()
    {
        // Waiting one frame puts the scroll after the frame in which the window was shown.
        yield return null;
        m_list.ScrollListToElement(0);
    }
    public bool OnCloseWindowClicked()
    {
        return true;
    }

    public void OnCompanionClicked(CompanionsWindowCompanion companion)
    {
        // Clicking only scrolls; the detailed view follows once the companion becomes the snap
        // target.
        m_list.ScrollListToElementCute(companion, 0.2f);
    }

    public void OnCompanionBecomeActive(CompanionsWindowCompanion companion)
    {
        m_detailedView.ShowForCompanion(companion);
    }

    public void OnCompanionUnlocked(CompanionBase.Tpe tpe)
    {
        RefreshNumCrystals();
    }

    private void RefreshNumCrystals()
    {
        m_numCrystals.text = CompanionManager.Singleton.NumCrystals.ToString();
    }
}
