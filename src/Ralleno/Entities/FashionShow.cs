/*
 * Serializable record holding a fashion show's title and picture string.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class FashionShow
    {
        public string Title { get; set; }
        public string Picture { get; set; }
    }
}
