/*
 * Base quest component whose subclasses hook into QuestInit, IsQuestValid and QuestEnd; QuestLoad
 * runs QuestInit and then ends the quest at once when IsQuestValid reports false. Ending reports
 * m_questReward to QuestsManager, and subclasses raise QuestHintChangedEvent when their hint text
 * changes.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
public class Quest : MonoBehaviour
{
    [SerializeField]
    protected int m_questReward;
    [SerializeField]
    protected string m_localizedQuestHint;

    public int QuestReward { get { return m_questReward; } }

    public virtual string LocalizedQuestHint
    {
        get
        {
            // m_localizedQuestHint is a localization key, and it is resolved on every read.
            return LocalizationSystem.m_Singleton.GetLocalizedString(m_localizedQuestHint);
        }
    }

    public virtual void QuestInit(bool fromload = false)
    {
    }

    public virtual void QuestLoad()
    {
        QuestInit();
        if (!IsQuestValid()) QuestEnd();
    }

    protected virtual void QuestEnd()
    {
        QuestsManager.Singleton.OnQuestEnded(m_questReward);
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual bool IsQuestValid()
    {
        return true;
    }

    public event EventHandler QuestHintChangedEvent;
    protected void OnQuestHintChangedEvent(EventArgs args)
    {
        if (QuestHintChangedEvent != null)
            QuestHintChangedEvent(this, args);
    }
}
