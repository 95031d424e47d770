/*
 * Serializable game configuration: catalog and snapshot background paths, levels table, delivery
 * time options, current gift ids, makeup lists and string-keyed currency packages, plus a Wheel.
 * Every collection property creates and stores an empty instance when read while unset, so it
 * never returns null; Wheel and the paths stay null until assigned.
 */
using System;
using System.Collections.Generic;
using Ralleno.Entities.Wheel;

namespace Ralleno.Entities
{
    [Serializable]
    public class Game
    {
        private List<int> _levelsTable;
        private List<DeliveryTime> _deliveryTimes;
        private List<long> _currentGifts;
        private Dictionary<string, List<string>> _makeup;
        private Dictionary<string, List<InGameCurrency>> _currencyPackages;
        public string CatalogPath { get; set; }
        public string SnapshotBgPath { get; set; }
        /// <summary>
        /// Constant 1.2 with no setter, so every Game reports the same value whatever data it was
        /// filled from.
        /// </summary>
        public float Markup { get { return 1.2f; } }

        public List<int> LevelsTable
        {
            get { return this._levelsTable ?? (_levelsTable = new List<int>()); }
            set { _levelsTable = value; }
        }

        public List<DeliveryTime> DeliveryTimes
        {
            get { return _deliveryTimes ?? (_deliveryTimes = new List<DeliveryTime>()); }
            set { _deliveryTimes = value; }
        }

        public List<long> CurrentGifts
        {
            get { return _currentGifts ?? (_currentGifts = new List<long>()); }
            set { _currentGifts = value; }
        }

        public Wheel.Wheel Wheel { get; set; }

        public Dictionary<string, List<string>> Makeup
        {
            get { return _makeup ?? (_makeup = new Dictionary<string, List<string>>()); }
            set { _makeup = value; }
        }

        /// <summary>
        /// Each list holds InGameCurrency entries, whose ResourceType parses their Type string on
        /// read.
        /// </summary>
        public Dictionary<string, List<InGameCurrency>> CurrencyPackages
        {
            get { return _currencyPackages ?? (_currencyPackages = new Dictionary<string, List<InGameCurrency>>()); }
            set { _currencyPackages = value; }
        }
    }
}
