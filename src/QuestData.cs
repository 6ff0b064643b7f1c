/*
 * Asset describing a quest, with its text and the resource type and amount it awards.
 */
using UnityEngine;

public class QuestData : ScriptableObject {
    public const int m_id = 0;
    public string m_description = string.Empty;

    public ResourceManager.ResourcesTypes m_awardType;
    public int                            m_awardAmount;
}
