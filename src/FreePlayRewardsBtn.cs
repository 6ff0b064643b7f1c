/*
 * Updates the rewards badge: the count is pending server rewards plus unclaimed powerup rewards,
 * and the badge shows only when the sum is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreePlayRewardsBtn : MonoBehaviour
{
    public Text m_numRewardsText;
    public Transform m_numRewardsControl;

    public void OnScreenShow()
    {
        int numPendingRewards = ServerDataCacher.Singleton.RewardsDataHandler.PendingServerRewards + PowerupsManager.Singleton.UnclaimedRewards.Count;
        m_numRewardsControl.gameObject.SetActive(numPendingRewards > 0);

        m_numRewardsText.text = numPendingRewards.ToString();
    }
}
