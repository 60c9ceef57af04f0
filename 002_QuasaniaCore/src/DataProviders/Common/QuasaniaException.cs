using System;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// A failed provider call; ErrorDetails holds the exchange's own error.
    /// </summary>
    public class QuasaniaException : Exception
    {
        public QuasaniaError ErrorDetails { get; }

        public QuasaniaException(string message, QuasaniaError errorDetails)
            : base(message)
        {
            ErrorDetails = errorDetails;
        }

        public QuasaniaException(string message, QuasaniaError errorDetails, Exception innerException)
            : base(message, innerException)
        {
            ErrorDetails = errorDetails;
        }
    }
}
