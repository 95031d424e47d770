/*
 * Serializable grouping of item ids into four lists: OnePdd, TwoPdd, FourPdd and Unowned. Each
 * list is created empty and stored on first read while unset, so callers can add to it directly
 * and never receive null.
 */
using System;
using System.Collections.Generic;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Pdd
    {
        private List<long> _onePdd;
        private List<long> _twoPdd;
        private List<long> _fourPdd;
        private List<long> _unowned;

        public List<long> OnePdd
        {
            get { return _onePdd ?? (_onePdd = new List<long>()); }
            set { _onePdd = value; }
        }
        public List<long> TwoPdd
        {
            get { return _twoPdd ?? (_twoPdd = new List<long>()); }
            set { _twoPdd = value; }
        }
        public List<long> FourPdd
        {
            get { return _fourPdd ?? (_fourPdd = new List<long>()); }
            set { _fourPdd = value; }
        }
        public List<long> Unowned
        {
            get { return _unowned ?? (_unowned = new List<long>()); }
            set { _unowned = value; }
        }
    }
}
