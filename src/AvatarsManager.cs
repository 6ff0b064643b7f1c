using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The avatars a player can pick with their name. The chosen avatar travels with the name as a
/// suffix, "#" and its index ("#" is a sign names may not contain), so every name on a leaderboard
/// shows its player's avatar.
/// </summary>
public class AvatarsManager : MonoBehaviour
{
    [Serializable]
    public class Avatar
    {
        public Sprite avatarSprite;
    }

    private const char c_suffixSign = '#';

    public Avatar[] m_avatars = new Avatar[0];

    public Avatar[] Avatars { get { return m_avatars; } }

    private static AvatarsManager m_singleton = null;

    public static AvatarsManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("AvatarsManager"));
                m_singleton = inst.GetComponent<AvatarsManager>();
                DontDestroyOnLoad(inst);
            }
            return m_singleton;
        }
    }

    public string GetFullAvatarSuffix(int avatarIdx)
    {
        return c_suffixSign + avatarIdx.ToString();
    }

    /// <summary>
    /// Shows a full name: the name without its suffix, and the avatar the suffix names (the first
    /// one for a name without a valid suffix).
    /// </summary>
    public void AssignAvatarAndName(string userName, Text nameText, Image avatarImage)
    {
        int avatarIdx = 0;
        int suffixStart = userName.LastIndexOf(c_suffixSign);
        if (suffixStart >= 0)
        {
            int.TryParse(userName.Substring(suffixStart + 1), out avatarIdx);
            userName = userName.Substring(0, suffixStart);
        }
        if (avatarIdx < 0 || avatarIdx >= m_avatars.Length)
        {
            avatarIdx = 0;
        }

        nameText.text = userName;
        avatarImage.sprite = m_avatars[avatarIdx].avatarSprite;
    }
}
