/*
 * Wraps a single integer request id, set by the constructor and readable or replaceable through
 * RequestId.
 */
namespace Quasania.DataProviders.InteractiveBrokers.Models.Messages;

public class AccountSummaryEndMessage
{
    private int requestId;

    public AccountSummaryEndMessage(int requestId)
    {
        RequestId = requestId;
    }

    public int RequestId { get => requestId; set => requestId = value; }
}
