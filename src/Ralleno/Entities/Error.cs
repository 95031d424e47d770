/*
 * Serializable error payload carrying a message string and integer code.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class Error
    {
        public string Message { get; set; }
        public int Code { get; set; }
    }
}
