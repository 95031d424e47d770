/*
 * Serializable account info with snake_case names; the three dates stay strings, and ids, status,
 * type and play count are integers, so no parsing happens here.
 */
using System;
using Ralleno.Common;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Info
    {
        public long user_id { get; set; }
        public string email { get; set; }
        public string user_name { get; set; }
        public int status { get; set; }
        public int user_type_id { get; set; }
        public int invited_by_user_id { get; set; }
        public string create_date { get; set; }
        public string mod_date { get; set; }
        public string last_play_date { get; set; }
        public int times_played { get; set; }
    }
}
