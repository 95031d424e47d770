/*
 * Serializable user aggregate tying together account Info, Stats, Avatar, Pdd, string-keyed
 * collection values, owned store item ids, free gift recipient lists, a VIP flag, floor count,
 * Wardrobe and Stockroom. The lists, dictionaries, Wardrobe and Stockroom are created on first
 * read while unset, so a chain such as Wardrobe.Makeup.Makeup never hits null.
 */
using System;
using System.Collections.Generic;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class User
    {
        private Dictionary<string, int> _collections;
        private List<long> _ownedStoreItems;
        private List<long> _usersReceivedFreeGifts;
        private List<string> _usersReceivedFreeGiftsToday;
        private Wardrobe _wardrobe;
        private Stockroom _stockroom;

        /// <summary>
        /// Info, Stats, Avatar and Pdd have no lazy default and stay null until assigned, so check
        /// them before use.
        /// </summary>
        public Info Info { get; set; }
        public Stats Stats { get; set; }
        public Dictionary<string, int> Collections
        {
            get { return _collections ?? (_collections = new Dictionary<string, int>()); }
            set { _collections = value; }
        }
        public Avatar Avatar { get; set; }
        public Pdd Pdd { get; set; }
        public List<long> OwnedStoreItems
        {
            get { return _ownedStoreItems ?? (_ownedStoreItems = new List<long>()); }
            set { _ownedStoreItems = value; }
        }
        public List<long> UsersReceivedFreeGifts
        {
            get { return _usersReceivedFreeGifts ?? (_usersReceivedFreeGifts = new List<long>()); }
            set { _usersReceivedFreeGifts = value; }
        }
        /// <summary>
        /// Unlike the id list above, this one stores recipients as strings.
        /// </summary>
        public List<string> UsersReceivedFreeGiftsToday
        {
            get { return _usersReceivedFreeGiftsToday ?? (_usersReceivedFreeGiftsToday = new List<string>()); }
            set { _usersReceivedFreeGiftsToday = value; }
        }

        public bool IsVip { get; set; }
        public int Floors { get; set; }
        public Wardrobe Wardrobe
        {
            get { return _wardrobe ?? (_wardrobe = new Wardrobe()); }
            set { _wardrobe = value; }
        }
        public Stockroom Stockroom
        {
            get { return _stockroom ?? (_stockroom = new Stockroom()); }
            set { _stockroom = value; }
        }
    }
}
