/*
 * Each region matches a request to its later result messages by callback id, using one dictionary
 * per region that stores the caller's success, fail and complete delegates. The public request
 * method creates that dictionary on first use and stores a copy of the delegates under an id from
 * GetCallbackId. It then serializes the option with LitJson while the delegates are briefly
 * nulled, and passes the JSON and id to the region's static Register method. Later, the region's
 * Callback method receives a JSON message naming the id, a handle type and a result payload. It
 * invokes the matching delegate with the payload parsed into that region's result type, clears the
 * used delegates, and removes the entry once none remain. Each handler reads and writes only its
 * own region's dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


namespace GartaTixWASM
{
    public partial class WXSDKManagerHandler : MonoBehaviour
    {
        #region StartDeviceMotionListening
        /// <summary>
        /// Pending options for this region, keyed by callback id. It stays null until the first
        /// request creates it, and entries leave it only through the handler below. Several fields
        /// in this file differ only by letter case (bj and bJ, bk and bK, bl and bL, bm and bM, bn
        /// and bN, bo and bO, bp and bP), so edits must keep each region on its own field.
        /// </summary>
        private Dictionary<string, StartDeviceMotionListeningOption> bi;
    
        /// <summary>
        /// Routes one result message to the delegates stored for its id. Lifecycle with all three
        /// delegates set: a SUCCESS message calls success, then clears success and fail; complete
        /// is still set, so the entry stays. A later COMPLETE message calls complete and clears it,
        /// and the entry is removed. If COMPLETE arrives first, the entry waits for the SUCCESS or
        /// FAIL message.
        /// </summary>
        public void StartDeviceMotionListeningCallback(string msg)
        {
            // A null or empty message, or one that arrives before any request has created the map,
            // is dropped without being parsed.
            if (!String.IsNullOrEmpty(msg) && bi != null)
            {
                // Unity's JsonUtility reads only the envelope. The res field stays a raw string
                // here and is parsed by LitJson once the target delegate is known.
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Ids that are not in the map, whether already finished or never issued by this
                // region, are ignored. ContainsKey throws if callbackId is null.
                if (bi.ContainsKey(callbackId))
                {
                    StartDeviceMotionListeningOption startDeviceMotionListeningOption = bi[callbackId];
                    // Handle types are compared as strings from WXConvert.ToHandleType, so the
                    // message's type text must equal that conversion exactly.
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (startDeviceMotionListeningOption.complete != null)
                        {
                            // If this delegate throws, the line clearing complete is never reached
                            // and the entry stays in the map.
                            startDeviceMotionListeningOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // Nulling marks complete as used. The removal check below can then see it,
                        // and a repeated COMPLETE message for this id finds nothing to call.
                        startDeviceMotionListeningOption.complete = null;
                    }
                    else
                    {
                        // success and fail are alternatives: a single message invokes at most one
                        // of them.
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (startDeviceMotionListeningOption.success != null)
                            {
                                startDeviceMotionListeningOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (startDeviceMotionListeningOption.fail != null)
                            {
                                startDeviceMotionListeningOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // Both outcome delegates are cleared after any non-COMPLETE message. This
                        // includes a type matching neither SUCCESS nor FAIL, which invokes nothing
                        // but still uses up both slots.
                        startDeviceMotionListeningOption.success = null;
                        startDeviceMotionListeningOption.fail = null;
                    }
                    // The entry is removed only when all three delegates are null. A request with
                    // no complete delegate is removed by its first SUCCESS or FAIL message. A
                    // request with only complete is removed by the COMPLETE message.
                    if (startDeviceMotionListeningOption.complete == null && startDeviceMotionListeningOption.success == null && startDeviceMotionListeningOption.fail == null)
                    {
                       bi.Remove(callbackId);
                    }
                }
            }
        }

        /// <summary>
        /// Called last by StartDeviceMotionListening with the JSON, which holds no delegates, and
        /// the id under which the delegates were stored.
        /// </summary>
        private static void RegisterStartDeviceMotionListeningCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the caller's delegates for later dispatch and sends the rest of the option
        /// onward. On a normal return the caller's option holds the same delegates it had on entry.
        /// </summary>
        public void StartDeviceMotionListening(StartDeviceMotionListeningOption option)
        {
            // The map is created here on first use. Until then the handler above ignores every
            // message for this region.
            if (bi == null)
            {
                bi = new Dictionary<string, StartDeviceMotionListeningOption>();
            }
            // GetCallbackId is given the map being filled. Dictionary.Add below throws
            // ArgumentException if the returned id is already a key.
            string callbackId = GetCallbackId<StartDeviceMotionListeningOption>(bi);

            // A separate object holds the delegates. Reassigning success, fail or complete on the
            // caller's option afterwards does not change what the handler invokes for this
            // request. The handler also nulls fields on this copy, not on the caller's object.
            StartDeviceMotionListeningOption startDeviceMotionListeningOption = new StartDeviceMotionListeningOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The entry is stored before serialization and registration, so it is already in the
            // map when a result message for this id is handled.
            bi.Add(callbackId, startDeviceMotionListeningOption);

            // The delegates are saved in locals so they can be put back after serialization.
            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulling the delegates keeps them out of the LitJson output, so only the option's
            // data fields are serialized.
            option.success = null;
            option.fail = null;
            option.complete = null;

            // If ToJson throws, the restore lines are skipped. The caller's option is left without
            // delegates, and the map entry added above remains.
            string json = JsonMapper.ToJson(option);

            // Restoring makes the brief nulling invisible to the caller.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            // The JSON carries no delegates; the id is the only link between a later result
            // message and the stored entry.
            RegisterStartDeviceMotionListeningCallback(json, callbackId);
        }
        #endregion
        #region StopAccelerometer
        /// <summary>
        /// Pending StopAccelerometer options by callback id. This is a separate field from bj,
        /// which belongs to the StopBeaconDiscovery region even though the names differ only in
        /// case.
        /// </summary>
        private Dictionary<string, StopAccelerometerOption> bJ;
    
        /// <summary>
        /// Same dispatch rules as StartDeviceMotionListeningCallback. COMPLETE uses up complete,
        /// any other type uses up success and fail, and the entry is dropped once all three are
        /// null. Every delegate here receives a GeneralCallbackResult parsed from res.
        /// </summary>
        public void StopAccelerometerCallback(string msg)
        {
            // No map means no StopAccelerometer request has been made yet, so there is nothing to
            // match.
            if (!String.IsNullOrEmpty(msg) && bJ != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Unknown ids, including ones already removed after their last callback, have no
                // effect.
                if (bJ.ContainsKey(callbackId))
                {
                    StopAccelerometerOption stopAccelerometerOption = bJ[callbackId];
                    // COMPLETE is tested first, so a COMPLETE message never reaches the success or
                    // fail branches.
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopAccelerometerOption.complete != null)
                        {
                            stopAccelerometerOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // complete is nulled even if it was already null, which keeps the removal
                        // check below uniform.
                        stopAccelerometerOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopAccelerometerOption.success != null)
                            {
                                stopAccelerometerOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopAccelerometerOption.fail != null)
                            {
                                stopAccelerometerOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // Clearing both outcome slots means a second SUCCESS or FAIL for the same
                        // id calls nothing.
                        stopAccelerometerOption.success = null;
                        stopAccelerometerOption.fail = null;
                    }
                    // Worked case: an option with success and fail but no complete. A FAIL message
                    // calls fail and nulls success and fail; complete was null from the start, so
                    // the entry is removed right away.
                    if (stopAccelerometerOption.complete == null && stopAccelerometerOption.success == null && stopAccelerometerOption.fail == null)
                    {
                       bJ.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopAccelerometerCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates under a new id, serializes the option without them, and passes the
        /// JSON and id to RegisterStopAccelerometerCallback.
        /// </summary>
        public void StopAccelerometer(StopAccelerometerOption option)
        {
            // The map is created on the first request only.
            if (bJ == null)
            {
                bJ = new Dictionary<string, StopAccelerometerOption>();
            }
            string callbackId = GetCallbackId<StopAccelerometerOption>(bJ);

            // Only the three delegates are copied. The stored object's other fields keep their
            // defaults, since the handler reads nothing else from it.
            StopAccelerometerOption stopAccelerometerOption = new StopAccelerometerOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws on a duplicate key rather than overwriting an entry that is still
            // pending.
            bJ.Add(callbackId, stopAccelerometerOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // The delegates are absent only while ToJson runs.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Putting them back lets the caller reuse the same option object with its delegates
            // intact.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterStopAccelerometerCallback(json, callbackId);
        }
        #endregion
        #region StopBeaconDiscovery
        private Dictionary<string, StopBeaconDiscoveryOption> bj;
    
        /// <summary>
        /// Dispatches like the other handlers, but res is parsed as BeaconError for every delegate,
        /// complete included. A delegate type that expects another result class will not match
        /// here.
        /// </summary>
        public void StopBeaconDiscoveryCallback(string msg)
        {
            // Messages are ignored until the first StopBeaconDiscovery request has created bj.
            if (!String.IsNullOrEmpty(msg) && bj != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // An id absent from bj is dropped without touching any delegate.
                if (bj.ContainsKey(callbackId))
                {
                    StopBeaconDiscoveryOption stopBeaconDiscoveryOption = bj[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopBeaconDiscoveryOption.complete != null)
                        {
                            // The complete delegate receives the same BeaconError shape as success
                            // and fail.
                            stopBeaconDiscoveryOption.complete(JsonMapper.ToObject<BeaconError>(res));
                        }
                        // Marks complete as used, whether or not a delegate was present.
                        stopBeaconDiscoveryOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopBeaconDiscoveryOption.success != null)
                            {
                                stopBeaconDiscoveryOption.success(JsonMapper.ToObject<BeaconError>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopBeaconDiscoveryOption.fail != null)
                            {
                                stopBeaconDiscoveryOption.fail(JsonMapper.ToObject<BeaconError>(res));
                            }
                        }
                        // The outcome delegates are consumed together, so only the first SUCCESS
                        // or FAIL message for an id is delivered.
                        stopBeaconDiscoveryOption.success = null;
                        stopBeaconDiscoveryOption.fail = null;
                    }
                    // Once complete has also run, or was never supplied, nothing is left to call
                    // and the id is removed from bj.
                    if (stopBeaconDiscoveryOption.complete == null && stopBeaconDiscoveryOption.success == null && stopBeaconDiscoveryOption.fail == null)
                    {
                       bj.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopBeaconDiscoveryCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Same registration sequence as the other request methods, using bj. Delegates go into the
        /// map and the JSON goes out without them.
        /// </summary>
        public void StopBeaconDiscovery(StopBeaconDiscoveryOption option)
        {
            if (bj == null)
            {
                bj = new Dictionary<string, StopBeaconDiscoveryOption>();
            }
            // The id is taken with bj, the map that StopBeaconDiscoveryCallback later searches.
            string callbackId = GetCallbackId<StopBeaconDiscoveryOption>(bj);

            // The copy decouples the stored delegates from later changes to the caller's option.
            StopBeaconDiscoveryOption stopBeaconDiscoveryOption = new StopBeaconDiscoveryOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Stored before any result message for this id can be handled.
            bj.Add(callbackId, stopBeaconDiscoveryOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulled so LitJson leaves the delegates out of the JSON.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restored so the caller sees its option unchanged.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            // Hands the delegate-free JSON and the id to this region's Register method.
            RegisterStopBeaconDiscoveryCallback(json, callbackId);
        }
        #endregion
        #region StopBluetoothDevicesDiscovery
        /// <summary>
        /// Pending StopBluetoothDevicesDiscovery options by callback id. Note that bk, with a
        /// lower-case k, belongs to the StopCompass region.
        /// </summary>
        private Dictionary<string, StopBluetoothDevicesDiscoveryOption> bK;
    
        /// <summary>
        /// Same consume-then-remove dispatch as the other handlers, with every payload parsed as
        /// BluetoothError, the same result type used by WriteBLECharacteristicValueCallback.
        /// </summary>
        public void StopBluetoothDevicesDiscoveryCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bK != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Unmatched ids are skipped, so a late or duplicate message after removal is
                // harmless to the map.
                if (bK.ContainsKey(callbackId))
                {
                    StopBluetoothDevicesDiscoveryOption stopBluetoothDevicesDiscoveryOption = bK[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopBluetoothDevicesDiscoveryOption.complete != null)
                        {
                            // The complete delegate receives a BluetoothError here, not a
                            // GeneralCallbackResult.
                            stopBluetoothDevicesDiscoveryOption.complete(JsonMapper.ToObject<BluetoothError>(res));
                        }
                        stopBluetoothDevicesDiscoveryOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopBluetoothDevicesDiscoveryOption.success != null)
                            {
                                stopBluetoothDevicesDiscoveryOption.success(JsonMapper.ToObject<BluetoothError>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopBluetoothDevicesDiscoveryOption.fail != null)
                            {
                                stopBluetoothDevicesDiscoveryOption.fail(JsonMapper.ToObject<BluetoothError>(res));
                            }
                        }
                        // Both outcome delegates are cleared, even if only one was present or
                        // neither matched the type.
                        stopBluetoothDevicesDiscoveryOption.success = null;
                        stopBluetoothDevicesDiscoveryOption.fail = null;
                    }
                    // Example: success and complete set, fail null. A SUCCESS message leaves
                    // complete set, so the entry stays until COMPLETE arrives and clears it.
                    if (stopBluetoothDevicesDiscoveryOption.complete == null && stopBluetoothDevicesDiscoveryOption.success == null && stopBluetoothDevicesDiscoveryOption.fail == null)
                    {
                       bK.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopBluetoothDevicesDiscoveryCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Registers the caller's delegates in bK, then serializes and forwards the data part of
        /// the option.
        /// </summary>
        public void StopBluetoothDevicesDiscovery(StopBluetoothDevicesDiscoveryOption option)
        {
            if (bK == null)
            {
                bK = new Dictionary<string, StopBluetoothDevicesDiscoveryOption>();
            }
            // The id is generated against bK, the map that the matching handler reads.
            string callbackId = GetCallbackId<StopBluetoothDevicesDiscoveryOption>(bK);

            // Only success, fail and complete are carried into the stored copy.
            StopBluetoothDevicesDiscoveryOption stopBluetoothDevicesDiscoveryOption = new StopBluetoothDevicesDiscoveryOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // A duplicate id makes Add throw before anything is serialized or registered.
            bK.Add(callbackId, stopBluetoothDevicesDiscoveryOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // The delegates are excluded from serialization by nulling them for the duration of
            // ToJson.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Putting the saved delegates back keeps the caller's option usable for another
            // request.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterStopBluetoothDevicesDiscoveryCallback(json, callbackId);
        }
        #endregion
        #region StopCompass
        /// <summary>
        /// Pending StopCompass options by callback id, kept apart from bK of the Bluetooth region.
        /// </summary>
        private Dictionary<string, StopCompassOption> bk;
    
        /// <summary>
        /// Dispatches StopCompass results. All three delegates receive a GeneralCallbackResult, and
        /// the entry leaves bk once every delegate has been used or was null.
        /// </summary>
        public void StopCompassCallback(string msg)
        {
            // A message arriving before any StopCompass request finds bk null and is dropped.
            if (!String.IsNullOrEmpty(msg) && bk != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                if (bk.ContainsKey(callbackId))
                {
                    StopCompassOption stopCompassOption = bk[callbackId];
                    // The COMPLETE branch touches only complete; success and fail stay pending.
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopCompassOption.complete != null)
                        {
                            stopCompassOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        stopCompassOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopCompassOption.success != null)
                            {
                                stopCompassOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopCompassOption.fail != null)
                            {
                                stopCompassOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // The non-COMPLETE branch uses up both outcome slots at once.
                        stopCompassOption.success = null;
                        stopCompassOption.fail = null;
                    }
                    // Removal waits for all three slots to be null, so an entry with complete
                    // still set survives a SUCCESS or FAIL message.
                    if (stopCompassOption.complete == null && stopCompassOption.success == null && stopCompassOption.fail == null)
                    {
                       bk.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopCompassCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates under a new id in bk and forwards the option's data as JSON.
        /// </summary>
        public void StopCompass(StopCompassOption option)
        {
            if (bk == null)
            {
                bk = new Dictionary<string, StopCompassOption>();
            }
            // The id comes from GetCallbackId with bk.
            string callbackId = GetCallbackId<StopCompassOption>(bk);

            // The handler later nulls fields on this copy, not on the caller's option.
            StopCompassOption stopCompassOption = new StopCompassOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The entry must exist before a result message for this id is handled.
            bk.Add(callbackId, stopCompassOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Without nulling, LitJson would be asked to serialize the delegate fields too.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restored after serialization, so the caller's object ends up as it started.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterStopCompassCallback(json, callbackId);
        }
        #endregion
        #region StopDeviceMotionListening
        /// <summary>
        /// Pending StopDeviceMotionListening options by callback id. It is distinct from bl, which
        /// the StopFaceDetect region uses.
        /// </summary>
        private Dictionary<string, StopDeviceMotionListeningOption> bL;
    
        /// <summary>
        /// Same rules as StartDeviceMotionListeningCallback, but it reads bL, so a
        /// StartDeviceMotionListening id is never found here.
        /// </summary>
        public void StopDeviceMotionListeningCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bL != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Ids from other regions or already finished requests are not present and are
                // ignored.
                if (bL.ContainsKey(callbackId))
                {
                    StopDeviceMotionListeningOption stopDeviceMotionListeningOption = bL[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopDeviceMotionListeningOption.complete != null)
                        {
                            stopDeviceMotionListeningOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // complete is consumed by the first COMPLETE message; a second one calls
                        // nothing.
                        stopDeviceMotionListeningOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopDeviceMotionListeningOption.success != null)
                            {
                                stopDeviceMotionListeningOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopDeviceMotionListeningOption.fail != null)
                            {
                                stopDeviceMotionListeningOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // success and fail are consumed together by the first non-COMPLETE
                        // message.
                        stopDeviceMotionListeningOption.success = null;
                        stopDeviceMotionListeningOption.fail = null;
                    }
                    // Removal happens only after both the COMPLETE branch and an outcome branch
                    // have run, or when the missing delegates were null from the start.
                    if (stopDeviceMotionListeningOption.complete == null && stopDeviceMotionListeningOption.success == null && stopDeviceMotionListeningOption.fail == null)
                    {
                       bL.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopDeviceMotionListeningCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Same registration steps as the other request methods, writing into bL.
        /// </summary>
        public void StopDeviceMotionListening(StopDeviceMotionListeningOption option)
        {
            if (bL == null)
            {
                bL = new Dictionary<string, StopDeviceMotionListeningOption>();
            }
            // The id is generated with bL, which StopDeviceMotionListeningCallback will search.
            string callbackId = GetCallbackId<StopDeviceMotionListeningOption>(bL);

            // Copying the three delegates means the stored entry does not depend on the caller's
            // object.
            StopDeviceMotionListeningOption stopDeviceMotionListeningOption = new StopDeviceMotionListeningOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws if the id is already pending in bL.
            bL.Add(callbackId, stopDeviceMotionListeningOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Delegates are nulled so the JSON holds only data fields.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // The original delegates go back onto the caller's option.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterStopDeviceMotionListeningCallback(json, callbackId);
        }
        #endregion
        #region StopFaceDetect
        /// <summary>
        /// Pending StopFaceDetect options by callback id; not to be confused with bL above.
        /// </summary>
        private Dictionary<string, StopFaceDetectOption> bl;
    
        /// <summary>
        /// Dispatches StopFaceDetect results, giving each delegate a GeneralCallbackResult parsed
        /// from res.
        /// </summary>
        public void StopFaceDetectCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bl != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // A message for an id not in bl leaves every entry untouched.
                if (bl.ContainsKey(callbackId))
                {
                    StopFaceDetectOption stopFaceDetectOption = bl[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (stopFaceDetectOption.complete != null)
                        {
                            stopFaceDetectOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // Nulling complete here is what lets the removal check succeed after the
                        // last message.
                        stopFaceDetectOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (stopFaceDetectOption.success != null)
                            {
                                stopFaceDetectOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (stopFaceDetectOption.fail != null)
                            {
                                stopFaceDetectOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // After a SUCCESS or FAIL message neither outcome delegate can fire again
                        // for this id.
                        stopFaceDetectOption.success = null;
                        stopFaceDetectOption.fail = null;
                    }
                    // If the request supplied only success, the entry is removed after its first
                    // non-COMPLETE message.
                    if (stopFaceDetectOption.complete == null && stopFaceDetectOption.success == null && stopFaceDetectOption.fail == null)
                    {
                       bl.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStopFaceDetectCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates in bl and forwards the rest of the option as JSON with its id.
        /// </summary>
        public void StopFaceDetect(StopFaceDetectOption option)
        {
            if (bl == null)
            {
                bl = new Dictionary<string, StopFaceDetectOption>();
            }
            // The id is obtained with bl, the map that StopFaceDetectCallback reads.
            string callbackId = GetCallbackId<StopFaceDetectOption>(bl);

            StopFaceDetectOption stopFaceDetectOption = new StopFaceDetectOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The entry is in bl before registration, ready for the result messages.
            bl.Add(callbackId, stopFaceDetectOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Only while ToJson runs does the caller's option lack its delegates.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restored so the caller's object is unchanged by the call.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterStopFaceDetectCallback(json, callbackId);
        }
        #endregion
        #region UpdateKeyboard
        /// <summary>
        /// Pending UpdateKeyboard options by callback id. bm, with a lower-case m, belongs to
        /// UpdateShareMenu.
        /// </summary>
        private Dictionary<string, UpdateKeyboardOption> bM;
    
        /// <summary>
        /// Dispatches UpdateKeyboard results with GeneralCallbackResult payloads, following the
        /// same consume-then-remove rules as the other handlers.
        /// </summary>
        public void UpdateKeyboardCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bM != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Unmatched ids are skipped without error.
                if (bM.ContainsKey(callbackId))
                {
                    UpdateKeyboardOption updateKeyboardOption = bM[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (updateKeyboardOption.complete != null)
                        {
                            updateKeyboardOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // Once cleared, complete cannot be invoked again for this id.
                        updateKeyboardOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (updateKeyboardOption.success != null)
                            {
                                updateKeyboardOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (updateKeyboardOption.fail != null)
                            {
                                updateKeyboardOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // Both outcome slots are emptied even for a type that is neither SUCCESS
                        // nor FAIL.
                        updateKeyboardOption.success = null;
                        updateKeyboardOption.fail = null;
                    }
                    // Example: only complete supplied. success and fail are null from the start,
                    // so the COMPLETE message alone removes the entry.
                    if (updateKeyboardOption.complete == null && updateKeyboardOption.success == null && updateKeyboardOption.fail == null)
                    {
                       bM.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterUpdateKeyboardCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Registers the caller's delegates in bM, then serializes and forwards the option data.
        /// </summary>
        public void UpdateKeyboard(UpdateKeyboardOption option)
        {
            if (bM == null)
            {
                bM = new Dictionary<string, UpdateKeyboardOption>();
            }
            // The id is generated against bM.
            string callbackId = GetCallbackId<UpdateKeyboardOption>(bM);

            // A copy of the delegates is stored, so later changes to the caller's option do not
            // affect dispatch.
            UpdateKeyboardOption updateKeyboardOption = new UpdateKeyboardOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            bM.Add(callbackId, updateKeyboardOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulling leaves the delegate fields out of the LitJson output.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // The saved delegates are put back onto the caller's option.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterUpdateKeyboardCallback(json, callbackId);
        }
        #endregion
        #region UpdateShareMenu
        /// <summary>
        /// Pending UpdateShareMenu options by callback id, separate from bM of the keyboard region.
        /// </summary>
        private Dictionary<string, UpdateShareMenuOption> bm;
    
        /// <summary>
        /// Dispatches UpdateShareMenu results as GeneralCallbackResult to whichever delegate the
        /// message type selects.
        /// </summary>
        public void UpdateShareMenuCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bm != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Ids not held in bm are ignored.
                if (bm.ContainsKey(callbackId))
                {
                    UpdateShareMenuOption updateShareMenuOption = bm[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (updateShareMenuOption.complete != null)
                        {
                            updateShareMenuOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // complete is marked as used after the COMPLETE branch runs.
                        updateShareMenuOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (updateShareMenuOption.success != null)
                            {
                                updateShareMenuOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (updateShareMenuOption.fail != null)
                            {
                                updateShareMenuOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // success and fail are marked as used together.
                        updateShareMenuOption.success = null;
                        updateShareMenuOption.fail = null;
                    }
                    // The entry stays until no delegate is left to call.
                    if (updateShareMenuOption.complete == null && updateShareMenuOption.success == null && updateShareMenuOption.fail == null)
                    {
                       bm.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterUpdateShareMenuCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Same sequence as the other request methods, using bm.
        /// </summary>
        public void UpdateShareMenu(UpdateShareMenuOption option)
        {
            if (bm == null)
            {
                bm = new Dictionary<string, UpdateShareMenuOption>();
            }
            // The id is taken with bm, which UpdateShareMenuCallback searches.
            string callbackId = GetCallbackId<UpdateShareMenuOption>(bm);

            UpdateShareMenuOption updateShareMenuOption = new UpdateShareMenuOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws instead of replacing an entry if the id is already pending.
            bm.Add(callbackId, updateShareMenuOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Delegates are removed only for serialization.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restoring leaves the caller's option as it was passed in.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterUpdateShareMenuCallback(json, callbackId);
        }
        #endregion
        #region UpdateVoIPChatMuteConfig
        /// <summary>
        /// Pending UpdateVoIPChatMuteConfig options by callback id. bn, with a lower-case n,
        /// belongs to the UpdateGartaTixApp region.
        /// </summary>
        private Dictionary<string, UpdateVoIPChatMuteConfigOption> bN;
    
        /// <summary>
        /// Dispatches UpdateVoIPChatMuteConfig results with GeneralCallbackResult payloads and
        /// drops the entry once all three delegates are null.
        /// </summary>
        public void UpdateVoIPChatMuteConfigCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bN != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Messages for ids outside bN have no effect.
                if (bN.ContainsKey(callbackId))
                {
                    UpdateVoIPChatMuteConfigOption updateVoIPChatMuteConfigOption = bN[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (updateVoIPChatMuteConfigOption.complete != null)
                        {
                            updateVoIPChatMuteConfigOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // A repeated COMPLETE message finds complete already null and calls
                        // nothing.
                        updateVoIPChatMuteConfigOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (updateVoIPChatMuteConfigOption.success != null)
                            {
                                updateVoIPChatMuteConfigOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (updateVoIPChatMuteConfigOption.fail != null)
                            {
                                updateVoIPChatMuteConfigOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // Both outcome delegates are cleared after any non-COMPLETE message.
                        updateVoIPChatMuteConfigOption.success = null;
                        updateVoIPChatMuteConfigOption.fail = null;
                    }
                    // If complete is still pending, the entry remains for the COMPLETE message.
                    if (updateVoIPChatMuteConfigOption.complete == null && updateVoIPChatMuteConfigOption.success == null && updateVoIPChatMuteConfigOption.fail == null)
                    {
                       bN.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterUpdateVoIPChatMuteConfigCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates in bN and forwards the option's data fields as JSON.
        /// </summary>
        public void UpdateVoIPChatMuteConfig(UpdateVoIPChatMuteConfigOption option)
        {
            if (bN == null)
            {
                bN = new Dictionary<string, UpdateVoIPChatMuteConfigOption>();
            }
            // The id comes from GetCallbackId with bN.
            string callbackId = GetCallbackId<UpdateVoIPChatMuteConfigOption>(bN);

            UpdateVoIPChatMuteConfigOption updateVoIPChatMuteConfigOption = new UpdateVoIPChatMuteConfigOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The entry is stored before the JSON is built and registered.
            bN.Add(callbackId, updateVoIPChatMuteConfigOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulled so LitJson serializes no delegate fields.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Put back so the caller's option keeps its delegates.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterUpdateVoIPChatMuteConfigCallback(json, callbackId);
        }
        #endregion
        #region UpdateGartaTixApp
        /// <summary>
        /// Pending UpdateGartaTixApp options by callback id; distinct from bN above.
        /// </summary>
        private Dictionary<string, UpdateGartaTixAppOption> bn;
    
        /// <summary>
        /// Dispatches UpdateGartaTixApp results as GeneralCallbackResult, with the same
        /// consume-then-remove rules.
        /// </summary>
        public void UpdateGartaTixAppCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bn != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // An id missing from bn is ignored.
                if (bn.ContainsKey(callbackId))
                {
                    UpdateGartaTixAppOption updateGartaTixAppOption = bn[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (updateGartaTixAppOption.complete != null)
                        {
                            updateGartaTixAppOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // Marks complete as used so removal can happen later.
                        updateGartaTixAppOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (updateGartaTixAppOption.success != null)
                            {
                                updateGartaTixAppOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (updateGartaTixAppOption.fail != null)
                            {
                                updateGartaTixAppOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // The first non-COMPLETE message uses up both outcome delegates.
                        updateGartaTixAppOption.success = null;
                        updateGartaTixAppOption.fail = null;
                    }
                    // Removal needs all three delegates to be null.
                    if (updateGartaTixAppOption.complete == null && updateGartaTixAppOption.success == null && updateGartaTixAppOption.fail == null)
                    {
                       bn.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterUpdateGartaTixAppCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Registers the caller's delegates under a new id in bn and forwards the data part of the
        /// option.
        /// </summary>
        public void UpdateGartaTixApp(UpdateGartaTixAppOption option)
        {
            if (bn == null)
            {
                bn = new Dictionary<string, UpdateGartaTixAppOption>();
            }
            // The id is generated with bn.
            string callbackId = GetCallbackId<UpdateGartaTixAppOption>(bn);

            UpdateGartaTixAppOption updateGartaTixAppOption = new UpdateGartaTixAppOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws on a duplicate id, before serialization.
            bn.Add(callbackId, updateGartaTixAppOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulling keeps the delegates out of the JSON.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restored after serialization.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterUpdateGartaTixAppCallback(json, callbackId);
        }
        #endregion
        #region VibrateLong
        /// <summary>
        /// Pending VibrateLong options by callback id. bo, with a lower-case o, belongs to
        /// VibrateShort.
        /// </summary>
        private Dictionary<string, VibrateLongOption> bO;
    
        /// <summary>
        /// Dispatches VibrateLong results, giving each delegate a GeneralCallbackResult parsed from
        /// res.
        /// </summary>
        public void VibrateLongCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bO != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Ids not present in bO are ignored.
                if (bO.ContainsKey(callbackId))
                {
                    VibrateLongOption vibrateLongOption = bO[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (vibrateLongOption.complete != null)
                        {
                            vibrateLongOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // complete is consumed by the first COMPLETE message.
                        vibrateLongOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (vibrateLongOption.success != null)
                            {
                                vibrateLongOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (vibrateLongOption.fail != null)
                            {
                                vibrateLongOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // success and fail are consumed together.
                        vibrateLongOption.success = null;
                        vibrateLongOption.fail = null;
                    }
                    // The entry is dropped once every delegate has run or was absent.
                    if (vibrateLongOption.complete == null && vibrateLongOption.success == null && vibrateLongOption.fail == null)
                    {
                       bO.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterVibrateLongCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Same registration sequence as the other request methods, using bO.
        /// </summary>
        public void VibrateLong(VibrateLongOption option)
        {
            if (bO == null)
            {
                bO = new Dictionary<string, VibrateLongOption>();
            }
            // The id is taken with bO, which VibrateLongCallback reads.
            string callbackId = GetCallbackId<VibrateLongOption>(bO);

            VibrateLongOption vibrateLongOption = new VibrateLongOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The stored copy is in place before registration.
            bO.Add(callbackId, vibrateLongOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Delegates are nulled only while the option is serialized.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // The caller's delegates are put back afterwards.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterVibrateLongCallback(json, callbackId);
        }
        #endregion
        #region VibrateShort
        /// <summary>
        /// Pending VibrateShort options by callback id, separate from bO of VibrateLong.
        /// </summary>
        private Dictionary<string, VibrateShortOption> bo;
    
        /// <summary>
        /// Same dispatch as the other handlers, except that the result type depends on the branch.
        /// success and complete receive a GeneralCallbackResult, while fail receives a
        /// VibrateShortFailCallbackResult.
        /// </summary>
        public void VibrateShortCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bo != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // An id not held in bo is ignored.
                if (bo.ContainsKey(callbackId))
                {
                    VibrateShortOption vibrateShortOption = bo[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (vibrateShortOption.complete != null)
                        {
                            vibrateShortOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // Clearing complete lets the removal check succeed after the last message.
                        vibrateShortOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (vibrateShortOption.success != null)
                            {
                                vibrateShortOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (vibrateShortOption.fail != null)
                            {
                                // This is the one payload in the file parsed as
                                // VibrateShortFailCallbackResult rather than the branch's usual
                                // result type.
                                vibrateShortOption.fail(JsonMapper.ToObject<VibrateShortFailCallbackResult>(res));
                            }
                        }
                        // Both outcome slots are emptied after any non-COMPLETE message.
                        vibrateShortOption.success = null;
                        vibrateShortOption.fail = null;
                    }
                    // The entry stays while complete is still pending.
                    if (vibrateShortOption.complete == null && vibrateShortOption.success == null && vibrateShortOption.fail == null)
                    {
                       bo.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterVibrateShortCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates in bo and forwards the option data with its id.
        /// </summary>
        public void VibrateShort(VibrateShortOption option)
        {
            if (bo == null)
            {
                bo = new Dictionary<string, VibrateShortOption>();
            }
            // The id is generated with bo.
            string callbackId = GetCallbackId<VibrateShortOption>(bo);

            VibrateShortOption vibrateShortOption = new VibrateShortOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws if the id is already pending in bo.
            bo.Add(callbackId, vibrateShortOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulled so the JSON holds only data fields.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Restored so the caller's option is unchanged.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterVibrateShortCallback(json, callbackId);
        }
        #endregion
        #region WriteBLECharacteristicValue
        /// <summary>
        /// Pending WriteBLECharacteristicValue options by callback id. bp, with a lower-case p,
        /// belongs to StartGameLive.
        /// </summary>
        private Dictionary<string, WriteBLECharacteristicValueOption> bP;
    
        /// <summary>
        /// Dispatches WriteBLECharacteristicValue results, parsing res as BluetoothError for
        /// complete, success and fail alike.
        /// </summary>
        public void WriteBLECharacteristicValueCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bP != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Ids outside bP are skipped.
                if (bP.ContainsKey(callbackId))
                {
                    WriteBLECharacteristicValueOption writeBLECharacteristicValueOption = bP[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (writeBLECharacteristicValueOption.complete != null)
                        {
                            // The complete delegate also receives a BluetoothError.
                            writeBLECharacteristicValueOption.complete(JsonMapper.ToObject<BluetoothError>(res));
                        }
                        writeBLECharacteristicValueOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (writeBLECharacteristicValueOption.success != null)
                            {
                                writeBLECharacteristicValueOption.success(JsonMapper.ToObject<BluetoothError>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (writeBLECharacteristicValueOption.fail != null)
                            {
                                writeBLECharacteristicValueOption.fail(JsonMapper.ToObject<BluetoothError>(res));
                            }
                        }
                        // success and fail are cleared together, so at most one outcome is
                        // delivered per id.
                        writeBLECharacteristicValueOption.success = null;
                        writeBLECharacteristicValueOption.fail = null;
                    }
                    // The entry is removed only after every delegate has been used or was null.
                    if (writeBLECharacteristicValueOption.complete == null && writeBLECharacteristicValueOption.success == null && writeBLECharacteristicValueOption.fail == null)
                    {
                       bP.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterWriteBLECharacteristicValueCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Registers the caller's delegates in bP, then serializes and forwards the option's data
        /// fields.
        /// </summary>
        public void WriteBLECharacteristicValue(WriteBLECharacteristicValueOption option)
        {
            if (bP == null)
            {
                bP = new Dictionary<string, WriteBLECharacteristicValueOption>();
            }
            // The id comes from GetCallbackId with bP.
            string callbackId = GetCallbackId<WriteBLECharacteristicValueOption>(bP);

            WriteBLECharacteristicValueOption writeBLECharacteristicValueOption = new WriteBLECharacteristicValueOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // The entry exists before registration so that result messages can find it.
            bP.Add(callbackId, writeBLECharacteristicValueOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // The delegates are left out of the JSON by nulling them during ToJson.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // Putting them back keeps the caller's option reusable.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            RegisterWriteBLECharacteristicValueCallback(json, callbackId);
        }
        #endregion
        #region StartGameLive
        /// <summary>
        /// Pending StartGameLive options by callback id, kept apart from bP of the BLE write
        /// region.
        /// </summary>
        private Dictionary<string, StartGameLiveOption> bp;
    
        /// <summary>
        /// Dispatches StartGameLive results as GeneralCallbackResult, using the same
        /// consume-then-remove rules as every other handler here.
        /// </summary>
        public void StartGameLiveCallback(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && bp != null)
            {
                WXJSCallback data = JsonUtility.FromJson<WXJSCallback>(msg);
                string callbackId = data.callbackId;
                string handleType = data.type;
                string res = data.res;
                // Messages for ids not in bp do nothing.
                if (bp.ContainsKey(callbackId))
                {
                    StartGameLiveOption startGameLiveOption = bp[callbackId];
                    if (handleType == WXConvert.ToHandleType(HandleType.COMPLETE))
                    {
                        if (startGameLiveOption.complete != null)
                        {
                            startGameLiveOption.complete(JsonMapper.ToObject<GeneralCallbackResult>(res));
                        }
                        // complete cannot fire twice for the same id.
                        startGameLiveOption.complete = null;
                    }
                    else
                    {
                        if (handleType == WXConvert.ToHandleType(HandleType.SUCCESS))
                        {
                            if (startGameLiveOption.success != null)
                            {
                                startGameLiveOption.success(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        else
                        if (handleType == WXConvert.ToHandleType(HandleType.FAIL))
                        {
                            if (startGameLiveOption.fail != null)
                            {
                                startGameLiveOption.fail(JsonMapper.ToObject<GeneralCallbackResult>(res));
                            }
                        }
                        // The first non-COMPLETE message uses up both outcome delegates, delivered
                        // or not.
                        startGameLiveOption.success = null;
                        startGameLiveOption.fail = null;
                    }
                    // Example: all three delegates set. A SUCCESS message keeps the entry because
                    // complete remains; the COMPLETE message then removes it.
                    if (startGameLiveOption.complete == null && startGameLiveOption.success == null && startGameLiveOption.fail == null)
                    {
                       bp.Remove(callbackId);
                    }
                }
            }
        }

        private static void RegisterStartGameLiveCallback(string jsonStr, string callbackId)
        {
            Debug.LogWarning("");
        }

        /// <summary>
        /// Stores the delegates in bp under a new id and forwards the rest of the option as JSON.
        /// </summary>
        public void StartGameLive(StartGameLiveOption option)
        {
            if (bp == null)
            {
                bp = new Dictionary<string, StartGameLiveOption>();
            }
            // The id is generated with bp, the map that StartGameLiveCallback searches.
            string callbackId = GetCallbackId<StartGameLiveOption>(bp);

            StartGameLiveOption startGameLiveOption = new StartGameLiveOption() 
            { 
                success = option.success, 
                fail = option.fail, 
                complete = option.complete 
            };
            // Add throws on a duplicate id rather than overwriting a pending entry.
            bp.Add(callbackId, startGameLiveOption);

            var success = option.success;
            var fail = option.fail;
            var complete = option.complete;

            // Nulling keeps the delegate fields out of the serialized option.
            option.success = null;
            option.fail = null;
            option.complete = null;

            string json = JsonMapper.ToJson(option);

            // The saved delegates go back onto the caller's object.
            option.success = success;
            option.fail = fail;
            option.complete = complete;

            // Passes the delegate-free JSON and the id to this region's Register method.
            RegisterStartGameLiveCallback(json, callbackId);
        }
        #endregion
    }
}
