/*
 * Keeps a chat instance's id, plus one static table of chat listeners keyed by event type and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;

namespace GartaTixWASM
{
    public class WXChat
    {
        private readonly string _instanceID;

        /// <summary>
        /// Chat listeners, keyed by event type.
        /// </summary>
        public static Dictionary<string, Action<WXChatOnCallbackRes>> OnActionList = new Dictionary<string, Action<WXChatOnCallbackRes>>();

        public WXChat(string instID)
        {
            _instanceID = instID;
        }
    }
}
