/*
 * Exception carrying the OkxError behind a failed call. The parameterless constructor leaves
 * ErrorDetails null.
 */
using System;

namespace Quasania.Core.DataProviders.Okx.Models.Response.Error
{
    public class OkxException : Exception
    {
        public OkxError ErrorDetails { get; set; } = null!;
        public OkxException() { }
        public OkxException(string message, OkxError errorDetails) : base(message) => ErrorDetails = errorDetails;
    }
}
