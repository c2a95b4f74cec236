/*
 * Result classes that replies are read into by field name. The tests read errMsg by reflection
 * from each callback's argument type, so that public field must stay on each result class they
 * record.
 */
using System.Collections.Generic;

namespace GartaTixWASM
{
    #region Results
    public class GeneralCallbackResult
    {
        public string errMsg;
    }

    public class VibrateShortFailCallbackResult
    {
        public string errMsg;
    }

    public class BeaconError
    {
        public string errMsg;
        /// <summary>
        /// Sent beside errMsg; a test expects 11003 on a beacon fail and 0 on a BLE success.
        /// </summary>
        public int errCode;
    }

    public class BluetoothError
    {
        public string errMsg;
        public int errCode;
    }

    public class UploadFileSuccessCallbackResult
    {
        public string data;
        /// <summary>
        /// The HTTP status of the upload, e.g. 201 in a test, with data holding the reply text such
        /// as "stored".
        /// </summary>
        public int statusCode;
        public string errMsg;
    }

    public class OnHeadersReceivedCallbackResult
    {
        /// <summary>
        /// Header names map to values; tests look up "etag" and "content-type" by key, and the
        /// indexer throws on a key that is absent.
        /// </summary>
        public Dictionary<string, string> header;
    }

    public class UploadTaskOnProgressUpdateCallbackResult
    {
        /// <summary>
        /// In a test's event, progress 25 comes with 256 of 1024 bytes sent.
        /// </summary>
        public double progress;
        public long totalBytesSent;
        public long totalBytesExpectedToSend;
    }

    public class OnStopCallbackResult
    {
        public string tempFilePath;
        /// <summary>
        /// A test sends 1500.5 here and 4096 as fileSize.
        /// </summary>
        public double duration;
        public long fileSize;
    }

    public class OnGyroscopeChangeListenerResult
    {
        public double x;
        public double y;
        public double z;
    }

    public class OnBLECharacteristicValueChangeListenerResult
    {
        public string deviceId;
        public string serviceId;
        public string characteristicId;
        public byte[] value;
    }

    /// <summary>
    /// result is itself a JSON text, parsed again as WXChatOnCallbackRes.
    /// </summary>
    public class WXChatOnCallback
    {
        public string eventType;
        public string result;
    }

    public class WXChatOnCallbackRes
    {
        public string errMsg;
    }

    public class TCPSocketInfo
    {
        public string address;
        public string family;
        public int port;
    }

    /// <summary>
    /// localInfo and remoteInfo are null when the native side sent no info.
    /// </summary>
    public class TCPSocketOnMessageListenerResult
    {
        public byte[] message;
        public TCPSocketInfo localInfo;
        public TCPSocketInfo remoteInfo;
    }

    public class Touch
    {
        public float clientX;
        public float clientY;
        public double force;
        public int identifier;
        public float pageX;
        public float pageY;
    }
    #endregion
}
