namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The server did not answer in time.
    /// </summary>
    public class QuasaniaTimeoutException : QuasaniaException
    {
        public QuasaniaTimeoutException(QuasaniaError errorDetails)
            : base(errorDetails?.Message, errorDetails)
        {
        }
    }
}
