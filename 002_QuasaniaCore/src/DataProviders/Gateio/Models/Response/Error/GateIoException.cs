/*
 * Exception carrying a parsed GateIoError. The parameterless constructor leaves ErrorDetails null,
 * so handlers must check it before use.
 */
namespace Quasania.Core.DataProviders.GateIo.Models.Response.Error
{
    public class GateIoException : Exception
    {
        public GateIoError ErrorDetails { get; set; } = null!;

        public GateIoException()
        {
        }

        public GateIoException(string message, GateIoError errorDetails)
            : base(message)
        {
            ErrorDetails = errorDetails;
        }
    }
}
