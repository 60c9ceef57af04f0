namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    /// <summary>
    /// Empty: the balance request takes no parameters.
    /// </summary>
    public class AccountRequest
    {
    }
}
