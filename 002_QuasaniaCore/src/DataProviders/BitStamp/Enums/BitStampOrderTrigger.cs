namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// The stop trigger type of a market order request. No code sets one, and ToDictionary sends no
    /// enum but the subtype, so it has no values.
    /// </summary>
    public enum BitStampOrderTrigger
    {
    }
}
