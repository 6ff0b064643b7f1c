/*
 * Offers the player an optional ad in exchange for either energy or a powerup, and grants that
 * reward once the ad reports success. OnFreePlayDisplayedFirstTime starts a delayed check. The
 * check waits for any client message popup to close, reads the next reward from GameAdsManager,
 * toggles the energy or powerup visuals, and shows the offer only when an ad should be shown.
 * Clicking passes this object to GameAdsManager as the listener. OnAddShowSuccess then grants the
 * cached reward and closes the offer, while OnAddShowFail closes the offer and the dark
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AdsOpportunityInfo : MonoBehaviour, GameAdsManager.Listner {

    public Transform m_childParentObject;

    public Image[] m_powerupImages;
    public Transform[] m_energyRewardParents;
    /// <summary>
    /// Set from the energy amount read at evaluation time; GrantReward uses it to choose energy
    /// over a powerup.
    /// </summary>
    private bool m_rewardIsEnergy = false;

    public Transform m_blackBackground;

    public void Awake()
    {
        m_childParentObject.gameObject.SetActive(false);
    }

    public void OnFreePlayDisplayedFirstTime()
    {
        StartCoroutine(EvaluateDisplayDelayed(1.5f));
    }

    private IEnumerator EvaluateDisplayDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        // Polls once per frame, so the offer never appears on top of a visible client message
        // popup.
        while(ClientMessagePopup.Singleton.IsVisible)
        {
            yield return null;
        }

        m_numEnergyToAdd = GameAdsManager.Singleton.GetEnergyRewardForNextAdd();
        m_powerupToGive = GameAdsManager.Singleton.GetPowerupRewardForNextAdd();

        // A positive energy amount wins; with 0 or less the powerup reward is offered instead.
        m_rewardIsEnergy = (m_numEnergyToAdd > 0);
      
        if(GameAdsManager.Singleton.ShouldShowAdd())
        {
            if(m_rewardIsEnergy)
            {
                //hide all other rewards
                for(int i = 0; i < m_powerupImages.Length; ++i)
                {
                    m_powerupImages[i].gameObject.SetActive(false);
                }
                //show all energy images
                for(int i = 0; i < m_energyRewardParents.Length; ++i)
                {
                    m_energyRewardParents[i].gameObject.SetActive(true);
                }
            }
            else
            {
                //show all powerup rewards
                for(int i = 0; i < m_powerupImages.Length; ++i)
                {
                    m_powerupImages[i].gameObject.SetActive(true);
                }
                //hide all energy images
                for(int i = 0; i < m_energyRewardParents.Length; ++i)
                {
                    m_energyRewardParents[i].gameObject.SetActive(false);
                }

                for(int i = 0; i < m_powerupImages.Length; ++i)
                {
                    // Every powerup image gets the same icon, that of the one powerup that will be
                    // granted.
                    m_powerupImages[i].sprite = PowerupsManager.Singleton.GetPowerup(m_powerupToGive).GetIcon();
                }
            }

            m_childParentObject.gameObject.SetActive(true);
        }
        else
        {
            m_childParentObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These stay -1 until the first evaluation runs; GrantReward uses the values cached there
    /// rather than asking GameAdsManager again.
    /// </summary>
    private int m_numEnergyToAdd = -1;
    private int m_powerupToGive = -1;

    public void OnShowAdClicked()
    {
        GameAdsManager.Singleton.ShowdAdd(this);
        m_blackBackground.gameObject.SetActive(true);
        SharedSoundsManager.Singleton.PlayButtonClick();
    }

    public void OnAddShowSuccess()
    {
        GrantReward();
        m_childParentObject.gameObject.SetActive(false);
    }

    private void GrantReward()
    {
        if(m_rewardIsEnergy)
        {
            CampaignManager.Singleton.AddStaminaCharges(m_numEnergyToAdd, true);
        }
        else
        {
            PowerupsManager.Singleton.AddPowerup(m_powerupToGive, GameConfigManager.Singleton.ConfigData.m_adsPowerupRewardNumber);
        }
    }
    
    public void OnAddShowFail()
    {
        m_blackBackground.gameObject.SetActive(false);
        m_childParentObject.gameObject.SetActive(false);
    }
}
