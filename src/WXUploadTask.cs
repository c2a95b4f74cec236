/*
 * Lets a caller attach header and progress listeners to one upload; each method chains the
 * listener into a static delegate stored under the task's callbackId, which the handler's
 * _OnHeadersReceivedCallback and _OnProgressUpdateCallback look up, as the tests show.
 */
using System;
using System.Collections.Generic;

namespace GartaTixWASM
{
    /// <summary>
    /// The task of one UploadFile call. Its listener tables are static and keyed by the call's
    /// callbackId, shared by all tasks.
    /// </summary>
    public class WXUploadTask
    {
        /// <summary>
        /// Set once from the id UploadFile gave; two calls on a fresh handler give "0" then "1",
        /// keeping their listeners apart.
        /// </summary>
        private readonly string _callbackId;

        public static Dictionary<string, Action<OnHeadersReceivedCallbackResult>> OnHeadersReceivedActionList = new Dictionary<string, Action<OnHeadersReceivedCallbackResult>>();

        public static Dictionary<string, Action<UploadTaskOnProgressUpdateCallbackResult>> OnProgressUpdateActionList = new Dictionary<string, Action<UploadTaskOnProgressUpdateCallbackResult>>();

        public WXUploadTask(string callbackId)
        {
            _callbackId = callbackId;
        }

        public void OnHeadersReceived(Action<OnHeadersReceivedCallbackResult> listener)
        {
            if (OnHeadersReceivedActionList.ContainsKey(_callbackId))
            {
                // A second listener for the same id is chained with +=, so both run; Add would
                // throw on the duplicate key.
                OnHeadersReceivedActionList[_callbackId] += listener;
            }
            else
            {
                OnHeadersReceivedActionList.Add(_callbackId, listener);
            }
        }

        public void OnProgressUpdate(Action<UploadTaskOnProgressUpdateCallbackResult> listener)
        {
            if (OnProgressUpdateActionList.ContainsKey(_callbackId))
            {
                OnProgressUpdateActionList[_callbackId] += listener;
            }
            else
            {
                OnProgressUpdateActionList.Add(_callbackId, listener);
            }
        }
    }
}
