/*
 * Defines an exception type that carries only a message, so BitStamp provider errors can be caught
 * apart from other exceptions.
 */
using System;

namespace Quasania.Core.DataProviders.BitStamp.Models
{
    public class BitStampException : Exception
    {
        public BitStampException(string message)
            : base(message)
        { }
    }
}
