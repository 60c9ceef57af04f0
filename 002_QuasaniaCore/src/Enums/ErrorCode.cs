/*
 * Error codes with explicit values; no member uses 2, 4 or 11–17, and NoError is 0.
 */
namespace Quasania.Core.Enums
{
    public enum ErrorCode
    {
        NoError = 0,
        LogOnFailed = 1,
        OrderRejected = 3,
        UnableToCancelOrder = 5,
        UnableToChangeOrder = 6,
        UnableToSubmitOrder = 7,
        UserAbort = 8,
        OrderRejectedByRisk = 9,
        LoginExpired = 10,
        Panic = 18
    }
}
