/*
 * Ends after a rabbit purchase once the tower holds at least m_numberOfRabbit rabbits, or on any
 * purchase when m_ignoreNumberOfRabbit is set.
 */
using UnityEngine;
using System;
public class QuestBuyRabbit : Quest
{
    public int m_numberOfRabbit;
    public bool m_ignoreNumberOfRabbit;
    public override void QuestInit(bool fromload = false)
    {
        base.QuestInit();
        EventManager.Singleton.BuyRabbitEvent += CheckForQuestEnd;
    }

    public override bool IsQuestValid()
    {
        if (m_ignoreNumberOfRabbit)
            return m_ignoreNumberOfRabbit;
        // The quest stays valid only while the target is unmet: with a target of 3 and 2 rabbits
        // it is valid, and with 3 rabbits it is not.
        return m_numberOfRabbit > TowerManager.Singleton.GetNumberOfRabbitInTower();
    }

    protected override void OnDestroy()
    {
        EventManager.Singleton.BuyRabbitEvent -= CheckForQuestEnd;
        base.OnDestroy();
    }

    public void CheckForQuestEnd(object sender, EventArgs arg)
    {
        if (m_ignoreNumberOfRabbit || m_numberOfRabbit <= TowerManager.Singleton.GetNumberOfRabbitInTower())
        {
            QuestEnd();
        }
    }

    protected override void QuestEnd()
    {
        EventManager.Singleton.BuyRabbitEvent -= CheckForQuestEnd;
        base.QuestEnd();
    }
}
