/*
 * Declares empty classes with no fields or methods; each works only as a type name, so an instance
 * carries no data and nothing here reads or writes one.
 */
namespace GartaTixWASM
{
    #region Named only by an unused field or an interface
    public class WXVideoDecoder
    {
    }

    public class WXUDPSocket
    {
    }

    public class WXUpdateManager
    {
    }

    public class WXRealtimeLogManager
    {
    }

    public class WXLogManager
    {
    }

    public class WXDownloadTask
    {
    }

    public class WXFeedbackButton
    {
    }

    public class WXCamera
    {
    }

    public class WXEnv
    {
    }

    public class Cloud
    {
    }

    public class WXADResizeResponse
    {
    }

    public class WXRewardedVideoAdOnCloseResponse
    {
    }
    #endregion
}
