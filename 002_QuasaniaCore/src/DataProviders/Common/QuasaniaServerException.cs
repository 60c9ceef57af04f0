/*
 * Signals a provider call whose server failed, taking its message from the exchange's error
 * details.
 */
namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The server failed (5xx).
    /// </summary>
    public class QuasaniaServerException : QuasaniaException
    {
        /// <summary>
        /// A null errorDetails gives a null message and null ErrorDetails instead of throwing here.
        /// </summary>
        public QuasaniaServerException(QuasaniaError errorDetails)
            : base(errorDetails?.Message, errorDetails)
        {
        }
    }
}
