using System;
using System.Collections.Generic;

namespace GartaTixWASM
{
    /// <summary>
    /// Recorder listeners, keyed by the callbackId the runtime sends with each event.
    /// </summary>
    public class WXRecorderManager
    {
        public static Dictionary<string, Action> OnRecorderPauseActionList = new Dictionary<string, Action>();

        public static Dictionary<string, Action> OnRecorderStartActionList = new Dictionary<string, Action>();

        public static Dictionary<string, Action> OnRecorderResumeActionList = new Dictionary<string, Action>();

        public static Dictionary<string, Action<OnStopCallbackResult>> OnRecorderStopActionList = new Dictionary<string, Action<OnStopCallbackResult>>();
    }
}
