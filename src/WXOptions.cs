/*
 * Plain option classes, one per call, each holding the call's inputs and up to three callbacks,
 * success, fail and complete, that take a result class from WXResults. The tests find several of
 * these classes by the call's name plus "Option" and set the fields named success, fail and
 * complete by reflection, so renaming such a class or those fields breaks them.
 */
using System;

namespace GartaTixWASM
{
    #region Options
    public class StartDeviceMotionListeningOption
    {
        public string interval;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StopAccelerometerOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StopBeaconDiscoveryOption
    {
        /// <summary>
        /// Beacon and Bluetooth callbacks take results that carry errCode besides errMsg; a test
        /// expects a fail reply's errCode 11003 to reach this handler.
        /// </summary>
        public Action<BeaconError> success;
        public Action<BeaconError> fail;
        public Action<BeaconError> complete;
    }

    public class StopBluetoothDevicesDiscoveryOption
    {
        public Action<BluetoothError> success;
        public Action<BluetoothError> fail;
        public Action<BluetoothError> complete;
    }

    public class StopCompassOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StopDeviceMotionListeningOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StopFaceDetectOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class UpdateKeyboardOption
    {
        public string value;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class UpdateShareMenuOption
    {
        public bool withShareTicket;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class MuteConfig
    {
        public bool muteMicrophone;
        public bool muteEarphone;
    }

    public class UpdateVoIPChatMuteConfigOption
    {
        /// <summary>
        /// A class reference, so it stays null unless the caller sets it.
        /// </summary>
        public MuteConfig muteConfig;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class UpdateGartaTixAppOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class VibrateLongOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class VibrateShortOption
    {
        /// <summary>
        /// The vibration strength as a word; the sample and tests pass "heavy" and "light".
        /// </summary>
        public string type;
        public Action<GeneralCallbackResult> success;
        /// <summary>
        /// Unlike success and complete, fail takes VibrateShortFailCallbackResult, so the tests
        /// build each handler from its own field's argument type.
        /// </summary>
        public Action<VibrateShortFailCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class WriteBLECharacteristicValueOption
    {
        public string deviceId;
        public string serviceId;
        public string characteristicId;
        /// <summary>
        /// Raw bytes to write; a test passes {1, 2} with deviceId "d" and leaves serviceId and
        /// characteristicId null.
        /// </summary>
        public byte[] value;
        public Action<BluetoothError> success;
        public Action<BluetoothError> fail;
        public Action<BluetoothError> complete;
    }

    public class StartGameLiveOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StartGyroscopeOption
    {
        /// <summary>
        /// The interval is a string, as in the test's "game".
        /// </summary>
        public string interval;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class StopGyroscopeOption
    {
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class UploadFileOption
    {
        /// <summary>
        /// The upload target, source file and form field name; some tests set only url, leaving the
        /// other two null.
        /// </summary>
        public string url;
        public string filePath;
        public string name;
        /// <summary>
        /// success takes UploadFileSuccessCallbackResult, with statusCode and data, while fail and
        /// complete take the general result with only errMsg.
        /// </summary>
        public Action<UploadFileSuccessCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class PrivacyAuthorizeResolveOption
    {
        /// <summary>
        /// The @ lets the C# keyword event serve as the field name, so the field is named event.
        /// </summary>
        public string @event;
    }

    public class TCPSocketConnectOption
    {
        public string address;
        public int port;
    }

    public class TCPSocketBindWifiOption
    {
        public string BSSID;
    }

    /// <summary>
    /// Has no members, so an instance carries no settings.
    /// </summary>
    public class WXChatOptions
    {
    }
    #endregion
}
