namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The request was rejected (4xx).
    /// </summary>
    public class QuasaniaBadRequestException : QuasaniaException
    {
        public QuasaniaBadRequestException(QuasaniaError errorDetails)
            : base(errorDetails?.Message, errorDetails)
        {
        }
    }
}
