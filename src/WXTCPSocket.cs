/*
 * Wraps one TCP socket identified by an instance id. Each method forwards that id, along with any
 * option serialized by JsonMapper, to a WX_WASM_ helper. Listeners are kept in static dictionaries
 * shared by all sockets and keyed by instance id, which the handler's TCP callbacks read when
 * events arrive. Each On method registers natively only when the socket has no handler yet, and
 * each Off method unregisters once none remain.
 */
using AOT;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Scripting;

namespace GartaTixWASM
{
    /// <summary>
    /// Preserve keeps Unity's managed code stripping from removing the class.
    /// </summary>
    [Preserve]
    public class WXTCPSocket
    {
		/// <summary>
		/// The socket's instance id; it is the key into every static listener table and the first
		/// argument of each native call.
		/// </summary>
		private readonly string _instanceID;
        /// <summary>
        /// The listener tables are static, shared by all sockets and keyed by instance id. Each
        /// stays null until its first On call, which is why the Off methods and the handler's
        /// callbacks check for null.
        /// </summary>
        public static Dictionary<string, Action<GeneralCallbackResult>> OnBindWifiActionList;

        public static Dictionary<string, Action<GeneralCallbackResult>> OnCloseActionList;

        public static Dictionary<string, Action<GeneralCallbackResult>> OnConnectActionList;

        public static Dictionary<string, Action<GeneralCallbackResult>> OnErrorActionList;

        public static Dictionary<string, Action<TCPSocketOnMessageListenerResult>> OnMessageActionList;

        public WXTCPSocket(string instanceID)
        {
            _instanceID = instanceID;
        }

        private static void WX_WASM_BindWifi(string instID, string option)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// The option is serialized with JsonMapper and sent together with the instance id.
		/// </summary>
		public void BindWifi(TCPSocketBindWifiOption option)
        {
            WX_WASM_BindWifi(_instanceID, JsonMapper.ToJson(option));
        }

        private static void WX_WASM_Close(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Close sends only the id and leaves the listener tables unchanged.
		/// </summary>
		public void Close()
        {
            WX_WASM_Close(_instanceID);
        }

        private static void WX_WASM_Connect(string instID, string option)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		public void Connect(TCPSocketConnectOption option)
        {
            WX_WASM_Connect(_instanceID, JsonMapper.ToJson(option));
        }

        private static void WX_WASM_OffBindWifi(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// If the table is null or has no entry for this socket, nothing is sent. Example: with A
		/// and B registered, OffBindWifi(A) leaves B and sends nothing, while a following
		/// OffBindWifi(B) leaves null and unregisters.
		/// </summary>
		public void OffBindWifi(Action<GeneralCallbackResult> listener = null)
        {
            if (OnBindWifiActionList != null && OnBindWifiActionList.ContainsKey(_instanceID))
            {
                if (listener != null)
                {
                    OnBindWifiActionList[_instanceID] -= listener;
                    if (OnBindWifiActionList[_instanceID] == null)
                    {
                        WX_WASM_OffBindWifi(_instanceID);
                    }
                }
                else
                {
                    // With no listener given, all handlers are dropped. The key stays with no
                    // handler, so a later OnBindWifi registers natively again.
                    OnBindWifiActionList[_instanceID] = null;
                    WX_WASM_OffBindWifi(_instanceID);
                }
            }
        }

        private static void WX_WASM_OffClose(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Applies the same removal rule as OffBindWifi to close listeners.
		/// </summary>
		public void OffClose(Action<GeneralCallbackResult> listener = null)
        {
            if (OnCloseActionList != null && OnCloseActionList.ContainsKey(_instanceID))
            {
                if (listener != null)
                {
                    OnCloseActionList[_instanceID] -= listener;
                    if (OnCloseActionList[_instanceID] == null)
                    {
                        WX_WASM_OffClose(_instanceID);
                    }
                }
                else
                {
                    OnCloseActionList[_instanceID] = null;
                    WX_WASM_OffClose(_instanceID);
                }
            }
        }

        private static void WX_WASM_OffConnect(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Applies the same removal rule as OffBindWifi to connect listeners.
		/// </summary>
		public void OffConnect(Action<GeneralCallbackResult> listener = null)
        {
            if (OnConnectActionList != null && OnConnectActionList.ContainsKey(_instanceID))
            {
                if (listener != null)
                {
                    OnConnectActionList[_instanceID] -= listener;
                    if (OnConnectActionList[_instanceID] == null)
                    {
                        WX_WASM_OffConnect(_instanceID);
                    }
                }
                else
                {
                    OnConnectActionList[_instanceID] = null;
                    WX_WASM_OffConnect(_instanceID);
                }
            }
        }

        private static void WX_WASM_OffError(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Applies the same removal rule as OffBindWifi to error listeners.
		/// </summary>
		public void OffError(Action<GeneralCallbackResult> listener = null)
        {
            if (OnErrorActionList != null && OnErrorActionList.ContainsKey(_instanceID))
            {
                if (listener != null)
                {
                    OnErrorActionList[_instanceID] -= listener;
                    if (OnErrorActionList[_instanceID] == null)
                    {
                        WX_WASM_OffError(_instanceID);
                    }
                }
                else
                {
                    OnErrorActionList[_instanceID] = null;
                    WX_WASM_OffError(_instanceID);
                }
            }
        }

        private static void WX_WASM_OffMessage(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Removing the last message listener leaves a null value under the id, which the handler's
		/// message callback guards against with ?.
		/// </summary>
		public void OffMessage(Action<TCPSocketOnMessageListenerResult> listener = null)
        {
            if (OnMessageActionList != null && OnMessageActionList.ContainsKey(_instanceID))
            {
                if (listener != null)
                {
                    OnMessageActionList[_instanceID] -= listener;
                    if (OnMessageActionList[_instanceID] == null)
                    {
                        WX_WASM_OffMessage(_instanceID);
                    }
                }
                else
                {
                    OnMessageActionList[_instanceID] = null;
                    WX_WASM_OffMessage(_instanceID);
                }
            }
        }

        private static void WX_WASM_OnBindWifi(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		public void OnBindWifi(Action<GeneralCallbackResult> listener)
        {
            if (OnBindWifiActionList == null) OnBindWifiActionList = new Dictionary<string, Action<GeneralCallbackResult>>();

            // Native registration happens when the socket has no handler yet, also after all were
            // removed; later listeners join the existing multicast delegate.
            if (OnBindWifiActionList.ContainsKey(_instanceID) && OnBindWifiActionList[_instanceID] != null)
            {
                OnBindWifiActionList[_instanceID] += listener;
            }
            else
            {
                OnBindWifiActionList[_instanceID] = listener;
                WX_WASM_OnBindWifi(_instanceID);
            }
        }

        private static void WX_WASM_OnClose(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// The table is created on first use and shared by every WXTCPSocket; entries for different
		/// sockets do not affect each other.
		/// </summary>
		public void OnClose(Action<GeneralCallbackResult> listener)
        {
            if (OnCloseActionList == null) OnCloseActionList = new Dictionary<string, Action<GeneralCallbackResult>>();

            if (OnCloseActionList.ContainsKey(_instanceID) && OnCloseActionList[_instanceID] != null)
            {
                OnCloseActionList[_instanceID] += listener;
            }
            else
            {
                OnCloseActionList[_instanceID] = listener;
                WX_WASM_OnClose(_instanceID);
            }
        }

        private static void WX_WASM_OnConnect(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Uses the same lazy table creation and first-handler registration as OnClose.
		/// </summary>
		public void OnConnect(Action<GeneralCallbackResult> listener)
        {
            if (OnConnectActionList == null) OnConnectActionList = new Dictionary<string, Action<GeneralCallbackResult>>();

            if (OnConnectActionList.ContainsKey(_instanceID) && OnConnectActionList[_instanceID] != null)
            {
                OnConnectActionList[_instanceID] += listener;
            }
            else
            {
                OnConnectActionList[_instanceID] = listener;
                WX_WASM_OnConnect(_instanceID);
            }
        }

        private static void WX_WASM_OnError(string instID)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Uses the same lazy table creation and first-handler registration as OnClose.
		/// </summary>
		public void OnError(Action<GeneralCallbackResult> listener)
        {
            if (OnErrorActionList == null) OnErrorActionList = new Dictionary<string, Action<GeneralCallbackResult>>();

            if (OnErrorActionList.ContainsKey(_instanceID) && OnErrorActionList[_instanceID] != null)
            {
                OnErrorActionList[_instanceID] += listener;
            }
            else
            {
                OnErrorActionList[_instanceID] = listener;
                WX_WASM_OnError(_instanceID);
            }
        }

        private static void WX_WASM_OnMessage(string instID, bool needInfo)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Listeners added to an existing handler join its multicast delegate, and all of them
		/// receive every message.
		/// </summary>
		public void OnMessage(Action<TCPSocketOnMessageListenerResult> listener, bool needInfo = false)
        {
            if (OnMessageActionList == null) OnMessageActionList = new Dictionary<string, Action<TCPSocketOnMessageListenerResult>>();

            // needInfo is passed to the native side only when the socket has no handler yet;
            // later calls with a different value have no effect.
            if (OnMessageActionList.ContainsKey(_instanceID) && OnMessageActionList[_instanceID] != null)
            {
                OnMessageActionList[_instanceID] += listener;
            }
            else
            {
                OnMessageActionList[_instanceID] = listener;
                WX_WASM_OnMessage(_instanceID, needInfo);
            }
        }

        private static void WX_WASM_Write(string instID, string data)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        private static void WX_WASM_Write(string instID, byte[] data, Int32 length)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

		/// <summary>
		/// Strings are checked first, then byte arrays, which are sent with their length. Any other
		/// type, including null, logs InvalidArgument and sends nothing.
		/// </summary>
		public void Write(System.Object data)
		{
			string d = data as string;
            if (d != null)
            {
				WX_WASM_Write(_instanceID, d);
            }
            else
            {
				byte[] bytes = data as byte[];
				if (bytes != null)
				{
					WX_WASM_Write(_instanceID, bytes, bytes.Length);
				}
				else
				{
					Debug.LogError(ErrorMessage.InvalidArgument());
				}
			}
		}
    }
}
