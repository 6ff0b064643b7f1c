/*
 * Instantiates the visualization prefab for the current game mode under this transform and
 * switches it into sign-window mode.
 */
using UnityEngine;
using System;

public class HUDGameModeDescControl : MonoBehaviour
{
    public static HUDGameModeDescControl Singleton
    {
        get;
        private set;
    }
    public ModeVisPrefab[] m_modeVisPrefabs;

    private ModeVisBase m_currModeVis;

    private void Awake()
    {
        Singleton = this;
    }

    /// <summary>
    /// Each call instantiates another visual, and previous ones stay in place.
    /// </summary>
    public void Initialize()
    {

        m_currModeVis = Instantiate(GetModeVisForCurrMode(), transform.position, transform.rotation) as ModeVisBase;
        m_currModeVis.transform.SetParent(transform);
        // The local scale is reset to one after parenting, because SetParent keeps the world
        // transform.
        m_currModeVis.transform.localScale = Vector3.one;

        m_currModeVis.SwitchVisToSignWindowMode();
    }

    private void OnDestroy()
    {
        Singleton = null;
    }

    public ModeVisBase GetModeVisForCurrMode()
    {
        GameModeBase.GameModeType modeType = GameModeManager.Singleton.CurrGameMode.Tpe;
        for (int i = 0; i < m_modeVisPrefabs.Length; ++i)
        {
            if (m_modeVisPrefabs[i].tpe == modeType)
            {
                return m_modeVisPrefabs[i].visualization;
            }
        }
        // Reached when no entry matches the current mode type. The null that follows makes
        // Initialize fail.
        Debug.LogError("No visualization found");
        return null;
    }

    [Serializable]
    public class ModeVisPrefab
    {
        public GameModeBase.GameModeType tpe;
        public ModeVisBase visualization;
    }
}
