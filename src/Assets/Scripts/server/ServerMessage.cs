using System;
using UnityEngine;

namespace aldetor.server
{
    /// <summary>
    /// Wraps a single message from the server
    /// </summary>
    public class ServerMessage
    {
        /// <summary>
        /// Type is the top-level "type" string value, empty when the object has none.
        /// </summary>
        public string Type;
        /// <summary>
        /// Whole outermost object as raw text, braces included.
        /// </summary>
        public string Json;
    }
}
