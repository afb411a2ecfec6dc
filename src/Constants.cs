using UnityEngine;

/// <summary>
/// Holds shared static game text and reward limits. GetShareText builds the share sentence around a
/// score.
/// </summary>
public class Constants
{
	public static string kTitleName = "Horde Rush";
	public static string kShareText = "Horde Rush Share Text";
    public static int kIncentiveRewardCountMin = 15;
    public static int kIncentiveRewardCountMax = 200;

    // meta ids
    public static string kMetaIdEntitlement = "_@";
    public static string kMetaIdSpecialOccasion = "_#";

    // occasions
    public static string kOccasionIdHalloween = "h";
	public static string GetShareText(int score)
	{
		return "I got " + score + " on Horde Rush!";
	}
}
