/*
 * Wraps a single account string, passed to the constructor and exposed through a settable Account
 * property.
 */
namespace Quasania.DataProviders.InteractiveBrokers.Models.Messages;

public class AccountDownloadEndMessage
{
    private string account;

    public AccountDownloadEndMessage(string account)
    {
        Account = account;
    }

    public string Account { get => account; set => account = value; }
}
