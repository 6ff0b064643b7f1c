/*
 * Base quest hook whose VerifyObjective does nothing until a subclass overrides it.
 */
using UnityEngine;

public class QuestLogic : MonoBehaviour
{
    public virtual void VerifyObjective(QuestsManager.QuestEventType type, Object questObjectToVerify)
    {
    }
}
