/*
 * Shows the companion's charges as a row of indicators. Full indicators cover the filled charges,
 * and empty ones cover the remaining slots up to the needed count. Start hides everything,
 * registers with GameCompanionManager and draws once, and each listener callback redraws.
 */
using UnityEngine;

public class HUDCompanionCharges : MonoBehaviour, GameCompanionManager.Listner
{
    public Transform[] m_fullIndicators;
    public Transform[] m_emptyIndicators;

    private void Start()
    {
        for (int i = 0; i < m_fullIndicators.Length; ++i)
        {
            m_fullIndicators[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_emptyIndicators.Length; ++i)
        {
            m_emptyIndicators[i].gameObject.SetActive(false);
        }

        GameCompanionManager.Singleton.AddListner(this);
        UpdateVisualization();
    }

    private void UpdateVisualization()
    {
        // Without a companion both counts stay 0, so every indicator is hidden.
        int numIndicators = 0;
        int charges = 0;
        if (GameCompanionManager.Singleton.HasCompanion)
        {
            charges = GameCompanionManager.Singleton.CompanionCharges;
            numIndicators = GameCompanionManager.Singleton.NeededCompanionCharges;
        }

        for (int i = 0; i < m_fullIndicators.Length; ++i)
        {
            // Full indicators fill from index 0. A charge count larger than the array simply fills
            // the whole array.
            m_fullIndicators[i].gameObject.SetActive(i < charges);
        }
        for (int i = 0; i < m_emptyIndicators.Length; ++i)
        {
            // Example: with 2 charges and 5 needed, full indicators 0 and 1 show and empty
            // indicators 2, 3 and 4 show.
            m_emptyIndicators[i].gameObject.SetActive(i >= charges && i < numIndicators);
        }
    }

    public void OnCompanionCreated()
    {
        UpdateVisualization();
    }

    public void OnNumChargesChanged()
    {
        UpdateVisualization();
    }
}
