using Quasania.Core.Controllers;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Script output to the program's debug window.
    /// </summary>
    public class DebugOutput : IScriptOutput
    {
        public void Print(string message)
        {
            DebugController.Print(message);
        }

        public void Clear()
        {
            DebugController.Clear();
        }
    }
}
