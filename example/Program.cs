using System;
using GartaTixWASM;

// Does the host's part: creates the handler as Unity would, makes two calls, then plays the
// platform runtime's replies by calling the handler's callback methods as it would.
var handler = new WXSDKManagerHandler();

handler.VibrateShort(new VibrateShortOption
{
    type = "heavy",
    success = res => Console.WriteLine("VibrateShort success: " + res.errMsg),
    fail = res => Console.WriteLine("VibrateShort fail: " + res.errMsg),
    complete = res => Console.WriteLine("VibrateShort complete: " + res.errMsg)
});

var task = handler.UploadFile(new UploadFileOption
{
    url = "https://example.com/upload",
    filePath = "save.dat",
    name = "file",
    success = res => Console.WriteLine("UploadFile success: " + res.statusCode + " " + res.data),
    fail = res => Console.WriteLine("UploadFile fail: " + res.errMsg),
    complete = res => Console.WriteLine("UploadFile complete: " + res.errMsg)
});
task.OnProgressUpdate(res => Console.WriteLine("UploadFile progress: " + res.progress + "% (" + res.totalBytesSent + " of " + res.totalBytesExpectedToSend + " bytes)"));

// The runtime's replies. A fresh handler's first request of each kind takes id "0".
handler.VibrateShortCallback("{\"callbackId\":\"0\",\"type\":\"success\",\"res\":\"{\\\"errMsg\\\":\\\"vibrateShort:ok\\\"}\"}");
handler.VibrateShortCallback("{\"callbackId\":\"0\",\"type\":\"complete\",\"res\":\"{\\\"errMsg\\\":\\\"vibrateShort:ok\\\"}\"}");
handler._OnProgressUpdateCallback("{\"callbackId\":\"0\",\"progress\":50,\"totalBytesSent\":512,\"totalBytesExpectedToSend\":1024}");
handler.UploadFileCallback("{\"callbackId\":\"0\",\"type\":\"success\",\"res\":\"{\\\"data\\\":\\\"stored\\\",\\\"statusCode\\\":200,\\\"errMsg\\\":\\\"uploadFile:ok\\\"}\"}");
handler.UploadFileCallback("{\"callbackId\":\"0\",\"type\":\"complete\",\"res\":\"{\\\"errMsg\\\":\\\"uploadFile:ok\\\"}\"}");
