/*
 * Serializable catalog item: credit and coin prices with their originals, required level, markup,
 * VIP and purchase flags, grid and goods-container layout, a hair version map and an asset list.
 * Only the two collection properties have logic: when read while unset, each creates, stores and
 * returns an empty collection, so readers never see null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities.Catalog
{
    [Serializable]
    public class Item
    {
        private Dictionary<string, HairVersionInfo> _hairVersionInfo;
        private List<Asset> _assets;

        public long Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public string Bundle { get; set; }
        public int Category { get; set; }
        public int CostInCredits { get; set; }
        public int OriginalCostInCredits { get; set; }
        public int CostInCoins { get; set; }
        public int OriginalCostInCoins { get; set; }
        public int RequiredLevel { get; set; }
        public float Markup { get; set; }
        public bool IsPurchasable { get; set; }
        public bool IsVip { get; set; }
        public bool IsVipGift { get; set; }
        public bool IsVipStore { get; set; }
        public bool IsVipDecor { get; set; }
        public bool IsVipCollection { get; set; }
        public bool IsPdd { get; set; }

        public int MaxGoods { get; set; }
        public int GoodsOrientation { get; set; }
        public int GraphicXAnchor { get; set; }
        public int GraphicYAnchor { get; set; }
        public int GridSlotsWidth { get; set; }
        public int GridSlotsHeight { get; set; }
        public int GoodsContainerWidth { get; set; }
        public int GoodsContainerHeight { get; set; }
        public float GoodsContainerX { get; set; }
        public float GoodsContainerY { get; set; }

        public Dictionary<string, HairVersionInfo> HairVersionInfo
        {
            // Assigning null is allowed; the next read swaps in a new empty dictionary, and
            // entries added to that instance stay on the item because it is stored.
            get { return _hairVersionInfo ?? (_hairVersionInfo = new Dictionary<string, HairVersionInfo>()); }
            set { _hairVersionInfo = value; }
        }

        public List<Asset> Assets
        {
            // Same lazy pattern as HairVersionInfo, so Assets.Add works on a fresh item with no
            // prior set.
            get { return _assets ?? (_assets = new List<Asset>()); }
            set { _assets = value; }
        }
    }
}
