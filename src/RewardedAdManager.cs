/*
 * Records which reward a rewarded ad should give, and one second after GiveReward starts, pays it
 * if the static isAdAvailable flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardedAdManager : MonoBehaviour {

    public enum RewardType
    {
        none,
        isMoney,
        isItem,
        IsLevelUnlocked
    }
    public RewardType rewardType;
    public static bool isAdAvailable;
    GameManager gm;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    /// <summary>
    /// Casts the int directly: 0 none, 1 isMoney, 2 isItem, 3 IsLevelUnlocked.
    /// </summary>
    public void ShowRewardedAd(int type)
    {
        rewardType = (RewardType)type;
    }

    public IEnumerator GiveReward()
    {
        yield return new WaitForSeconds(1);
        // Only money is paid: 50 through AddCash (its cap rule applies), then both flags are reset
        // so one ad pays once.
        if (isAdAvailable && rewardType == RewardType.isMoney)
        {
            gm.AddCash(50);
            rewardType = RewardType.none;
            isAdAvailable = false;
        }
    }
}
