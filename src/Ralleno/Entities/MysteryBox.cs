/*
 * Serializable mystery box entry whose Type string selects a reward kind and whose Value string
 * holds JSON read according to that kind. RewardType maps the string, and RewardSprite, ValueInt
 * and the two list properties each switch on it, so an unknown Type yields Undefined, a null
 * sprite, 1, or null lists. Each typed read re-evaluates Type and re-parses Value; only an
 * explicitly set sprite is kept.
 */
using System;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities
{
    [Serializable]
    public class MysteryBox
    {
        private Sprite _rewardSprite;
        public string Type { get; set; }
        public string Value { get; set; }
        public bool Found { get; set; }

        public Sprite RewardSprite
        {
            get
            {
                // Unity's object truth test is false for null or destroyed sprites, so a set
                // sprite wins only while it still exists.
                if (_rewardSprite)
                    return _rewardSprite;

                // The loaded sprite is not stored in the field, so each read without a set sprite
                // calls Resources.Load again.
                switch (RewardType)
                {
                    case MBRewardType.MallDollars:
                        return Resources.Load<Sprite>("Sprites/UI/Common/Icons/Coins");

                    case MBRewardType.MallCredits:
                        return Resources.Load<Sprite>("Sprites/UI/Common/Icons/Credits");

                    case MBRewardType.StockroomItem:
                        return Resources.Load<Sprite>("Sprites/UI/Common/Icons/Inventory");

                    case MBRewardType.CollectionItem:
                        return Resources.Load<Sprite>("Sprites/MysteryBox/mb_question_icon");
                    default:
                        return null;
                }
            }
            set { _rewardSprite = value; }
        }

        public MBRewardType RewardType
        {
            get
            {
                // Matching is exact and case-sensitive; a null Type falls through to default,
                // giving Undefined.
                switch (Type)
                {
                    case "MallDollars":
                        return MBRewardType.MallDollars;

                    case "MallCredits":
                        return MBRewardType.MallCredits;

                    case "StockroomItem":
                        return MBRewardType.StockroomItem;

                    case "CollectionItem":
                        return MBRewardType.CollectionItem;

                    default:
                        return MBRewardType.Undefined;
                }
            }
        }

        public int ValueInt
        {
            get
            {
                // Only dollar and credit rewards carry a number, e.g. Value "250" gives 250; other
                // kinds count as one, and invalid JSON throws.
                switch (RewardType)
                {
                    case MBRewardType.MallDollars:
                    case MBRewardType.MallCredits:
                        return JsonConvert.DeserializeObject<int>(Value);
                    default:
                        return 1;
                }
            }
        }

        public List<long> ValueStockItem
        {
            get
            {
                switch (RewardType)
                {
                    case MBRewardType.StockroomItem:
                        // Value must be a JSON array of ids, e.g. "[101,102]" yields two ids.
                        return JsonConvert.DeserializeObject<List<long>>(Value);
                    default:
                        return null;
                }
            }
        }

        public List<long> ValueCollectionItem
        {
            get
            {
                switch (RewardType)
                {
                    case MBRewardType.CollectionItem:
                        // Parsed the same way as stockroom items; callers must null-check the
                        // result for other kinds.
                        return JsonConvert.DeserializeObject<List<long>>(Value);
                    default:
                        return null;
                }
            }
        }
    }
}
