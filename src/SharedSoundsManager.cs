/*
 * A MonoBehaviour that collects the SharedSoundsManagerSound components under it and plays them by
 * ESounds id, reachable through a static Singleton set in Awake and cleared in OnDestroy.
 * PlaySound finds the first child whose sound field matches and returns silently if none does.
 * Sounds flagged playMaxOncePerFrame are recorded in a per-frame list that LateUpdate empties, so
 * each of them plays at most once per frame. The ball puff sound is also limited in time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharedSoundsManager : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake, so sound children added later are not found.
    /// </summary>
    private SharedSoundsManagerSound[] m_Sounds;

    /// <summary>
    /// TotalScoreIncrease is set to 5, so no member has the value 4 and each later member is one
    /// higher than its position suggests. Count is only used as a list capacity.
    /// </summary>
    public enum ESounds
    {
        None = -1,
        ButtonClick,
        PowerupUsed,
        ScoreCounterIncrease,
        BallGatherPositive,
        TotalScoreIncrease = 5,
        BallGatherNegative,
        BallEndPuff,
        ScoreCounterScoreLost,
        UniversalBallCreated,
        BallMultiplayerCarryStarted,
        Tount_1,
        Tount_2,
        Tount_3,
        Tount_4,
        Tount_5,
        CosmicFestival,
        ScoreCounterIncreaseSpecial,
        MenuPanelFadeIn,    
        MenuCollectRewardSound,
        ScoreCounterScoreLostCommon,
        DestroBrickFreezeEffect,
        MenuShowSound,
        RaysSelected, 
        CompanionWork,
        CompanionAppear,
        ButtonAppearEffect,
        RaysSelectedQuick,
        LevelFinishedSound,
        CompanionScrollSound,
        InGameStarAppear,
        LevelFinishedSoundFail,
        RabbitClosePopUp,
        RabbitBtnClick,
        RabbitBtnDisabledClick,
        RabbitDecreaseCurrency,
        RabbitIncreaseCurrency,
        RabbitStorageFull,
        RabbitSpeedUp,
        RabbitLevelUp,
        RabbitOrderShipped,
        BrickFall,
        DecorationButtons,
        RocketPartBuild,
        RocketThrusters,
        PillowButton,
        MinigamePoductProduced,
        MinigameTimeCountdown,
        MinigameFruiFail,
        MinigameFruitToJuice,
        MinigameBadTap,
        Count
    }

    /// <summary>
    /// Null before Awake and after OnDestroy; if several instances exist, the last one to wake
    /// wins.
    /// </summary>
    private static SharedSoundsManager m_singleton;
    public static SharedSoundsManager Singleton
    {
        get
        {
            return m_singleton;
        }
    }

    private float m_lastBallPuffSoundTime;
    private List<ESounds> m_soundsThatCameThisFrame = new List<ESounds>((int)ESounds.Count);
    private void Awake()
    {
        m_singleton = this;

        m_Sounds = GetComponentsInChildren<SharedSoundsManagerSound>();
    }

    public void PlayButtonClick()
    {
        PlaySound(ESounds.ButtonClick, 1, false);
    }
    /// <summary>
    /// Example: a puff played at 3.0 s makes a call at 3.4 s return, while a call at 3.5 s plays,
    /// because 0.5 is not under the limit. The puff plays with priority 10 and depends on time
    /// scale.
    /// </summary>
    public void PlayBallPuffSound()
    {
        const float c_minTimeBetweenPuffSounds = 0.5f;
        if (Time.timeSinceLevelLoad - m_lastBallPuffSoundTime < c_minTimeBetweenPuffSounds)
        {
            return;
        }

        m_lastBallPuffSoundTime = Time.timeSinceLevelLoad;
        PlaySound(ESounds.BallEndPuff, 10, true);
    }
    /// <summary>
    /// Only the sign of score matters, and 0 counts as positive; comboIdx and numBalls are not
    /// used. These sounds call Play directly, so they skip the once-per-frame check.
    /// </summary>
    public void PlayBallsCollectedSound(int score, int comboIdx, int numBalls)
    {
        if (score < 0)
        {
            SharedSoundsManagerSound sound = GetSound(ESounds.BallGatherNegative);
            if (sound == null)
            {
                return;
            }
            sound.Play(1, true);
            return;
        }
        SharedSoundsManagerSound positiveSound = GetSound(ESounds.BallGatherPositive);
        if (positiveSound == null)
        {
            return;
        }
        positiveSound.Play(1, true);
    }
    public void PlaySound(ESounds sound, int priority = 1, bool timeScaleDependant = false)
    {
        SharedSoundsManagerSound sharedSound = GetSound(sound);
        if (sharedSound == null)
        {
            return;
        }

        // For flagged sounds, a second request in the same frame is dropped until LateUpdate
        // clears the list.
        if (sharedSound.playMaxOncePerFrame)
        {
            if (m_soundsThatCameThisFrame.Contains(sound))
            {
                return;
            }
            m_soundsThatCameThisFrame.Add(sound);
        }

        sharedSound.Play(priority, timeScaleDependant);
    }
    private SharedSoundsManagerSound GetSound(ESounds sound)
    {
        // Linear search that returns the first child with a matching id, or null.
        for (int i = 0; i < m_Sounds.Length; i++)
        {
            if (m_Sounds[i].sound == sound)
            {
                return m_Sounds[i];
            }
        }
        return null;
    }
    private void LateUpdate()
    {
        // Runs after all Update calls, so the once-per-frame limit resets each frame.
        m_soundsThatCameThisFrame.Clear();
    }

    private void OnDestroy()
    {
        m_singleton = null;
    }
}
