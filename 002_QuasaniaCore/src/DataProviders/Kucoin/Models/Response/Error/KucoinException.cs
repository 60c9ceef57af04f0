using System;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response.Error
{
    /// <summary>
    /// An answer of the exchange that could not be read, with the exchange's error details.
    /// </summary>
    public class KucoinException : Exception
    {
        public KucoinError ErrorDetails { get; set; }

        public KucoinException(string message, KucoinError errorDetails) : base(message)
        {
            ErrorDetails = errorDetails;
        }
    }
}
