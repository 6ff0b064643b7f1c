/*
 * One leaderboard row. It fills place and score texts, the user's avatar and name, a border chosen
 * by place, and the reward icon and count for the reward bracket that covers the place.
 * Player-only and opponent-only objects are toggled by isPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestLBRecord : MonoBehaviour
{
	public Text m_user;
	public Text[] m_score;
	public Text[] m_place;
	
	public Text m_numPowerups;
	public Image m_powerupImage;
	
	public Image m_avatarImage;
	
	public Image[] m_avatarBorders;
	
	public Transform[] m_playerOnlyObjects; //those are transform to show only in case of player not an opponent
	public Transform[] m_opponentsOnlyObjects;
	
	void Awake()
	{
	}


	public void ShowForPlace(int place, ServerDataCacherLeaderboardsHandler.LBScore score, CachedContestBasicData contestData, bool isPlayer)
	{
		for (int i=0;i<m_playerOnlyObjects.Length;i++)
			m_playerOnlyObjects[i].gameObject.SetActive(isPlayer);
		
		for (int i=0;i<m_opponentsOnlyObjects.Length;i++)
			m_opponentsOnlyObjects[i].gameObject.SetActive(!isPlayer);

		for (int i=0;i<m_place.Length;i++)
			m_place[i].text = place.ToString();
		
		for (int i=0;i<m_score.Length;i++)
			m_score[i].text = score.score.ToString();
		
		AvatarsManager.Singleton.AssignAvatarAndName(score.userName, m_user, m_avatarImage);
		
		// Borders cycle by place; for example, with 3 borders, place 4 uses border 1.
		int avatarBorderIdx = place % m_avatarBorders.Length;
		
		for (int i=0;i<m_avatarBorders.Length;i++)
		{
			m_avatarBorders[i].gameObject.SetActive(i == avatarBorderIdx);
		}
		
		AssignProperPowerupImage(contestData, place);
		
		SetVisible(true);
	}
	
	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Both reward widgets are hidden when the place falls in no bracket or when the bracket grants
	/// nothing.
	/// </summary>
	void AssignProperPowerupImage(CachedContestBasicData contestData, int place)
	{
		int rewardIdx = GetRewardIdxForPlace(contestData, place);
		
		if (rewardIdx < 0) //no reward in this place
		{
			m_powerupImage.gameObject.SetActive(false);
			m_numPowerups.gameObject.SetActive(false);
			return;
		}
		
		
		if (contestData.Rewards[rewardIdx].numLesserPowerups <= 0 && contestData.Rewards[rewardIdx].numPowerups <= 0) //no rewards indeed
		{
			m_powerupImage.gameObject.SetActive(false);
			m_numPowerups.gameObject.SetActive(false);
			return;
		}
			
		
		int powerupIdx = 0;
		int numPowerups = 0;
		// Full powerups take precedence; the lesser kind is shown only when the bracket has no
		// full powerups.
		if (contestData.Rewards[rewardIdx].numPowerups > 0)
		{
			powerupIdx =  PowerupsManager.Singleton.GetPowerupIdxForContesName(rewardIdx, contestData.ContestID);
			numPowerups = contestData.Rewards[rewardIdx].numPowerups;
		}
		else
		{
			powerupIdx = PowerupsManager.Singleton.GetLesserPowerupIdxForContesName(rewardIdx, contestData.ContestID);
			numPowerups = contestData.Rewards[rewardIdx].numLesserPowerups;
		}
		
		m_numPowerups.gameObject.SetActive(true);
		m_powerupImage.gameObject.SetActive(true);
	
		m_numPowerups.text = "x"+numPowerups.ToString();
		m_powerupImage.sprite = PowerupsManager.Singleton.GetPowerup(powerupIdx).GetIcon();
	}
	
	/// <summary>
	/// Returns the first bracket whose placeTo is at least place, and placeFrom is not checked. For
	/// brackets ending at 1, 3 and 10, place 2 gives 1 and place 11 gives -1.
	/// </summary>
	int GetRewardIdxForPlace(CachedContestBasicData contestData, int place)
	{
		for (int i=0;i<contestData.Rewards.Length;i++)
		{
			if (contestData.Rewards[i].placeTo >= place)
				return i;
		}
		return -1;
	}
}
