/*
 * Holds a request id, error code, message and optional advanced order reject JSON, all settable
 * after construction, and formats them into one semicolon-separated line.
 */
namespace IBSampleApp;

public class ErrorMessage
{
    private string? advancedOrderRejectJson;
    private string? message;
    private int errorCode;
    private int requestId;

    public ErrorMessage(int requestId, int errorCode, string message, string advancedOrderRejectJson)
    {
        AdvancedOrderRejectJson = advancedOrderRejectJson;
        Message = message;
        RequestId = requestId;
        ErrorCode = errorCode;
    }

    public string? AdvancedOrderRejectJson { get => advancedOrderRejectJson; set => advancedOrderRejectJson = value; }
    public string? Message { get => message; set => message = value; }
    public int ErrorCode { get => errorCode; set => errorCode = value; }
    public int RequestId { get => requestId; set => requestId = value; }

    public override string ToString()
    {
        // Example: request 5, code 200 and message x give RequestId:5;ErrorCode200;Message:x
        // before any JSON part.
        string retStr = "RequestId:" + RequestId + ";ErrorCode" + ErrorCode + ";Message:" + Message;
        // The JSON segment is appended only when IBApi.Util.StringIsEmpty returns false for it, so
        // an empty reject payload adds nothing.
        if (!IBApi.Util.StringIsEmpty(AdvancedOrderRejectJson))
        {
            retStr = retStr + ";AdvancedOrderRejectJson:" + AdvancedOrderRejectJson;
        }
        return retStr;
    }
}
