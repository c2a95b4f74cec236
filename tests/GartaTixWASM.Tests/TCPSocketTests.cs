/*
 * Tests WXTCPSocket by standing in for the native side. Binary messages are fed through a callback
 * that takes a pinned byte buffer and UTF-8 info strings, and the other four events go through
 * handler methods that take a JSON reply. Both kinds of input are routed by instance ID to that
 * socket's listeners only. Logged captures standard error, where adding a socket's first listener
 * writes one line and each outgoing call writes a warning or an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using GartaTixWASM;
using Xunit;

namespace GartaTixWASM.Tests
{
    public class TCPSocketTests
    {
        /// <summary>
        /// What the Unity stand-in's Debug wrote to standard error while act ran, a line each.
        /// </summary>
        private static string[] Logged(Action act)
        {
            // The original writer is restored in finally, so a throwing action cannot leave later
            // tests writing into this capture.
            TextWriter error = Console.Error;
            var captured = new StringWriter();
            Console.SetError(captured);
            try
            {
                act();
            }
            finally
            {
                Console.SetError(error);
            }
            // RemoveEmptyEntries drops the empty piece after the trailing newline, so one written
            // line yields exactly one element.
            return captured.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Event(string instanceID, string errMsg)
        {
            // The reply is built with an empty second argument and the given errMsg, which
            // listeners then read back as res.errMsg.
            return AsyncCallTests.Reply(instanceID, "", AsyncCallTests.ErrMsg(errMsg));
        }

        #region Message
        private static void Message(string instanceID, byte[] bytes, string localInfo, string remoteInfo)
        {
            // The array is pinned so its address stays valid while the callback reads bytes.Length
            // bytes from it. A null info string is passed as IntPtr.Zero.
            var pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            IntPtr local = localInfo == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(localInfo);
            IntPtr remote = remoteInfo == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(remoteInfo);
            try
            {
                WXSDKManagerHandler._TCPSocketOnMessageCallback(instanceID, pin.AddrOfPinnedObject(), bytes.Length, local, remote);
            }
            finally
            {
                // FreeCoTaskMem does nothing for IntPtr.Zero, so the null-info case needs no
                // separate branch here.
                pin.Free();
                Marshal.FreeCoTaskMem(local);
                Marshal.FreeCoTaskMem(remote);
            }
        }

        [Fact]
        public void MessagesReachOnlyTheirSocketsListenersWithInfoWhenSent()
        {
            var socket = new WXTCPSocket("msg-a");
            var other = new WXTCPSocket("msg-b");
            var got = new List<TCPSocketOnMessageListenerResult>();
            var otherGot = new List<TCPSocketOnMessageListenerResult>();
            socket.OnMessage(got.Add, true);
            other.OnMessage(otherGot.Add);

            Message("msg-a", new byte[] { 1, 2, 3 }, "{\"address\":\"127.0.0.1\",\"family\":\"IPv4\",\"port\":5000}", "{\"address\":\"::1\",\"family\":\"IPv6\",\"port\":80}");
            Message("msg-a", new byte[] { 4 }, null, null);
            // No socket has this ID, so nobody receives it, and got still ends with the two
            // messages sent to msg-a.
            Message("msg-unknown", new byte[] { 5 }, null, null);

            Assert.Empty(otherGot);
            Assert.Equal(2, got.Count);
            Assert.Equal(new byte[] { 1, 2, 3 }, got[0].message);
            Assert.Equal(new object[] { "127.0.0.1", "IPv4", 5000 }, new object[] { got[0].localInfo.address, got[0].localInfo.family, got[0].localInfo.port });
            Assert.Equal(new object[] { "::1", "IPv6", 80 }, new object[] { got[0].remoteInfo.address, got[0].remoteInfo.family, got[0].remoteInfo.port });
            Assert.Equal(new byte[] { 4 }, got[1].message);
            // A zero pointer for the info strings reaches the listener as a null localInfo and
            // remoteInfo, not as an empty object.
            Assert.Null(got[1].localInfo);
            Assert.Null(got[1].remoteInfo);
        }

        [Fact]
        public void MessageListenerAddedAfterAllWereRemovedRegistersAgain()
        {
            var socket = new WXTCPSocket("msg-off");
            var got = new List<string>();
            Action<TCPSocketOnMessageListenerResult> first = res => got.Add("first");
            Action<TCPSocketOnMessageListenerResult> second = res => got.Add("second");

            // Only the first listener logs a line; the second finds the socket already registered
            // and logs nothing.
            Assert.Single(Logged(() => socket.OnMessage(first)));
            Assert.Empty(Logged(() => socket.OnMessage(second)));
            socket.OffMessage(first);
            Message("msg-off", new byte[] { 1 }, null, null);
            // With no argument, every listener is removed, so message 2 reaches nobody and
            // re-adding first logs a registration line again. Trace: message 1 gives "second",
            // message 2 gives nothing, message 3 gives "first".
            socket.OffMessage();
            Message("msg-off", new byte[] { 2 }, null, null);
            Assert.Single(Logged(() => socket.OnMessage(first)));
            Message("msg-off", new byte[] { 3 }, null, null);

            Assert.Equal(new[] { "second", "first" }, got);
        }
        #endregion

        #region Connect, close, error and bind Wi-Fi
        /// <summary>
        /// Each entry is one event kind, used to build the On, Off and callback method names by
        /// reflection.
        /// </summary>
        public static IEnumerable<object[]> Kinds = new[]
        {
            new object[] { "Connect" }, new object[] { "Close" }, new object[] { "Error" }, new object[] { "BindWifi" }
        };

        [Theory]
        [MemberData(nameof(Kinds))]
        public void EventsReachTheirListenersUntilRemovedAndAddingAgainRegistersAgain(string kind)
        {
            var handler = new WXSDKManagerHandler();
            var socket = new WXTCPSocket("event-" + kind);
            var other = new WXTCPSocket("event-other-" + kind);
            var got = new List<string>();
            Action<GeneralCallbackResult> first = res => got.Add("first " + res.errMsg);
            Action<GeneralCallbackResult> second = res => got.Add("second " + res.errMsg);
            // Methods are looked up by name, so one theory covers all four kinds, since they share
            // the same listener signature.
            Action<WXTCPSocket, Action<GeneralCallbackResult>> on = (s, l) => typeof(WXTCPSocket).GetMethod("On" + kind).Invoke(s, new object[] { l });
            // Off is always applied to socket, never to other, so other's listener is only checked
            // by the unknown-ID event.
            Action<Action<GeneralCallbackResult>> off = l => typeof(WXTCPSocket).GetMethod("Off" + kind).Invoke(socket, new object[] { l });
            Action<string, string> send = (id, errMsg) => typeof(WXSDKManagerHandler).GetMethod("_TCPSocketOn" + kind + "Callback").Invoke(handler, new object[] { Event(id, errMsg) });

            Assert.Single(Logged(() => on(socket, first)));
            Assert.Empty(Logged(() => on(socket, second)));
            on(other, res => got.Add("other " + res.errMsg));
            send("event-" + kind, "e1");
            send("event-unknown", "nobody");
            off(first);
            send("event-" + kind, "e2");
            // A null listener removes all of them, like OffMessage(), so e3 is delivered to
            // nobody.
            off(null);
            send("event-" + kind, "e3");
            Assert.Single(Logged(() => on(socket, first)));
            send("event-" + kind, "e4");
            // Removing the only listener empties the list again, so adding second must log a fresh
            // registration before e5 reaches it.
            off(first);
            Assert.Single(Logged(() => on(socket, second)));
            send("event-" + kind, "e5");

            Assert.Equal(new[] { "first e1", "second e1", "second e2", "first e4", "second e5" }, got);
        }
        #endregion

        [Fact]
        public void CallsGoToTheNativeStandInAndWriteRejectsOtherTypes()
        {
            var socket = new WXTCPSocket("calls");
            // Every call that goes out to the native side is expected to log this same warning
            // line.
            string sent = "Warning: " + ErrorMessage.NoElimination();

            string[] logged = Logged(() =>
            {
                socket.Connect(new TCPSocketConnectOption { address = "localhost", port = 8080 });
                socket.BindWifi(new TCPSocketBindWifiOption { BSSID = "00:11:22:33:44:55" });
                socket.Write("hello");
                socket.Write(new byte[] { 1, 2 });
                // An int is refused with an error line instead of the warning, and Close still
                // runs afterwards and logs its own warning.
                socket.Write(42);
                socket.Close();
            });

            Assert.Equal(new[] { sent, sent, sent, sent, "Error: " + ErrorMessage.InvalidArgument(), sent }, logged);
        }
    }
}
