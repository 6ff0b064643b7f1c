/*
 * Fills one prize entry with its place range, powerup count and powerup icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestPrize : MonoBehaviour
{
	public Text m_numPowerupsText;
	public Text m_placesText;
	public Image m_powerupImage;
	
	public void Initialize(CachedContestBasicData.Reward reward, int rewardIdx, int contestId)
	{
		string placeString = string.Empty;
		
		// For example, places 4 to 10 give "4 - 10", and a single place 1 gives "1".
		if (reward.placeFrom != reward.placeTo)
			placeString = reward.placeFrom.ToString()+" - "+reward.placeTo.ToString();
		else
			placeString = reward.placeFrom.ToString();
		
		m_placesText.text = placeString;
		
		int powerupIdx = -1;//only one type of rewards available here
		// Full powerups take precedence; otherwise the lesser kind and its count are shown, even
		// if that count is zero.
		if (reward.numPowerups > 0)
		{
			powerupIdx = PowerupsManager.Singleton.GetPowerupIdxForContesName(rewardIdx, contestId);
			m_numPowerupsText.text = reward.numPowerups.ToString();
		}
		else
		{
			powerupIdx = PowerupsManager.Singleton.GetLesserPowerupIdxForContesName(rewardIdx, contestId);
			m_numPowerupsText.text = reward.numLesserPowerups.ToString();
		}
		m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(powerupIdx).GetIcon();
	}
}
