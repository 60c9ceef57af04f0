namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Where a script's Print and ClearDebug go.
    /// </summary>
    public interface IScriptOutput
    {
        void Print(string message);

        void Clear();
    }
}
