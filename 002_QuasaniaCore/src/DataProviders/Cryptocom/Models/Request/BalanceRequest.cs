/*
 * Empty parameter object; Json.NET serializes an instance as {}.
 */
namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class BalanceRequest
    {
    }
}
