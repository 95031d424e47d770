/*
 * Serializable wheel: a cell list created empty and stored on first read while unset, and an
 * Avatar that stays null until assigned.
 */
using System;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Ralleno.Entities.User;
using Newtonsoft.Json;
using UnityEngine;

namespace Ralleno.Entities.Wheel
{
    [Serializable]
    public class Wheel
    {
        private List<Cell> _data;

        public List<Cell> Data
        {
            get { return _data ?? (_data = new List<Cell>()); }
            set { _data = value; }
        }
        public Avatar Avatar { get; set; }
    }
}
