using System;
using Quasania.Core.Controllers;

namespace Quasania.Core.DataProviders.Cryptocom;

/// <summary>
/// Writes a client's errors to the program's log.
/// </summary>
internal class ErrorLogger
{
    public void Error(Exception exception, string message)
    {
        LogController.Print($"{message} ({exception.Message})", true);
    }
}
