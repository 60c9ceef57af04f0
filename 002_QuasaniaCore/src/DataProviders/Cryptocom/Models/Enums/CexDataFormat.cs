namespace Quasania.Core.DataProviders.Cryptocom.Models.Enums
{
    /// <summary>
    /// The format an exchange answers in.
    /// </summary>
    public enum CexDataFormat
    {
        Json
    }
}
