/*
 * One assistant choice in the choose-assistant window: Init spawns its model once under a
 * placeholder, and a press saves the choice, reinitializes every RabbitAssistant under the
 * tutorial manager and closes the window with that type.
 */
using UnityEngine;

public class ChoosRabbitWindowButton : MonoBehaviour {
    [SerializeField] private RabbitAssistant.AssistantType  m_assistType;
    [SerializeField] private Transform                      m_rabbitPlace;

    private ChooseRabbitWindow                              m_chooseRabbitWindow;
    private GameObject                                      m_rabbit;

    public void Init(ChooseRabbitWindow chooseRabbitWindow) {
        m_chooseRabbitWindow    = chooseRabbitWindow;

        if (m_rabbit == null) {
            // The prefab path ends with the enum's integer, so value 2 loads
            // "RabbitAssistant/Assistant2".
            m_rabbit            = (GameObject)Instantiate(Resources.Load("RabbitAssistant/Assistant" + ((int)m_assistType).ToString()), m_rabbitPlace);
        }
    }

    public void OnRabbitPressed() {
        GameSaveManager.Singleton.SetInt("AssistantSavePrefix", (int)m_assistType);
        GameSaveManager.Singleton.Resave();

        // Passing true includes inactive children, so hidden assistants also switch.
        RabbitAssistant[] assistants    = MomTutorialManager.Singleton.GetComponentsInChildren<RabbitAssistant>(true);

        foreach (RabbitAssistant assistant in assistants) {
            assistant.ReinitializeWithSetAssistant((int)m_assistType);
        }

        m_chooseRabbitWindow.OnCloseClicked(m_assistType);
    }
}
