/*
 * Feeds events to WXSDKManagerHandler's listener callbacks the way the runtime does, either as
 * JSON text or as raw pointers into pinned managed arrays, and checks which listeners run. Several
 * listener tables are static, so tests either clear them first or write entries under their own
 * keys. Between them the tests cover adding, chaining and removing listeners, dropping unknown ids
 * or types, and running queued callbacks once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GartaTixWASM;
using Xunit;

namespace GartaTixWASM.Tests
{
    public class ListenerTests
    {
        #region Gyroscope change
        [Fact]
        public void GyroscopeChangeReachesEveryListenerUntilRemoved()
        {
            var handler = new WXSDKManagerHandler();
            // The gyroscope callback is static, so listeners from earlier tests may remain; all
            // are removed before this test adds its own.
            handler.OffGyroscopeChange();
            var got = new List<string>();
            Action<OnGyroscopeChangeListenerResult> first = res => got.Add("first " + res.x + " " + res.y + " " + res.z);
            Action<OnGyroscopeChangeListenerResult> second = res => got.Add("second " + res.x);
            handler.OnGyroscopeChange(first);
            handler.OnGyroscopeChange(second);

            var axes = new[] { 0.5, -1.25, 2.0 };
            // Pinning keeps the array from moving, so the three addresses stay valid while the
            // callback reads the doubles at them.
            var pin = GCHandle.Alloc(axes, GCHandleType.Pinned);
            try
            {
                // The three pointers are elements 0, 1 and 2, eight bytes apart, one per axis x, y
                // and z.
                Action change = () => WXSDKManagerHandler._OnGyroscopeChangeCallback(
                    Marshal.UnsafeAddrOfPinnedArrayElement(axes, 0),
                    Marshal.UnsafeAddrOfPinnedArrayElement(axes, 1),
                    Marshal.UnsafeAddrOfPinnedArrayElement(axes, 2));
                change();
                // Removing first by its delegate leaves second, so the next event logs only
                // "second 0.5".
                handler.OffGyroscopeChange(first);
                change();
                // With no argument every listener goes, so the last event logs nothing.
                handler.OffGyroscopeChange();
                change();
            }
            finally
            {
                pin.Free();
            }

            Assert.Equal(new[] { "first 0.5 -1.25 2", "second 0.5", "second 0.5" }, got);
        }
        #endregion

        #region BLE value change
        [Fact]
        public void BLEValueChangeGivesACopyOfTheBytesUntilOff()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<OnBLECharacteristicValueChangeListenerResult>();
            // The method group got.Add serves as the listener, so each event's result object is
            // stored whole.
            handler.OnBLECharacteristicValueChange(got.Add);

            var bytes = new byte[] { 7, 8, 9 };
            var pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                IntPtr ptr = pin.AddrOfPinnedObject();
                // The callback gets a pointer and a length of 3 and reads that many bytes from the
                // pinned array.
                WXSDKManagerHandler._OnBLECharacteristicValueChangeCallback("dev", "svc", "chr", ptr, bytes.Length);
                // Changing the source after the event checks that the result kept its own copy,
                // still 7, 8, 9.
                bytes[0] = 0;
                handler.OffBLECharacteristicValueChange();
                // After the listener is removed this second event reaches nothing, so got holds
                // one result.
                WXSDKManagerHandler._OnBLECharacteristicValueChangeCallback("dev", "svc", "chr", ptr, bytes.Length);
            }
            finally
            {
                pin.Free();
            }

            var res = Assert.Single(got);
            Assert.Equal(new[] { "dev", "svc", "chr" }, new[] { res.deviceId, res.serviceId, res.characteristicId });
            Assert.Equal(new byte[] { 7, 8, 9 }, res.value);
        }
        #endregion

        #region Recorder
        [Fact]
        public void RecorderEventsReachTheListenerOfTheirCallbackId()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            // The recorder tables are static and set directly under the key "rec", overwriting
            // whatever another test left there.
            WXRecorderManager.OnRecorderStartActionList["rec"] = () => got.Add("start");
            WXRecorderManager.OnRecorderPauseActionList["rec"] = () => got.Add("pause");
            WXRecorderManager.OnRecorderResumeActionList["rec"] = () => got.Add("resume");
            WXRecorderManager.OnRecorderStopActionList["rec"] = res => got.Add("stop " + res.tempFilePath + " " + res.duration + " " + res.fileSize);

            // Start, pause and resume replies carry only the callbackId whose listener they run.
            handler._OnRecorderStartCallback("{\"callbackId\":\"rec\"}");
            handler._OnRecorderPauseCallback("{\"callbackId\":\"rec\"}");
            handler._OnRecorderResumeCallback("{\"callbackId\":\"rec\"}");
            // Stop is sent as a full reply, its res a nested JSON text read into tempFilePath,
            // duration and fileSize.
            handler._OnRecorderStopCallback(AsyncCallTests.Reply("rec", "stop", "{\"tempFilePath\":\"tmp/a.mp3\",\"duration\":1500.5,\"fileSize\":4096}"));
            // Ids with no listener are dropped without throwing.
            handler._OnRecorderStartCallback("{\"callbackId\":\"unknown\"}");
            handler._OnRecorderStopCallback("{\"callbackId\":\"unknown\"}");

            Assert.Equal(new[] { "start", "pause", "resume", "stop tmp/a.mp3 1500.5 4096" }, got);
        }
        #endregion

        #region Chat
        [Fact]
        public void ChatIsNotCreatedOutsideThePlatform()
        {
            // Outside the platform no chat is made, so this returns null.
            Assert.Null(new WXSDKManagerHandler().CreateMiniGameChat());
        }

        [Fact]
        public void ChatEventsReachTheListenerOfTheirTypeAndOthersAreDropped()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            // Keyed by event type rather than id; setting by indexer replaces any older entry in
            // the static table.
            WXChat.OnActionList["chatOpened"] = res => got.Add(res.errMsg);

            // A type with a listener gets the errMsg inside result; the type below has none and is
            // dropped.
            handler.OnWXChatCallback("{\"eventType\":\"chatOpened\",\"result\":\"{\\\"errMsg\\\":\\\"open:ok\\\"}\"}");
            handler.OnWXChatCallback("{\"eventType\":\"nobodyListens\",\"result\":\"{\\\"errMsg\\\":\\\"x\\\"}\"}");

            Assert.Equal(new[] { "open:ok" }, got);
        }
        #endregion

        #region Privacy
        [Fact]
        public void PrivacyAuthorizationReachesEveryHandlerAndEmptyIsDropped()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            // Handlers accumulate, so both run for each request, in the order added.
            handler.OnNeedPrivacyAuthorization(msg => got.Add("first " + msg));
            handler.OnNeedPrivacyAuthorization(msg => got.Add("second " + msg));

            handler._OnNeedPrivacyAuthorizationCallback("getUserInfo");
            // An empty name is dropped and runs no handler.
            handler._OnNeedPrivacyAuthorizationCallback("");

            Assert.Equal(new[] { "first getUserInfo", "second getUserInfo" }, got);
        }
        #endregion

        #region Launch opera
        [Fact]
        public void NeedCallRunsEveryQueuedEndCallbackOnce()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<bool>();
            // The same method queued twice runs twice, giving two true values.
            WXLaunchOpera.OnEndCallback.Add(got.Add);
            WXLaunchOpera.OnEndCallback.Add(got.Add);

            // A message of another type leaves the queue untouched.
            handler.WXLaunchOperaBridgeToC("{\"type\":\"other\"}");
            Assert.Empty(got);
            handler.WXLaunchOperaBridgeToC("{\"type\":\"needCall\"}");
            // The first needCall emptied the queue, so this one runs nothing more.
            handler.WXLaunchOperaBridgeToC("{\"type\":\"needCall\"}");

            Assert.Equal(new[] { true, true }, got);
            Assert.Empty(WXLaunchOpera.OnEndCallback);
        }
        #endregion

        #region Upload task events
        [Fact]
        public void UploadTaskEventsReachOnlyTheTaskOfTheirId()
        {
            var handler = new WXSDKManagerHandler();
            var got = new List<string>();
            // The two uploads take ids "0" and "1", so each task's listeners sit under its own
            // key.
            WXUploadTask first = handler.UploadFile(new UploadFileOption { url = "https://localhost/a" });
            WXUploadTask second = handler.UploadFile(new UploadFileOption { url = "https://localhost/b" });
            first.OnHeadersReceived(res => got.Add("first header " + res.header["content-type"]));
            first.OnProgressUpdate(res => got.Add("first progress " + res.progress));
            second.OnProgressUpdate(res => got.Add("second progress " + res.progress + " " + res.totalBytesSent + "/" + res.totalBytesExpectedToSend));

            // The header event for id "0" reaches only first and the progress event for id "1"
            // only second, so first's progress listener never runs.
            handler._OnHeadersReceivedCallback("{\"callbackId\":\"0\",\"header\":{\"content-type\":\"text/plain\"}}");
            handler._OnProgressUpdateCallback("{\"callbackId\":\"1\",\"progress\":25,\"totalBytesSent\":256,\"totalBytesExpectedToSend\":1024}");

            Assert.Equal(new[] { "first header text/plain", "second progress 25 256/1024" }, got);
        }
        #endregion

        [Fact]
        public void CanIUseIsFalseOutsideThePlatform()
        {
            // Outside the platform the test expects false for this name.
            Assert.False(new WXSDKManagerHandler().CanIUse("getSystemInfo"));
        }
    }
}
