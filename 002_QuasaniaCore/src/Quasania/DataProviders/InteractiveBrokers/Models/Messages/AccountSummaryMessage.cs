/*
 * Carries one entry of five fields: an integer request id plus account, tag, value and currency
 * strings, all supplied together to the constructor and each replaceable later through its
 * property.
 */
namespace Quasania.DataProviders.InteractiveBrokers.Models.Messages;

public class AccountSummaryMessage
{
    private int requestId;
    private string account;
    private string tag;
    /// <summary>
    /// The Value property reaches this field as this.value, because a bare value inside a setter
    /// means the incoming argument.
    /// </summary>
    private string value;
    private string currency;

    public int RequestId { get => requestId; set => requestId = value; }
    public string Account { get => account; set => account = value; }
    public string Tag { get => tag; set => tag = value; }
    
    /// <summary>
    /// Value of the requested tag.
    /// </summary>
    public string Value { get => this.value; set => this.value = value;}
    public string Currency { get => currency; set => currency = value;}

    public AccountSummaryMessage(int requestId, string account, string tag, string value, string currency)
    {
        RequestId = requestId;
        Account = account;
        Tag = tag;
        Value = value;
        Currency = currency;
    }
}
