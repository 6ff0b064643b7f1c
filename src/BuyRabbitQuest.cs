/*
 * Quest logic that only logs a message when a BuyRabbit event arrives and ignores every other
 * event type.
 */
using UnityEngine;

public class BuyRabbitQuest : QuestLogic
{
    public override void VerifyObjective(QuestsManager.QuestEventType type, Object objectToVerify)
    {
        if (type != QuestsManager.QuestEventType.BuyRabbit)
            return;

        Debug.Log("ok - kupiłeś królika!!!!!");
    }
}
