using System.Collections.Generic;
using GartaTixWASM;
using Xunit;

// The handler keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaTixWASM.Tests
{
    public class AsyncCallTests
    {
        /// <summary>
        /// A reply as the runtime sends it: res is itself a JSON text.
        /// </summary>
        internal static string Reply(string id, string type, string res)
        {
            return "{\"callbackId\":\"" + id + "\",\"type\":\"" + type + "\",\"res\":\"" + res.Replace("\"", "\\\"") + "\"}";
        }

        [Fact]
        public void VibrateShortRepliesReachTheirHandlersOnce()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            handler.VibrateShort(new VibrateShortOption
            {
                type = "light",
                success = res => got.Add("success " + res.errMsg),
                fail = res => got.Add("fail " + res.errMsg),
                complete = res => got.Add("complete " + res.errMsg)
            });

            handler.VibrateShortCallback(Reply("0", "success", "{\"errMsg\":\"vibrateShort:ok\"}"));
            handler.VibrateShortCallback(Reply("0", "complete", "{\"errMsg\":\"vibrateShort:done\"}"));
            handler.VibrateShortCallback(Reply("0", "success", "{\"errMsg\":\"again\"}"));

            Assert.Equal(new[] { "success vibrateShort:ok", "complete vibrateShort:done" }, got);
        }
    }
}
