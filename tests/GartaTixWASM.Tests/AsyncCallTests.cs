/*
 * Drives WXSDKManagerHandler as the platform runtime would: each test makes calls with options
 * whose handlers log what they receive, then feeds reply JSON or raw arguments to the matching
 * callback method and checks the log. On a fresh handler the first pending call of each kind takes
 * id "0" and a second one "1", so replies name requests by those ids. Fifteen calls are checked by
 * reflection from their names alone, against one set of rules for success, fail, complete and
 * unknown replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
            // Quotes in res are escaped so it sits in the outer JSON as a string; ErrMsg("ok")
            // becomes {\"errMsg\":\"ok\"} inside the reply's res field.
            return "{\"callbackId\":\"" + id + "\",\"type\":\"" + type + "\",\"res\":\"" + res.Replace("\"", "\\\"") + "\"}";
        }

        internal static string ErrMsg(string errMsg)
        {
            // The message is not escaped, so callers pass plain words without quotes.
            return "{\"errMsg\":\"" + errMsg + "\"}";
        }

        [Fact]
        public void VibrateShortRepliesReachTheirHandlersOnce()
        {
            // A new handler, so the first VibrateShort request takes id "0".
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            handler.VibrateShort(new VibrateShortOption
            {
                type = "light",
                success = res => got.Add("success " + res.errMsg),
                fail = res => got.Add("fail " + res.errMsg),
                complete = res => got.Add("complete " + res.errMsg)
            });

            handler.VibrateShortCallback(Reply("0", "success", ErrMsg("vibrateShort:ok")));
            handler.VibrateShortCallback(Reply("0", "complete", ErrMsg("vibrateShort:done")));
            // Success and complete have both run, so the entry is gone and this late success must
            // reach nobody.
            handler.VibrateShortCallback(Reply("0", "success", ErrMsg("again")));

            Assert.Equal(new[] { "success vibrateShort:ok", "complete vibrateShort:done" }, got);
        }

        #region The fifteen calls, driven by name as the runtime calls them
        /// <summary>
        /// Each name becomes a one-element row, the shape MemberData needs, and the Theory runs
        /// once per name.
        /// </summary>
        public static IEnumerable<object[]> Calls = new[]
        {
            "StartDeviceMotionListening", "StopAccelerometer", "StopBeaconDiscovery", "StopBluetoothDevicesDiscovery",
            "StopCompass", "StopDeviceMotionListening", "StopFaceDetect", "UpdateKeyboard", "UpdateShareMenu",
            "UpdateVoIPChatMuteConfig", "UpdateGartaTixApp", "VibrateLong", "VibrateShort", "WriteBLECharacteristicValue",
            "StartGameLive"
        }.Select(name => new object[] { name });

        public static Action<T> Record<T>(List<string> log, string kind)
        {
            // The result type is known only at run time, so errMsg is read by reflection; T must
            // have a public field of that name or GetField returns null and GetValue throws.
            return res => log.Add(kind + " " + typeof(T).GetField("errMsg").GetValue(res));
        }

        /// <summary>
        /// Makes the call with an option whose three handlers write to log, and returns the option.
        /// </summary>
        private static object Request(WXSDKManagerHandler handler, string name, List<string> log)
        {
            // The option class is looked up by name in the handler's assembly, e.g. "StopCompass"
            // gives GartaTixWASM.StopCompassOption; an unknown name yields null and CreateInstance
            // throws.
            object option = Activator.CreateInstance(typeof(WXSDKManagerHandler).Assembly.GetType("GartaTixWASM." + name + "Option"));
            foreach (string kind in new[] { "success", "fail", "complete" })
            {
                var field = option.GetType().GetField(kind);
                // The three fields need not share a type, e.g. VibrateShortOption's fail takes
                // VibrateShortFailCallbackResult, so Record is closed over each field's own
                // delegate argument type.
                var record = typeof(AsyncCallTests).GetMethod(nameof(Record)).MakeGenericMethod(field.FieldType.GetGenericArguments()[0]);
                field.SetValue(option, record.Invoke(null, new object[] { log, kind }));
            }
            // The request method bears the call's own name and takes only the option.
            typeof(WXSDKManagerHandler).GetMethod(name).Invoke(handler, new[] { option });
            return option;
        }

        private static void Answer(WXSDKManagerHandler handler, string name, string msg)
        {
            // Each reply goes to the method named after the call plus "Callback", as the runtime
            // would address it.
            typeof(WXSDKManagerHandler).GetMethod(name + "Callback").Invoke(handler, new object[] { msg });
        }

        [Theory]
        [MemberData(nameof(Calls))]
        public void RepliesFollowTheDispatchRules(string name)
        {
            var handler = new WXSDKManagerHandler();
            var log = new List<string>();

            // Before any request the table is still null.
            Answer(handler, name, Reply("0", "success", ErrMsg("early")));

            // Complete first clears only complete; the entry waits for success or fail, and
            // success clears fail with it.
            object option = Request(handler, name, log);
            // An empty message must be dropped without calling a handler or throwing.
            Answer(handler, name, "");
            // No request holds id "7", so this reply is dropped.
            Answer(handler, name, Reply("7", "success", ErrMsg("unknown id")));
            Answer(handler, name, Reply("0", "complete", ErrMsg("c1")));
            // The first complete cleared the complete handler, so a second one logs nothing.
            Answer(handler, name, Reply("0", "complete", ErrMsg("c1 again")));
            Answer(handler, name, Reply("0", "success", ErrMsg("s1")));
            Answer(handler, name, Reply("0", "fail", ErrMsg("f1 after success")));
            Assert.Equal(new[] { "complete c1", "success s1" }, log);
            foreach (string kind in new[] { "success", "fail", "complete" })
            {
                // Clearing applies to the handler's own entry, not the caller's option: its three
                // fields are still set afterwards.
                Assert.NotNull(option.GetType().GetField(kind).GetValue(option));
            }

            // The entry went once all three were null, so the next request takes id "0" again.
            // A type that is none of the three drops success and fail without calling either.
            log.Clear();
            Request(handler, name, log);
            Answer(handler, name, Reply("0", "cancel", ErrMsg("other")));
            // The cancel reply already dropped fail, so this one logs nothing while complete still
            // runs.
            Answer(handler, name, Reply("0", "fail", ErrMsg("f2 dropped")));
            Answer(handler, name, Reply("0", "complete", ErrMsg("c2")));
            Assert.Equal(new[] { "complete c2" }, log);

            // Fail clears success with it.
            log.Clear();
            // The previous entry ended after c2, so this request again takes id "0".
            Request(handler, name, log);
            Answer(handler, name, Reply("0", "fail", ErrMsg("f3")));
            Answer(handler, name, Reply("0", "success", ErrMsg("s3 after fail")));
            Answer(handler, name, Reply("0", "complete", ErrMsg("c3")));
            Assert.Equal(new[] { "fail f3", "complete c3" }, log);
        }

        [Fact]
        public void BeaconAndBluetoothHandlersGetTheErrCodeSent()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<int>();
            // Only fail is set here, and only success on the BLE call, so replies of other types
            // have no handler to reach; the complete with errCode 10006 adds nothing.
            handler.StopBeaconDiscovery(new StopBeaconDiscoveryOption { fail = res => got.Add(res.errCode) });
            handler.WriteBLECharacteristicValue(new WriteBLECharacteristicValueOption
            {
                deviceId = "d",
                value = new byte[] { 1, 2 },
                success = res => got.Add(res.errCode)
            });

            // Each call keeps its own table, so both requests take id "0" without clashing.
            handler.StopBeaconDiscoveryCallback(Reply("0", "fail", "{\"errMsg\":\"x\",\"errCode\":11003}"));
            handler.WriteBLECharacteristicValueCallback(Reply("0", "success", "{\"errMsg\":\"ok\",\"errCode\":0}"));
            handler.WriteBLECharacteristicValueCallback(Reply("0", "complete", "{\"errMsg\":\"x\",\"errCode\":10006}"));

            Assert.Equal(new[] { 11003, 0 }, got);
        }
        #endregion

        #region Gyroscope
        [Fact]
        public void StartGyroscopeTypesAreCompleteFailSuccess()
        {
            var handler = new WXSDKManagerHandler();
            var log = new List<string>();
            var option = new StartGyroscopeOption
            {
                interval = "game",
                success = Record<GeneralCallbackResult>(log, "success"),
                fail = Record<GeneralCallbackResult>(log, "fail"),
                complete = Record<GeneralCallbackResult>(log, "complete")
            };

            handler.StartGyroscope(option);
            // These static entry points take the id, a type number and the message; the test
            // expects 2 to mean success, 1 fail and 0 complete.
            WXSDKManagerHandler._StartGyroscopeCallback("0", 2, "started");
            // Success already ran, so this fail is dropped.
            WXSDKManagerHandler._StartGyroscopeCallback("0", 1, "fail after success");
            WXSDKManagerHandler._StartGyroscopeCallback("0", 0, "done");
            // The same option is sent again after complete ended the first entry, so it takes id
            // "0" once more.
            handler.StartGyroscope(option);
            WXSDKManagerHandler._StartGyroscopeCallback("0", 1, "busy");
            WXSDKManagerHandler._StartGyroscopeCallback("0", 0, "done");

            Assert.Equal(new[] { "success started", "complete done", "fail busy", "complete done" }, log);
        }

        [Fact]
        public void StopGyroscopeOptionReusedStillHasItsHandlersCalled()
        {
            var handler = new WXSDKManagerHandler();
            var log = new List<string>();
            var option = new StopGyroscopeOption
            {
                success = Record<GeneralCallbackResult>(log, "success"),
                fail = Record<GeneralCallbackResult>(log, "fail"),
                complete = Record<GeneralCallbackResult>(log, "complete")
            };

            handler.StopGyroscope(option);
            WXSDKManagerHandler._StopGyroscopeCallback("0", 2, "stopped");
            WXSDKManagerHandler._StopGyroscopeCallback("0", 0, "done");
            handler.StopGyroscope(option);
            WXSDKManagerHandler._StopGyroscopeCallback("0", 1, "not started");
            WXSDKManagerHandler._StopGyroscopeCallback("0", 0, "done");

            Assert.Equal(new[] { "success stopped", "complete done", "fail not started", "complete done" }, log);
            // Reusing the option leaves its handlers on it; the replies do not clear them.
            Assert.NotNull(option.success);
        }
        #endregion

        #region UploadFile
        [Fact]
        public void UploadFileRepliesAreParsedPerTypeAndTheTaskSharesTheId()
        {
            var handler = new WXSDKManagerHandler();
            var log = new List<string>();
            var option = new UploadFileOption
            {
                url = "https://localhost/upload",
                filePath = "a.dat",
                name = "file",
                success = res => log.Add(res.statusCode + " " + res.data),
                fail = Record<GeneralCallbackResult>(log, "fail"),
                complete = Record<GeneralCallbackResult>(log, "complete")
            };

            handler.UploadFile(option);
            // A second pending upload on the same handler takes id "1"; both share one option
            // object, but the ids keep their entries apart.
            WXUploadTask second = handler.UploadFile(option);
            var headers = new List<string>();
            second.OnHeadersReceived(res => headers.Add(res.header["etag"]));
            // The header event names id "1", so only the second task's listener runs.
            handler._OnHeadersReceivedCallback("{\"callbackId\":\"1\",\"header\":{\"etag\":\"e1\"}}");

            // A success reply is read with statusCode and data, giving "201 stored"; fail and
            // complete replies carry only errMsg.
            handler.UploadFileCallback(Reply("0", "success", "{\"data\":\"stored\",\"statusCode\":201,\"errMsg\":\"uploadFile:ok\"}"));
            handler.UploadFileCallback(Reply("0", "complete", ErrMsg("c0")));
            handler.UploadFileCallback(Reply("1", "fail", ErrMsg("timeout")));
            // Fail already ran for id "1", so this success is dropped.
            handler.UploadFileCallback(Reply("1", "success", "{\"data\":\"late\",\"statusCode\":200}"));
            handler.UploadFileCallback(Reply("1", "complete", ErrMsg("c1")));

            Assert.Equal(new[] { "201 stored", "complete c0", "fail timeout", "complete c1" }, log);
            Assert.Equal(new[] { "e1" }, headers);
        }
        #endregion
    }
}
