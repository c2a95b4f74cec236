using System;

namespace GartaTixWASM
{
    #region Callback plumbing
    /// <summary>
    /// A reply of the runtime to an asynchronous call. res is itself a JSON text, parsed again
    /// into the result type of the call.
    /// </summary>
    [Serializable]
    public class WXJSCallback
    {
        public string callbackId;
        public string type;
        public string res;
    }

    public enum HandleType
    {
        SUCCESS,
        FAIL,
        COMPLETE
    }

    public static class WXConvert
    {
        /// <summary>
        /// The word the runtime writes in a reply's type field.
        /// </summary>
        public static string ToHandleType(HandleType type)
        {
            switch (type)
            {
                case HandleType.SUCCESS:
                    return "success";
                case HandleType.FAIL:
                    return "fail";
                default:
                    return "complete";
            }
        }
    }

    public static class ErrorMessage
    {
        public static string NoElimination()
        {
            return "This call has no native layer outside the platform, so nothing was sent.";
        }

        public static string InvalidArgument()
        {
            return "The argument's type is not one this call takes.";
        }
    }
    #endregion
}
