using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Asks the server for the prizes the player won in finished contests and has not collected yet.
/// </summary>
public class ServerRewardsRequest : ServerRequest
{
    private List<CachedContestRewardData> m_recievedRewards = new List<CachedContestRewardData>(10);

    public List<CachedContestRewardData> RecievedRewards { get { return m_recievedRewards; } }

    public void SendRewardsRequest()
    {
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "rewards?user=" + UserId;
    }

    /// <summary>
    /// One prize a line, tab separated: contest id, reward index, place, score, expiration date,
    /// contest name, reward text and extra info, the texts in the contests file's form.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        m_recievedRewards.Clear();
        foreach (string line in answer.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] fields = line.Split('\t');
            CachedContestRewardData reward = new CachedContestRewardData();
            reward.ContestID = int.Parse(fields[0]);
            reward.RewardIdx = int.Parse(fields[1]);
            reward.Place = int.Parse(fields[2]);
            reward.Score = int.Parse(fields[3]);
            reward.ExpirationDate = DateTime.Parse(fields[4], CultureInfo.InvariantCulture, DateTimeStyles.None);
            reward.LocalizedContestName = CachedContestBasicData.GetLocalizedContestString(ref fields[5]);

            string rewardText = fields[6];
            reward.NumPowerups = CachedContestBasicData.Reward.ParseNumPowerups(ref rewardText);
            reward.NumLesserPowerups = CachedContestBasicData.Reward.ParseNumLesserPowerups(ref rewardText);
            reward.LocalizedRewardDesc = CachedContestBasicData.GetLocalizedContestString(ref rewardText);

            string extraInfo = fields[7];
            reward.LogoPath = CachedContestBasicData.ParseLogoFileName(ref extraInfo);
            reward.LocalizedExtraInfo = CachedContestBasicData.GetLocalizedContestString(ref extraInfo);

            m_recievedRewards.Add(reward);
        }
    }
}
