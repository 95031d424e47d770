/*
 * Maps each reward object to its WOFRewardItem, keyed by its Type, when Awake runs, so
 * GetRewardPrefab can find the item for a given reward type.
 */
using System.Collections.Generic;
using Ralleno.Common.Enums;

using UnityEngine;

public class WOFRewards : MonoBehaviour {

    public List<GameObject> Rewards;

    private Dictionary<WOFRewardType, WOFRewardItem> _rewardsDictionary;

    private void Awake()
    {
        _rewardsDictionary = new Dictionary<WOFRewardType, WOFRewardItem>();

        for (int i = 0; i < Rewards.Count; i++)
        {
            WOFRewardItem item = Rewards[i].GetComponent<WOFRewardItem>();

            // If two entries share a Type, Add throws, and GetRewardPrefab throws for any type
            // that has no entry.
            _rewardsDictionary.Add(item.Type, item);
        }
    }

    public WOFRewardItem GetRewardPrefab(WOFRewardType type)
    {
        return _rewardsDictionary[type];
    }
}
