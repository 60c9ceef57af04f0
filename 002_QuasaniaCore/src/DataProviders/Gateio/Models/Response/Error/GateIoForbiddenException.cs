/*
 * Exception for forbidden Gate.io responses that carries a GateIoError. It derives from Exception
 * and not from GateIoException, so a catch for GateIoException does not catch it.
 */
namespace Quasania.Core.DataProviders.GateIo.Models.Response.Error
{
    public class GateIoForbiddenException : Exception
    {
        public GateIoError ErrorDetails { get; set; } = null!;

        public GateIoForbiddenException()
        {
        }

        public GateIoForbiddenException(string message, GateIoError errorDetails)
            : base(message)
        {
            ErrorDetails = errorDetails;
        }
    }
}
