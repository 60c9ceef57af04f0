namespace Quasania.Core.Classes
{
    /// <summary>Codes of the views whose column layout is saved in the ViewOptions.</summary>
    public static class WindowNames
    {
        public const string GateIo_InstCustomization = "GateIo";
    }
}
