/*
 * Counts completed orders and ends the quest when the count reaches m_numberOfOrdersToComplete.
 * The count is saved under c_saveString after each change. QuestLoad restores it and calls
 * QuestInit(true) so the reset to zero is skipped, and unlike the base QuestLoad it does not check
 * IsQuestValid.
 */
using UnityEngine;
using System;
public class QuestCompleteOrders : Quest
{
    public int m_numberOfOrdersToComplete;
    private int m_numberOfOrdersCompleted;
    private const string c_saveString = "NrOfDoneOrders";

    public override string LocalizedQuestHint
    {
        get
        {
            string locHint = LocalizationSystem.m_Singleton.GetLocalizedString(m_localizedQuestHint);
            // Passes the target for the "%" marker and a progress string such as "2/5" for the "$"
            // marker.
            locHint = LocalizationSystem.m_Singleton.AddParamToText(locHint, "%", m_numberOfOrdersToComplete.ToString());
            locHint = LocalizationSystem.m_Singleton.AddParamToText(locHint, "$", m_numberOfOrdersCompleted.ToString() + "/" + m_numberOfOrdersToComplete.ToString());
            return locHint;

        }
    }

    public override void QuestInit(bool fromload = false)
    {
        base.QuestInit();
        if (!fromload)
        {
            m_numberOfOrdersCompleted = 0;
            GameSaveManager.Singleton.SetInt(c_saveString, m_numberOfOrdersCompleted);
            GameSaveManager.Singleton.Resave();
        }
        EventManager.Singleton.OrderCompleted += CheckForQuestEnd;
    }

    protected override void OnDestroy()
    {
        EventManager.Singleton.OrderCompleted -= CheckForQuestEnd;
        base.OnDestroy();
    }

    public void CheckForQuestEnd(object sender, EventArgs arg)
    {
        // Every OrderCompleted event counts as one order. With a target of 3, the third event
        // makes 3 <= 3 true and ends the quest.
        m_numberOfOrdersCompleted++;
        GameSaveManager.Singleton.SetInt(c_saveString, m_numberOfOrdersCompleted);
        GameSaveManager.Singleton.Resave();
        // Raised after each count so listeners can read LocalizedQuestHint again with the new
        // progress.
        OnQuestHintChangedEvent(EventArgs.Empty);
        if (m_numberOfOrdersToComplete <= m_numberOfOrdersCompleted)
        {
            QuestEnd();
        }
    }

    protected override void QuestEnd()
    {
        EventManager.Singleton.OrderCompleted -= CheckForQuestEnd;
        base.QuestEnd();
    }

    public override void QuestLoad()
    {
        m_numberOfOrdersCompleted = GameSaveManager.Singleton.GetInt(c_saveString, 0);
        QuestInit(true);
    }
}
