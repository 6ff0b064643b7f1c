/*
 * Spawns an assistant prefab as a child of this object. The prefab is chosen by an assistant
 * number saved under c_RabbitAssistantSavePrefix and appended to c_RabbitAssistantPrefabPath.
 * OnEnable creates it once, and ReinitializeWithSetAssistant replaces it with a given number. The
 * minigame variant creates it or removes it depending on whether the saved number is zero.
 */
using UnityEngine;

public class RabbitAssistant : MonoBehaviour
{
    public enum AssistantType
    {
        None = 0,

        Assistant1,
        Assistant2,
        Assistant3,

        Assistant4,
        Assistant5,


        count
    }

    public const int c_defAssistant = 5;

    /// <summary>
    /// The assistant index is appended to this path, so the default loads the resource
    /// "RabbitAssistant/Assistant5".
    /// </summary>
    public const string c_RabbitAssistantPrefabPath = "RabbitAssistant/Assistant";
    public const string c_RabbitAssistantSavePrefix = "AssistantSavePrefix";

    private GameObject m_rabbitAssistant;

    public GameObject Assistant
    {
        get { return m_rabbitAssistant; }
    }

    void OnEnable()
    {
        InitializeIfAble();
    }

    public void InitializeIfAble()
    {
        if (m_rabbitAssistant == null)
        {
            int assistant = GameSaveManager.Singleton.GetInt(c_RabbitAssistantSavePrefix, c_defAssistant);
            // A saved 0 (None) is replaced by c_defAssistant and written back, so this path always
            // spawns an assistant.
            if (assistant != 0)
            {
                m_rabbitAssistant = (GameObject)GameObject.Instantiate(Resources.Load(c_RabbitAssistantPrefabPath + assistant), transform);
            }
            else
            {
                GameSaveManager.Singleton.SetInt(c_RabbitAssistantSavePrefix, c_defAssistant);
                GameSaveManager.Singleton.Resave();
                m_rabbitAssistant = (GameObject)GameObject.Instantiate(Resources.Load(c_RabbitAssistantPrefabPath + c_defAssistant), transform);
            }
        }
    }

    public void ReinitializeWithSetAssistant(int assistType)
    {
        if(m_rabbitAssistant != null)
        {
            Destroy(m_rabbitAssistant);
        }
        // The chosen number is not written to the save here, so it only affects the current
        // instance.
        m_rabbitAssistant = (GameObject)GameObject.Instantiate(Resources.Load(c_RabbitAssistantPrefabPath + assistType), transform);
    }

    public void InitializeDecorateSalesDeptMinigameAssistant()
    {
        // Here a missing save defaults to 0, so no assistant appears without a stored choice,
        // unlike InitializeIfAble, which falls back to c_defAssistant.
        int assistant = GameSaveManager.Singleton.GetInt(c_RabbitAssistantSavePrefix, 0);
        
        if (m_rabbitAssistant == null)
        {
            if (assistant != 0)
            {
                m_rabbitAssistant = (GameObject)GameObject.Instantiate(Resources.Load(c_RabbitAssistantPrefabPath + assistant), transform);
            }
        }
        else
        {
            if (assistant == 0)
            {
                Destroy(m_rabbitAssistant);
                // Unity's Destroy takes effect at the end of the frame, so clearing the field
                // makes later null checks see the assistant as gone right away.
                m_rabbitAssistant = null;
            }
        }
    }
}
