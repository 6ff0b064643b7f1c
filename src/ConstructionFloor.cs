/*
 * The placeholder floor shown while a floor is under construction. It displays the time left, lets
 * the player pay gems to finish early, and can fade in its empty and curtain sprites. Finishing
 * early is left to the owning floor holder; this class only charges the gems, plays feedback and
 * calls m_floorHolder.OnSpeedUpBtnClick.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class ConstructionFloor : TowerFloor
{

    public Text m_upgradeTimer;

    [SerializeField]
    Text m_speedUpCostText;
    [SerializeField]
    int m_speedUpGemsCost = 12;

    [SerializeField]
    SpriteRenderer m_emptySprite;
    [SerializeField]
    SpriteRenderer m_curtainSprite;

    const ResourceSourceCategory c_sourceForResourcesAnalytics = ResourceSourceCategory.Floor;

    Coroutine StartingAlphaCoroutine;
    [SerializeField]
    float m_alphafactor;
    Color m_color;

    private void Awake()
    {
        m_speedUpCostText.text = m_speedUpGemsCost.ToString();
    }

    public override void SetBuildTimer(DateTime time)
    {
        // Without server-synced time the label is left unchanged.
        if (!TimeManagerTD.Singleton.IsTimeSyncedWithServer)
        {
            return;
        }

        if (m_upgradeTimer != null)
        {
            TimeSpan t = time - TimeManagerTD.Singleton.GetCurrDateTime();
            // Seconds is the 0–59 component, so 2 minutes 5 seconds shows "2:05"; Minutes likewise
            // drops whole hours.
            if (t.Seconds < 10)
            {
                m_upgradeTimer.text = t.Minutes + ":0" + t.Seconds;
            }
            else
            {
                m_upgradeTimer.text = t.Minutes + ":" + t.Seconds;
            }
        }
    }

    public void OnSpeedUpBtnClick()
    {

        if (ResourceManager.Singleton.GetResourceAmount(ResourceManager.ResourcesTypes.Gems) >= m_speedUpGemsCost)
        {
            SpeedUpConstruction();
        }
        else
        {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitBtnClick);
            // With too few gems nothing is charged; only a sound and the popup are shown.
            ConfirmationPopup.Singleton.Show("not_enough_gems");
        }
    }

    void SpeedUpConstruction()
    {
        ResourceManager.Singleton.AddResource(-m_speedUpGemsCost, ResourceManager.ResourcesTypes.Gems, ResourceSourceCategory.Floor, "ConstrSpeedUp");

        SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitSpeedUp);

        ResourceManagerVisual.Singleton.ShowDecreaseEffectWorld(m_floorHolder.transform.position, -m_speedUpGemsCost, ResourceManager.ResourcesTypes.Gems);

        // Called only after the gems were deducted above.
        m_floorHolder.OnSpeedUpBtnClick();
    }

    public void StartingFloorAlpha()
    {
        StartingAlphaCoroutine = StartCoroutine(StartingFloorAlphaCoroutine());
    }

    IEnumerator StartingFloorAlphaCoroutine()
    {
        while (true)
        {
            // Alpha rises by elapsed time, so a fade from 0 takes about one second; the sprites
            // get the value above 1 before the loop ends.
            m_alphafactor += Time.deltaTime;

            m_color = m_emptySprite.color;
            m_color.a = m_alphafactor;
            m_emptySprite.color = m_color;

            m_color = m_curtainSprite.color;
            m_color.a = m_alphafactor;
            m_curtainSprite.color = m_color;
            if (m_alphafactor > 1)
            {
                yield break;
            }
            yield return null;
        }
    }


}
