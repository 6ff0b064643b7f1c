/*
 * Quest logic that logs a message when a FloorBuilded event carries a residential TowerFloor.
 */
using UnityEngine;

public class TowerBuildQuest : QuestLogic
{
    public override void VerifyObjective(QuestsManager.QuestEventType type, Object objectToVerify)
    {
        base.VerifyObjective(type, objectToVerify);

        if (type != QuestsManager.QuestEventType.FloorBuilded)
            return;

        // The "as" cast yields null for any other object type, and the next check drops those.
        TowerFloor floor = objectToVerify as TowerFloor;

        if (floor == null)
            return;

        if (floor.GetFloorType() == FloorTypes.ResidentialFloor)
        {
            Debug.Log("ok - zbudowałeś coś trzeba!!!!!");
        }
    }
}
