/*
 * Wraps one integer request id, named ReqId here, set by the constructor and exposed as a settable
 * property.
 */
namespace Quasania.DataProviders.InteractiveBrokers.Models.Messages;

public class AccountUpdateMultiEndMessage
{
    private int reqId;

    public AccountUpdateMultiEndMessage(int reqId)
    {
        ReqId = reqId;
    }

    public int ReqId { get => reqId; set => reqId = value; }
}
