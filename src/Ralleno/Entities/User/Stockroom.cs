/*
 * Serializable stockroom: inventory and storage maps from long keys to int values, a decoration id
 * list and a list of Delivery records. Each property lazily creates and stores an empty collection
 * when read while unset, so callers never see null.
 */
using System;
using System.Collections.Generic;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Stockroom
    {
        private Dictionary<long, int> _inventory;
        private Dictionary<long, int> _storage;
        private List<long> _decorations;
        private List<Delivery> _deliveries;

        public Dictionary<long, int> Inventory
        {
            // Keys are unique, so Add with an existing key throws; the indexer overwrites instead.
            get { return _inventory ?? (_inventory = new Dictionary<long, int>()); }
            set { _inventory = value; }
        }
        public Dictionary<long, int> Storage
        {
            get { return _storage ?? (_storage = new Dictionary<long, int>()); }
            set { _storage = value; }
        }
        public List<long> Decorations
        {
            get { return _decorations ?? (_decorations = new List<long>()); }
            set { _decorations = value; }
        }
        public List<Delivery> Deliveries
        {
            get { return _deliveries ?? (_deliveries = new List<Delivery>()); }
            set { _deliveries = value; }
        }
    }
}
