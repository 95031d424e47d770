/*
 * Serializable makeup state: a nested string-to-int map, item makeup as int arrays keyed by
 * string, and nested string freebies. Each property lazily creates and stores an empty dictionary
 * when read while unset, so reads never return null; Wardrobe exposes one of these the same way.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class MakeupData
    {
        private Dictionary<string, Dictionary<string, int>> _makeup;
        private Dictionary<string, int[]> _itemMakeup;
        private Dictionary<string, Dictionary<string, string>> _freebies;

        public Dictionary<string, Dictionary<string, int>> Makeup
        {
            get { return _makeup ?? (_makeup = new Dictionary<string, Dictionary<string, int>>()); }
            set { _makeup = value; }
        }
        public Dictionary<string, int[]> ItemMakeup
        {
            get { return _itemMakeup ?? (_itemMakeup = new Dictionary<string, int[]>()); }
            set { _itemMakeup = value; }
        }
        public Dictionary<string, Dictionary<string, string>> Freebies
        {
            get { return _freebies ?? (_freebies = new Dictionary<string, Dictionary<string, string>>()); }
            set { _freebies = value; }
        }
    }
}
