/*
 * Serializable avatar: lists of item and puppy item ids, integer references, nested and flat
 * makeup maps with long values, plus energy, puppy happiness, expiration, food type and character
 * name. Each collection property lazily creates and stores an empty instance when read while
 * unset, so it never returns null, even after null is assigned.
 */
using System;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Avatar
    {
        private List<long> _items;
        private Dictionary<string, Dictionary<string, long>> _makeup;
        private Dictionary<string, long> _itemMakeup;
        private List<long> _puppyItems;
        private List<int> _references;

        public List<long> Items
        {
            get { return _items ?? (_items = new List<long>()); }
            set { _items = value; }
        }
        /// <summary>
        /// Only the outer map is lazy; an inner dictionary for a new key must be added before
        /// writing into it.
        /// </summary>
        public Dictionary<string, Dictionary<string, long>> Makeup
        {
            get { return _makeup ?? (_makeup = new Dictionary<string, Dictionary<string, long>>()); }
            set { _makeup = value; }
        }
        public Dictionary<string, long> ItemMakeup
        {
            get { return _itemMakeup ?? (_itemMakeup = new Dictionary<string, long>()); }
            set { _itemMakeup = value; }
        }
        public List<long> PuppyItems
        {
            get { return _puppyItems ?? (_puppyItems = new List<long>()); }
            set { _puppyItems = value; }
        }
        public List<int> References
        {
            get { return _references ?? (_references = new List<int>()); }
            set { _references = value; }
        }
        public int NextEnergy { get; set; }
        public int PuppyHappiness { get; set; }
        public int HappinessExpiration { get; set; }
        public string FoodType { get; set; }
        public string CharName { get; set; }
    }
}
