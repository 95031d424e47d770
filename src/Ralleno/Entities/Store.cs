/*
 * Serializable store state with an owning User: string-keyed maps of item ids, identifiers, grid
 * positions, nested goods and integer merchandise values, plus a Customization of fixtures. Each
 * of these properties creates and stores an empty instance when read while unset, so it never
 * returns null; only Owner stays null until assigned.
 */
using System;
using System.Collections.Generic;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Entities.User;
using Ralleno.Entities.Wheel;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities
{
    [Serializable]
    public class Store
    {
        private Dictionary<string, long> _items;
        private Dictionary<string, long> _identifiers;
        private Dictionary<string, Position> _positions;
        private Dictionary<string, Dictionary<string, long>> _goods;
        private Customization _customization;
        private Dictionary<string, int> _merchandise;

        public User.User Owner { get; set; }

        public Dictionary<string, long> Items
        {
            get { return _items ?? (_items = new Dictionary<string, long>()); }
            set { _items = value; }
        }
        public Dictionary<string, long> Identifiers
        {
            get { return _identifiers ?? (_identifiers = new Dictionary<string, long>()); }
            set { _identifiers = value; }
        }
        public Dictionary<string, Position> Positions
        {
            get { return _positions ?? (_positions = new Dictionary<string, Position>()); }
            set { _positions = value; }
        }
        /// <summary>
        /// Only the outer dictionary is lazy; an inner map for a new key must be created before
        /// anything is added to it.
        /// </summary>
        public Dictionary<string, Dictionary<string, long>> Goods
        {
            get { return _goods ?? (_goods = new Dictionary<string, Dictionary<string, long>>()); }
            set { _goods = value; }
        }
        public Customization Customization
        {
            // A lazily created Customization has every id and CounterX at zero.
            get { return _customization ?? (_customization = new Customization()); }
            set { _customization = value; }
        }
        public Dictionary<string, int> Merchandise
        {
            get { return _merchandise ?? (_merchandise = new Dictionary<string, int>()); }
            set { _merchandise = value; }
        }
    }

    /// <summary>
    /// Holds fixture ids as longs for wallpaper, floor, counter and register, plus an integer
    /// CounterX; all default to zero.
    /// </summary>
    [Serializable]
    public class Customization
    {
        public long Wallpaper { get; set; }
        public long Floor { get; set; }
        public long Counter { get; set; }
        public long Register { get; set; }
        public int CounterX { get; set; }
    }
}
