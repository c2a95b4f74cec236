/*
 * Gives out one lazily created instance and holds a static list of end callbacks, each taking a
 * bool.
 */
using System;
using System.Collections.Generic;

namespace GartaTixWASM
{
    public class WXLaunchOpera
    {
        private static WXLaunchOpera _instance;

        /// <summary>
        /// End callbacks waiting for the runtime's "needCall" message.
        /// </summary>
        public static List<Action<bool>> OnEndCallback = new List<Action<bool>>();

        public static WXLaunchOpera GetLaunchOperaHandler()
        {
            // Created on the first call; every later call returns the same static instance.
            if (_instance == null)
            {
                _instance = new WXLaunchOpera();
            }
            return _instance;
        }
    }
}
