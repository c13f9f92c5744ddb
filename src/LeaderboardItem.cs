/*
 * Fills a leaderboard row from a score. Rank and formatted value come from the score, the name
 * shows a placeholder, and Setup returns the row so calls can be chained.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
    public IScore ScoreData;
    public Text LeaderboardRankText;
    public Text LeaderboardNameText;
    public Text LeaderboardScoreText;

    public LeaderboardItem Setup(IScore data)
    {
        ScoreData = data;
        LeaderboardRankText.text = data.rank.ToString();
        LeaderboardNameText.text = "Loading User...";
        LeaderboardScoreText.text = data.formattedValue;
        return this;
    }
}
