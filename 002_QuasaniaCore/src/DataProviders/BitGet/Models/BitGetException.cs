/*
 * Exception carrying only a message, for errors raised by BitGet data-provider code.
 */
namespace Quasania.Core.DataProviders.BitGet.Models;

public class BitGetException : Exception
{
    public BitGetException(string message) : base(message)
    {

    }
}
