/*
 * Sends C# requests out as JSON and routes events coming back in to C# listeners, for the launch
 * opera, TCP sockets, recorder, chat, privacy, BLE, gyroscope and upload features. Outgoing calls
 * serialize option objects with JsonMapper and pass them to WX_ helper methods, often together
 * with a callback id. Incoming events arrive in one of two ways: as JSON messages on public
 * instance methods, or as raw pointers on static MonoPInvokeCallback methods. For request-style
 * calls the callback id ties the two directions together: the request stores its success, fail and
 * complete delegates under an id from GetCallbackId, and the reply looks them up by that id and
 * removes the entry once none is left. Listener-style events instead keep multicast delegates in
 * static fields, or in dictionaries on the feature classes keyed by instance or callback id.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

namespace GartaTixWASM
{
	public partial class WXSDKManagerHandler : MonoBehaviour
	{
        #region Launch Opera

        /// <summary>
        /// Forwards to WXLaunchOpera.GetLaunchOperaHandler and keeps no state of its own.
        /// </summary>
        public static WXLaunchOpera GetLaunchOperaHandler()
        {
            return WXLaunchOpera.GetLaunchOperaHandler();
        }

        /// <summary>
        /// Receives a JSON message that has a "type" field and acts only on "needCall"; every other
        /// type is ignored. A null or empty message returns before any parsing.
        /// </summary>
        public void WXLaunchOperaBridgeToC(string msgs)
        {
            if (string.IsNullOrEmpty(msgs))
            {
                return;
            }
            JsonData jd = JsonMapper.ToObject(msgs);
            string type = (string)jd["type"];
            if (type == "needCall")
            {
                // Each stored end callback is invoked with true, and null entries in the list are
                // skipped.
                foreach (var action in WXLaunchOpera.OnEndCallback)
                {
                    if (action != null)
                    {
                        action(true);
                    }
                }
                // The list is cleared after the loop rather than inside it, because changing a
                // collection during foreach throws; clearing it means a later needCall does not
                // run the same callbacks again.
                WXLaunchOpera.OnEndCallback.Clear();
            }
        }
        #endregion

        #region WXSDKManager
        /// <summary>
        /// Logs a warning from ErrorMessage.NoElimination and returns false for every key, so
        /// CanIUse reports false for anything it is asked about.
        /// </summary>
        private static bool WX_WASM_CanIUse(string key)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
            return false;
        }

        public bool CanIUse(string key)
        {
            return WX_WASM_CanIUse(key);
        }
        #endregion

        #region VideoDecoder
        private Dictionary<string, WXVideoDecoder> _videoDecoderDict = new Dictionary<string, WXVideoDecoder>();
        #endregion

        #region UDPSocket
        private Dictionary<string, WXUDPSocket> _udpSocketDict = new Dictionary<string, WXUDPSocket>();
        #endregion

        #region TCPSocket

        private Dictionary<string, WXTCPSocket> _tcpSocketDict = new Dictionary<string, WXTCPSocket>();

        /// <summary>
        /// This method is static so it can be handed to native code as a MonoPInvokeCallback. It
        /// finds the listener by instanceID in WXTCPSocket.OnMessageActionList, and if no listener
        /// was registered for that socket, none of the pointers are read.
        /// </summary>
        [MonoPInvokeCallback(typeof(TCPSocketOnMessageCallback))]
        public static void _TCPSocketOnMessageCallback(string instanceID, IntPtr messagePtr, Int32 messageSize, IntPtr localInfoPtr, IntPtr remoteInfoPtr)
        {
            if (WXTCPSocket.OnMessageActionList != null && WXTCPSocket.OnMessageActionList.ContainsKey(instanceID))
            {
                // The message is copied into a managed array, because the pointer is only known
                // to be valid for the duration of the call.
                byte[] message = new byte[messageSize];
                Marshal.Copy(messagePtr, message, 0, messageSize);

                // Each info is a UTF-8 JSON text, sent only when a listener asked for needInfo.
                var res = new TCPSocketOnMessageListenerResult
                {
                    message = message,
                    localInfo = localInfoPtr == IntPtr.Zero ? null : JsonMapper.ToObject<TCPSocketInfo>(Marshal.PtrToStringUTF8(localInfoPtr)),
                    remoteInfo = remoteInfoPtr == IntPtr.Zero ? null : JsonMapper.ToObject<TCPSocketInfo>(Marshal.PtrToStringUTF8(remoteInfoPtr))
                };

                // The ?. covers a key whose value was left null after OffMessage removed every
                // listener for that socket.
                WXTCPSocket.OnMessageActionList[instanceID]?.Invoke(res);
            }
        }

        /// <summary>
        /// Connect events arrive as JSON text, and the shared helper below routes them to the
        /// socket's entry in WXTCPSocket.OnConnectActionList.
        /// </summary>
        public void _TCPSocketOnConnectCallback(string msg)
        {
            TCPSocketEventCallback(WXTCPSocket.OnConnectActionList, msg);
        }

        /// <summary>
        /// Routes close events to WXTCPSocket.OnCloseActionList through the shared helper.
        /// </summary>
        public void _TCPSocketOnCloseCallback(string msg)
        {
            TCPSocketEventCallback(WXTCPSocket.OnCloseActionList, msg);
        }

        /// <summary>
        /// Routes error events to WXTCPSocket.OnErrorActionList through the shared helper.
        /// </summary>
        public void _TCPSocketOnErrorCallback(string msg)
        {
            TCPSocketEventCallback(WXTCPSocket.OnErrorActionList, msg);
        }

        /// <summary>
        /// Routes bind-wifi events to WXTCPSocket.OnBindWifiActionList through the shared helper.
        /// </summary>
        public void _TCPSocketOnBindWifiCallback(string msg)
        {
            TCPSocketEventCallback(WXTCPSocket.OnBindWifiActionList, msg);
        }

        /// <summary>
        /// The message's callbackId is the socket's instance id, and res is a GeneralCallbackResult
        /// as JSON text.
        /// </summary>
        private static void TCPSocketEventCallback(Dictionary<string, Action<GeneralCallbackResult>> actionList, string msg)
        {
            // A null list means no socket has ever registered for this event, so the message is
            // dropped without being parsed.
            if (!string.IsNullOrEmpty(msg) && actionList != null)
            {
                // The envelope is read with JsonUtility, while the inner res text is parsed with
                // JsonMapper, and only when a listener key exists for the id.
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                if (actionList.ContainsKey(data.callbackId))
                {
                    // The ?. covers a key that the Off methods left with a null value.
                    actionList[data.callbackId]?.Invoke(JsonMapper.ToObject<GeneralCallbackResult>(data.res));
                }
            }
        }
        #endregion
        #region WXUpdateManager

        private Dictionary<string, WXUpdateManager> _updateManagerDict = new Dictionary<string, WXUpdateManager>();

        #endregion
        #region WXRealtimeLogManager

        private Dictionary<string, WXRealtimeLogManager> _realtimeLogManagerDict = new Dictionary<string, WXRealtimeLogManager>();
        #endregion

        #region WXLogManager

        private Dictionary<string, WXLogManager> _logManagerDict = new Dictionary<string, WXLogManager>();

        #endregion
        #region WXDownloadTask

        private Dictionary<string, WXDownloadTask> _downloaderDict = new Dictionary<string, WXDownloadTask>();
        #endregion

        #region Recorder
        /// <summary>
        /// Recorder events are JSON messages whose callbackId selects the listener in
        /// WXRecorderManager; pause, start and resume carry no payload, so only the id is read.
        /// </summary>
        public void _OnRecorderPauseCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;

                if (WXRecorderManager.OnRecorderPauseActionList.ContainsKey(callbackId))
                {
                    WXRecorderManager.OnRecorderPauseActionList[callbackId]?.Invoke();
                }
            }
        }

        public void _OnRecorderStartCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;

                if (WXRecorderManager.OnRecorderStartActionList.ContainsKey(callbackId))
                {
                    WXRecorderManager.OnRecorderStartActionList[callbackId]?.Invoke();
                }
            }
        }

        public void _OnRecorderStopCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string result = data.res;

                if (WXRecorderManager.OnRecorderStopActionList.ContainsKey(callbackId))
                {
                    // The res text is parsed only when a listener is registered for the id, so a
                    // stop event with no listener skips the JSON parsing.
                    OnStopCallbackResult res = JsonMapper.ToObject<OnStopCallbackResult>(result);
                    WXRecorderManager.OnRecorderStopActionList[callbackId]?.Invoke(res);
                }
            }
        }

        public void _OnRecorderResumeCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;

                if (WXRecorderManager.OnRecorderResumeActionList.ContainsKey(callbackId))
                {
                    WXRecorderManager.OnRecorderResumeActionList[callbackId]?.Invoke();
                }
            }
        }
        #endregion

        #region WXChat

        private static string WX_CreateMiniGameChat(string options)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
            return null;
        }

        /// <summary>
        /// A null options argument is replaced by a default WXChatOptions, so there is always an
        /// object to serialize.
        /// </summary>
        public WXChat CreateMiniGameChat(WXChatOptions options = null)
        {
            if (options == null)
            {
                options = new WXChatOptions();
            }

            var instID = WX_CreateMiniGameChat(JsonMapper.ToJson(options));
            // A null id from WX_CreateMiniGameChat means no chat instance was created, and null is
            // returned instead of a WXChat.
            if (instID == null)
            {
                return null;
            }
            return new WXChat(instID);
        }

        /// <summary>
        /// Chat events are routed by their eventType rather than by an instance id, so all
        /// listeners for one event type share a single entry in WXChat.OnActionList.
        /// </summary>
        public void OnWXChatCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXChatOnCallback callback = JsonMapper.ToObject<WXChatOnCallback>(msg);
                string type = callback.eventType;
                // The result text is parsed before the listener check, so it is parsed even when
                // no listener exists for the type.
                WXChatOnCallbackRes res = JsonMapper.ToObject<WXChatOnCallbackRes>(callback.result);

                if (WXChat.OnActionList.ContainsKey(type))
                {
                    WXChat.OnActionList[type]?.Invoke(res);
                }
            }
        }
        #endregion
        #region Feedback

        private Dictionary<string, WXFeedbackButton> _feedbackBtnDict = new Dictionary<string, WXFeedbackButton>();
        #endregion
        #region Privacy
        /// <summary>
        /// Multicast delegate for privacy-authorization requests; it stays null until the first
        /// OnNeedPrivacyAuthorization call.
        /// </summary>
        private Action<string> _onNeedPrivacyAuthorization;

        private static void OnNeedPrivacyAuthorizationCallback()
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        public void OnNeedPrivacyAuthorization(Action<string> res)
        {
            // The registration helper runs only while the delegate is still empty, that is, for
            // the first subscriber; later subscribers are only added to it.
            if (_onNeedPrivacyAuthorization == null) OnNeedPrivacyAuthorizationCallback();
            _onNeedPrivacyAuthorization += res;
        }

        public void PrivacyAuthorizeResolve(PrivacyAuthorizeResolveOption option)
        {
            // The option is sent as JSON through WX_WASM_privacyAuthorizeResolve, and no reply is
            // handled here.
            WX_WASM_privacyAuthorizeResolve(JsonMapper.ToJson(option));
        }

        private static void WX_WASM_privacyAuthorizeResolve(string option)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        public void _OnNeedPrivacyAuthorizationCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                // Subscribers receive the raw message text without any parsing.
                _onNeedPrivacyAuthorization?.Invoke(msg);
            }
        }
        #endregion

        #region Camera

        private Dictionary<string, WXCamera> _cameraDict = new Dictionary<string, WXCamera>();

        #endregion

        #region BLECharacteristicValueChange
        /// <summary>
        /// The field is static so the static native callback can reach it; every subscriber
        /// receives every value change, whatever the device, service or characteristic.
        /// </summary>
        private static Action<OnBLECharacteristicValueChangeListenerResult> _onBLECharacteristicValueChangeCallback;

        public static void WX_RegisterOnBLECharacteristicValueChangeCallback(OnBLECharacteristicValueChangeCallback callback)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// Copies valueLength bytes from valuePtr into a new managed array before building the
        /// result, so listeners hold their own copy of the data; for example, a valueLength of 4
        /// gives a four-byte value array.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnBLECharacteristicValueChangeCallback))]
        public static void _OnBLECharacteristicValueChangeCallback(string deviceId, string serviceId, string characteristicId, IntPtr valuePtr, Int32 valueLength)
        {
            byte[] codes = new byte[valueLength];
            System.Runtime.InteropServices.Marshal.Copy(valuePtr, codes, 0, valueLength);

            var res = new OnBLECharacteristicValueChangeListenerResult
            {
                deviceId = deviceId,
                serviceId = serviceId,
                characteristicId = characteristicId,
                value = codes
            };

            _onBLECharacteristicValueChangeCallback?.Invoke(res);
        }

        /// <summary>
        /// This parameterless overload is the one OnBLECharacteristicValueChange calls to register;
        /// it differs from the MonoPInvokeCallback method only in its parameter list.
        /// </summary>
        private static void _OnBLECharacteristicValueChangeCallback()
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        public void OnBLECharacteristicValueChange(Action<OnBLECharacteristicValueChangeListenerResult> result)
        {
            // Registration runs only when there is no subscriber yet.
            if (_onBLECharacteristicValueChangeCallback == null) _OnBLECharacteristicValueChangeCallback();
            _onBLECharacteristicValueChangeCallback += result;
        }

        private static void _OffBLECharacteristicValueChangeCallback()
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// Drops every subscriber at once and then unregisters; unlike OffGyroscopeChange, it takes
        /// no listener argument for removing just one.
        /// </summary>
        public void OffBLECharacteristicValueChange()
        {
            _onBLECharacteristicValueChangeCallback = null;
            _OffBLECharacteristicValueChangeCallback();
        }
        #endregion

        #region Gyroscope
        /// <summary>
        /// Pending start requests keyed by callback id. The table is created on the first
        /// StartGyroscope call, which is why the callback checks it for null.
        /// </summary>
        private static Dictionary<string, StartGyroscopeOption> _startGyroscopeOptions;

        private static Dictionary<string, StopGyroscopeOption> _stopGyroscopeOptions;

        /// <summary>
        /// Shared by every gyroscope-change subscriber and read by the static native callback.
        /// </summary>
        private static Action<OnGyroscopeChangeListenerResult> _onGyroscopeChangeListenerCallback;

        public static void WX_RegisterStartGyroscopeCallback(StartGyroscopeCallback callback)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// type selects the outcome: 0 is complete, 1 is fail and 2 is success. Any other value
        /// invokes nothing but still clears success and fail.
        /// </summary>
        [MonoPInvokeCallback(typeof(StartGyroscopeCallback))]
        public static void _StartGyroscopeCallback(string callbackId, Int32 type, string errMsg)
        {
            if (_startGyroscopeOptions != null && _startGyroscopeOptions.ContainsKey(callbackId))
            {
                StartGyroscopeOption opt = _startGyroscopeOptions[callbackId];

                if (type == 0)
                {
                    opt.complete?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    // Clearing complete after it runs makes a repeated complete reply for the same
                    // id do nothing.
                    opt.complete = null;
                }
                else
                {
                    if (type == 1)
                    {
                        opt.fail?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    }
                    else if (type == 2)
                    {
                        opt.success?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    }
                    // Both success and fail are cleared after either one arrives, so a later fail
                    // reply for the same id invokes nothing.
                    opt.fail = null;
                    opt.success = null;
                }

                // 当失败、超时 或 完成 回调后，删除字典中对应的成员
                if (opt.complete == null && opt.success == null && opt.fail == null)
                {
                    // Example: a request with all three callbacks gets type 2 and then type 0.
                    // After the first reply only complete remains, so the entry stays; after the
                    // second all three are null, so the id is removed and GetCallbackId can hand
                    // it out again.
                    _startGyroscopeOptions.Remove(callbackId);
                }
            }
        }

        private static void WX_WASM_StartGyroscope(string callbackId, string option)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// A copy holding only the three callbacks is stored under a fresh callback id. The entry
        /// is added before WX_WASM_StartGyroscope runs, so a reply that arrives during that call
        /// can already find it.
        /// </summary>
        public void StartGyroscope(StartGyroscopeOption option)
        {
            if (_startGyroscopeOptions == null)
            {
                _startGyroscopeOptions = new Dictionary<string, StartGyroscopeOption>();
            }

            string callbackId = GetCallbackId(_startGyroscopeOptions);

            StartGyroscopeOption opt = new StartGyroscopeOption
            {
                success = option.success,
                fail = option.fail,
                complete = option.complete,
            };
            _startGyroscopeOptions.Add(callbackId, opt);

            Action<GeneralCallbackResult> success0 = option.success;
            Action<GeneralCallbackResult> fail0 = option.fail;
            Action<GeneralCallbackResult> complete0 = option.complete;
            // The caller's callbacks are set to null only while the option is serialized, which
            // keeps the delegates out of the JSON; they are put back afterwards, so the caller's
            // object ends up as it was.
            option.success = null;
            option.fail = null;
            option.complete = null;
            string json = JsonMapper.ToJson(option);
            option.success = success0;
            option.fail = fail0;
            option.complete = complete0;

            WX_WASM_StartGyroscope(callbackId, json);
        }

        public static void WX_RegisterStopGyroscopeCallback(StopGyroscopeCallback callback)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        [MonoPInvokeCallback(typeof(StopGyroscopeCallback))]
        public static void _StopGyroscopeCallback(string callbackId, Int32 type, string errMsg)
        {
            // Follows the same type codes and removal rule as _StartGyroscopeCallback.
            if (_stopGyroscopeOptions != null && _stopGyroscopeOptions.ContainsKey(callbackId))
            {
                StopGyroscopeOption opt = _stopGyroscopeOptions[callbackId];

                if (type == 0)
                {
                    opt.complete?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    opt.complete = null;
                }
                else
                {
                    if (type == 1)
                    {
                        opt.fail?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    }
                    else if (type == 2)
                    {
                        opt.success?.Invoke(new GeneralCallbackResult { errMsg = errMsg });
                    }
                    opt.fail = null;
                    opt.success = null;
                }

                // 当失败、超时 或 完成 回调后，删除字典中对应的成员
                if (opt.complete == null && opt.success == null && opt.fail == null)
                {
                    _stopGyroscopeOptions.Remove(callbackId);
                }
            }
        }

        private static void WX_WASM_StopGyroscope(string callbackId)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// Only the callback id is sent; none of the option's other fields are serialized.
        /// </summary>
        public void StopGyroscope(StopGyroscopeOption option)
        {
            if (_stopGyroscopeOptions == null)
            {
                _stopGyroscopeOptions = new Dictionary<string, StopGyroscopeOption>();
            }

            string callbackId = GetCallbackId(_stopGyroscopeOptions);
            // As in StartGyroscope, a copy holding only the callbacks is stored, so the caller's
            // option keeps its callbacks when results arrive and can be used again.
            _stopGyroscopeOptions.Add(callbackId, new StopGyroscopeOption { success = option.success, fail = option.fail, complete = option.complete });

            WX_WASM_StopGyroscope(callbackId);
        }

        public static void WX_RegisterOnGyroscopeChangeCallback(OnGyroscopeChangeCallback callback)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// Each pointer is read as one double through Marshal.PtrToStructure, so each must point to
        /// eight readable bytes.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnGyroscopeChangeCallback))]
        public static void _OnGyroscopeChangeCallback(IntPtr xPtr, IntPtr yPtr, IntPtr zPtr)
        {
            double x = GetDataFromPointer<double>(xPtr);
            double y = GetDataFromPointer<double>(yPtr);
            double z = GetDataFromPointer<double>(zPtr);

            var res = new OnGyroscopeChangeListenerResult
            {
                x = x,
                y = y,
                z = z
            };

            _onGyroscopeChangeListenerCallback?.Invoke(res);
        }

        private static void _OnGyroscopeChangeCallback()
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// Registration runs only for the first subscriber; later ones are added to the multicast
        /// delegate.
        /// </summary>
        public void OnGyroscopeChange(Action<OnGyroscopeChangeListenerResult> result)
        {
            if (_onGyroscopeChangeListenerCallback == null) _OnGyroscopeChangeCallback();
            _onGyroscopeChangeListenerCallback += result;
        }

        private static void _OffGyroscopeChangeCallback()
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
        }

        /// <summary>
        /// A null argument removes every subscriber; any other argument removes only that one.
        /// </summary>
        public void OffGyroscopeChange(Action<OnGyroscopeChangeListenerResult> result = null)
        {
            if (result == null)
            {
                _onGyroscopeChangeListenerCallback = null;
            }
            else
            {
                _onGyroscopeChangeListenerCallback -= result;
            }

            // Unregistering happens only once no subscriber is left. Example: with A and B
            // subscribed, OffGyroscopeChange(A) leaves B and does not unregister, while a
            // following OffGyroscopeChange(B) does.
            if (_onGyroscopeChangeListenerCallback == null)
            {
                _OffGyroscopeChangeCallback();
            }
        }
        #endregion

        #region UploadTask
        /// <summary>
        /// Pending uploads keyed by callback id; each entry lives from UploadFile until a reply
        /// leaves it with no callback.
        /// </summary>
        private Dictionary<string, UploadFileOption> _uploadFileOpts = new Dictionary<string, UploadFileOption>();

        private static string WX_WASM_UploadFile(string option, string callbackId)
        {
            Debug.LogWarning(ErrorMessage.NoElimination());
            return null;
        }

        /// <summary>
        /// Stores the callbacks and serializes the option in the same steps as StartGyroscope. The
        /// returned WXUploadTask is built on the same callback id, which is how header and progress
        /// events find its listeners.
        /// </summary>
        public WXUploadTask UploadFile(UploadFileOption option)
        {
            string callbackId = GetCallbackId(_uploadFileOpts);
            UploadFileOption opt = new UploadFileOption
            {
                success = option.success,
                fail = option.fail,
                complete = option.complete,
            };
            _uploadFileOpts.Add(callbackId, opt);
            Action<UploadFileSuccessCallbackResult> success0 = option.success;
            Action<GeneralCallbackResult> fail0 = option.fail;
            Action<GeneralCallbackResult> complete0 = option.complete;
            option.success = null;
            option.fail = null;
            option.complete = null;
            string json = JsonMapper.ToJson(option);
            option.success = success0;
            option.fail = fail0;
            option.complete = complete0;

            // The string returned by WX_WASM_UploadFile is not used; the task is identified by
            // callbackId alone.
            WX_WASM_UploadFile(json, callbackId);

            var uploadTask = new WXUploadTask(callbackId);
            return uploadTask;
        }

        /// <summary>
        /// Reply types are the strings "complete", "success" and "fail". A success result is parsed
        /// as UploadFileSuccessCallbackResult and the others as GeneralCallbackResult, while an
        /// unknown type invokes nothing but clears success and fail.
        /// </summary>
        public void UploadFileCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);

                string callbackId = data.callbackId;
                string type = data.type;
                string result = data.res;

                if (_uploadFileOpts.ContainsKey(callbackId))
                {
                    UploadFileOption opt = _uploadFileOpts[callbackId];

                    if (type == "complete")
                    {   
                        opt.complete?.Invoke(JsonMapper.ToObject<GeneralCallbackResult>(result));
                        opt.complete = null;
                    }
                    else
                    {
                        if (type == "success")
                        {
                            opt.success?.Invoke(JsonMapper.ToObject<UploadFileSuccessCallbackResult>(result));
                        }
                        else if (type == "fail")
                        {
                            opt.fail?.Invoke(JsonMapper.ToObject<GeneralCallbackResult>(result));
                        }
                        opt.success = null;
                        opt.fail = null;
                    }

                    // 当失败、超时 或 完成 回调后，删除字典中对应的成员
                    if (opt.complete == null && opt.success == null && opt.fail == null)
                    {
                        _uploadFileOpts.Remove(callbackId);
                    }
                }
            }
        }

        /// <summary>
        /// Listeners are looked up by callbackId in WXUploadTask.OnHeadersReceivedActionList.
        /// </summary>
        public void _OnHeadersReceivedCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;

                if (WXUploadTask.OnHeadersReceivedActionList.ContainsKey(callbackId))
                {
                    OnHeadersReceivedCallbackResult res = JsonMapper.ToObject<OnHeadersReceivedCallbackResult>(msg);
                    WXUploadTask.OnHeadersReceivedActionList[callbackId]?.Invoke(res);
                }
            }
        }

        /// <summary>
        /// Listeners are looked up by callbackId in WXUploadTask.OnProgressUpdateActionList.
        /// </summary>
        public void _OnProgressUpdateCallback(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;

                if (WXUploadTask.OnProgressUpdateActionList.ContainsKey(callbackId))
                {
                    UploadTaskOnProgressUpdateCallbackResult res = JsonMapper.ToObject<UploadTaskOnProgressUpdateCallbackResult>(msg);
                    WXUploadTask.OnProgressUpdateActionList[callbackId]?.Invoke(res);
                }
            }
        }
        #endregion

        #region Delegate
        /// <summary>
        /// Delegate signatures for the native callbacks, which the MonoPInvokeCallback attributes
        /// name. Byte data crosses the boundary as a pointer plus a length.
        /// </summary>
        public delegate void OnBLECharacteristicValueChangeCallback(
            string deviceId,
            string serviceId,
            string characteristicId,
            IntPtr valuePtr, Int32 valueLength);
        public delegate void OnGyroscopeChangeCallback(
            IntPtr xPtr, IntPtr yPtr, IntPtr zPtr);
        /// <summary>
        /// The touch signatures pass a pointer to the results together with the number of all
        /// touches and the number of changed touches.
        /// </summary>
        public delegate void OnTouchEndCallback(IntPtr resPtr, Int32 numTouches, Int32 numChangedTouches);
        public delegate void OnTouchMoveCallback(IntPtr resPtr, Int32 numTouches, Int32 numChangedTouches);
        public delegate void OnTouchStartCallback(IntPtr resPtr, Int32 numTouches, Int32 numChangedTouches);
        public delegate void OnTouchCancelCallback(IntPtr resPtr, Int32 numTouches, Int32 numChangedTouches);
        /// <summary>
        /// Has the same shape as TCPSocketOnMessageCallback: the instance id, a message pointer
        /// with its size, and two optional info pointers.
        /// </summary>
        public delegate void UDPSocketOnMessageCallback(string instanceID, IntPtr messagePtr, Int32 messageSize,
         IntPtr localInfoPtr, IntPtr remoteInfoPtr);

        public delegate void TCPSocketOnMessageCallback(string instanceID, IntPtr messagePtr, Int32 messageSize,
         IntPtr localInfoPtr, IntPtr remoteInfoPtr);

        /// <summary>
        /// The type argument uses the codes read by the gyroscope callbacks: 0 for complete, 1 for
        /// fail and 2 for success.
        /// </summary>
        public delegate void StartGyroscopeCallback(string callbackId, Int32 type, string errMsg);
        public delegate void StopGyroscopeCallback(string callbackId, Int32 type, string errMsg);
        #endregion

        #region Class

        /// <summary>
        /// Implementers return their data as a single string from GetProfileStatsDatas.
        /// </summary>
        public interface WXProfileStatsScript
        {
            string GetProfileStatsDatas();
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// Decodes touchArrayLength touches from the byte buffer, starting at touchesArray.index.
        /// For each touch it reads floats at offsets 0 and 4, a double at 8, an int at 16 and
        /// floats at 20 and 24 from the touch's start, using the machine's byte order as
        /// BitConverter does.
        /// </summary>
        private static Touch[] GetTouches(int touchArrayLength, ref TouchesArray touchesArray)
        {
            Touch[] tlist = new Touch[touchArrayLength];
            for (int i = 0; i < touchArrayLength; i++)
            {
                tlist[i] = new Touch
                {
                    clientX = BitConverter.ToSingle(touchesArray.padding, touchesArray.index),
                    clientY = BitConverter.ToSingle(touchesArray.padding, touchesArray.index + 4),
                    force = BitConverter.ToDouble(touchesArray.padding, touchesArray.index + 8),
                    identifier = BitConverter.ToInt32(touchesArray.padding, touchesArray.index + 16),
                    pageX = BitConverter.ToSingle(touchesArray.padding, touchesArray.index + 20),
                    pageY = BitConverter.ToSingle(touchesArray.padding, touchesArray.index + 24)
                };
                // The index advances by touchSize rather than by the bytes read, so any padding
                // between records is skipped. Because the struct is passed by ref, the caller sees
                // the final index; for example, starting at index 0 with touchSize 32, two touches
                // are read at 0 and 32 and the index ends at 64.
                touchesArray.index = touchesArray.index + touchesArray.touchSize;
            }
            return tlist;
        }

        private static WXSDKManagerHandler Instance = null;

        private static WXEnv _wxEnv = null;

        private static Cloud _cloud = null;

        private static Dictionary<int, Action<int>> _bufferTouchCallbacks = new Dictionary<int, Action<int>>();

        static string _currentCallbackId = string.Empty;

        #endregion

        [StructLayout(LayoutKind.Auto)]
        struct TouchesArray
        {
            public byte[] padding;
            public int index;
            public int touchSize;
        }

        /// <summary>
        /// Copies one struct of type T out of unmanaged memory at ptr.
        /// </summary>
        public static T GetDataFromPointer<T>(IntPtr ptr)
        where T:struct
        {
            return (T)Marshal.PtrToStructure(ptr, typeof(T));
        }

        /// <summary>
        /// The id is the table's count, counted up while that id is still pending, so a fresh
        /// table's first request takes "0".
        /// </summary>
        private static string GetCallbackId<T>(Dictionary<string, T> dict)
        {
            // Example: with "0" and "2" pending, Count is 2 and "2" is taken, so "3" is returned.
            // The loop always ends, because at most Count keys can already be in use.
            int id = dict.Count;
            while (dict.ContainsKey(id.ToString()))
            {
                id++;
            }
            return id.ToString();
        }
    }
}
