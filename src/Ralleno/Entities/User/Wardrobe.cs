/*
 * Serializable wardrobe with a closet id list and MakeupData, both created empty and stored on
 * first read while unset, so neither is ever null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Wardrobe
    {
        private List<long> _closet;
        private MakeupData _makeup;

        public List<long> Closet
        {
            get { return _closet ?? (_closet = new List<long>()); }
            set { _closet = value; }
        }
        public MakeupData Makeup
        {
            get { return _makeup ?? (_makeup = new MakeupData()); }
            set { _makeup = value; }
        }
    }
}
